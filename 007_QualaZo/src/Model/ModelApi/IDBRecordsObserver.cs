/*
 * Receives IDBResult records through an event-handler-shaped callback.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi {
    interface IDBRecordsObserver {
        void DoOnIDBRecord(object sender, DataEventArgs<IDBResult> e);
    }
}
