/*
 * Callback that takes the IClientInfo for an arrived id.
 */
using QualaZo.Controller.Model;

namespace QualaZo.Model.ModelApi {
    interface IWaitingForInfo {
        void OnIdArrive(IClientInfo info);
    }
}
