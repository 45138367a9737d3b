/*
 * Callbacks for a changed IRoute and for removing an invalid route identified only by a string.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi {
    interface IRouteObserver {
        void DoOnRouteChange(object sender, DataEventArgs<IRoute> e);
        void DoOnRemoveInvalidRoute(object sender, DataEventArgs<string> e);
    }
}
