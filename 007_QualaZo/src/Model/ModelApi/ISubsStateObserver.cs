/*
 * Receives ISubscriber updates through DoOnAltSubscriber, which is shaped as an event handler.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi {
    interface ISubsStateObserver {
        void DoOnAltSubscriber(object sender, DataEventArgs<ISubscriber> e);
    }
}
