/*
 * Observer that receives the observable route-state collection through an event-handler-shaped
 * method.
 */
using System.Collections.ObjectModel;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.CallsState {
    interface IRouteStateObserver {

        void AssignRouteList(object sender, DataEventArgs<ObservableCollection<IRouteState>> collection);
        
    }
}
