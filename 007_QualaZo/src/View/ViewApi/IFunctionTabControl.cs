/*
 * Declares the function tab that lists routes. The holder assigns the queue, forward and parked
 * views as ICollectionView, or the queue as a raw collection. The tab reports route choices, route
 * services and visible item counts as events.
 */
using System;
using System.ComponentModel;
using QualaZo.Model.ModelApi.CallsState;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;
using System.Collections.ObjectModel;

namespace QualaZo.View.ViewApi
{
    public interface IFunctionTabControl : IWPFControl
    {
        event EventHandler<DataEventArgs<IRouteState>> OnRouteSelected;
        event EventHandler<DataEventMultiArgs<IRouteState, ContactService>> OnRouteService;
        /// <summary>
        /// The count is a uint, so it can never be negative.
        /// </summary>
        event EventHandler<DataEventArgs<uint>> OnVisibleItemsChanged;

        void AssignQueueData(ICollectionView collection);
        void AssignForwardData(ICollectionView collection);
        void AssignParkedData(ICollectionView collection);
        void AssignQueueCollection (ObservableCollection<IRouteState> routesCollection);
    }
}
