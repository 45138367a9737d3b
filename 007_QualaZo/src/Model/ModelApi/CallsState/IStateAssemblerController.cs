using System;
using System.Collections.ObjectModel;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.CallsState {
    /// <summary>
    /// Holds the route list and publishes route state events.
    /// </summary>
    interface IStateAssemblerController : IStateAssemblerControllerElement, IRefreshGenerator {
        ObservableCollection<IRouteState> RouteStateCollection { get; }
        void ChangeBellManag(bool isOn);

        /// <summary>
        /// IRouteState has public property possibly used in binding into view
        /// </summary>
        event EventHandler<DataEventArgs<IRouteState>> OnOwnRouteStateEvent;
        /// <summary>
        /// Line route updates are passed as IRoute, not as route state.
        /// </summary>
        event EventHandler<DataEventArgs<IRoute>> OnLineRouteStateEvent;
        event EventHandler<DataEventArgs<IRouteState>> OnHoldedRouteStateEvent; // no properties are in use
        event EventHandler<DataEventArgs<IRouteState>> OnEndCallStateEvent;  // for transfer details
    }
}
