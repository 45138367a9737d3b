/*
 * Receives hook-off changes as a nullable EHookOff, so handlers must accept null.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi {
    interface IHookOffObserver {
        void DoOnHookOffChange(object sender, DataEventArgs<EHookOff?> e);
    }
}
