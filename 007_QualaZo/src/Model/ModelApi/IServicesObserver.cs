/*
 * Receives service collections and exposes the protocol object id it observes.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi {
    interface IServicesObserver {
        void DoOnServices(object sender, DataEventArgs<IServicesCollection> e);
        IProtocolObjectId ObservedObjectId { get; }
    }
}
