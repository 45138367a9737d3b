using System.Collections.ObjectModel;
using System.Collections.Specialized;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
    /// <summary>
    /// Mirrors changes of a route-state collection into the queue controller, which assigns and
    /// drops queue indexes.
    /// </summary>
    class RouteStateQueueSeparator
    {
        private IQueueController indexer = null;

        public RouteStateQueueSeparator(IQueueController controller)
        {
            indexer = controller;
        }

        /// <summary>
        /// Publiczna metoda ¿ród³owej kolekcji. Z niej sobie pobierzemy niechciane rzeczy.
        /// </summary>
        /// <param name="srcCollection">Lista elementów zawieraj¹ca wszystkie currCallwidoki.</param>
        public void AssignSrcCollection(ObservableCollection<IRouteState> srcCollection)
        {
            // A null collection is ignored silently, and nothing is subscribed.
            if (null != srcCollection)
            {
                // Each call adds a further handler, so assigning the same collection twice indexes
                // every change twice.
                srcCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(srcCollection_CollectionChanged);
            }
        }

        /// <summary>
        /// This event is thrown when: add, remove, move items in collection.
        /// </summary>
        /// <param name="sender">Object which contains collection.</param>
        /// <param name="e">Arguments of the event(changed type, old item, new item, etc.).</param>
        private void srcCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Move and Replace are not forwarded, so a replaced item keeps its old index.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        // Items that are not IRouteState are skipped rather than failing the whole
                        // batch.
                        IRouteState tmpRoute = item as IRouteState;
                        if (null != tmpRoute)
                        {
                            indexer.AssignIndex(tmpRoute);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        IRouteState tmpRoute = item as IRouteState;
                        if (null != tmpRoute)
                        {
                            indexer.Remove(tmpRoute);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset clears all indexes first; ObservableCollection gives no NewItems on
                    // Reset, so the refill loop normally sees null.
                    indexer.Reset();
                    if (null != e.NewItems)
                    {
                        foreach (var item in e.NewItems)
                        {
                            IRouteState tmpRoute = item as IRouteState;
                            if (null != tmpRoute)
                            {
                                indexer.AssignIndex(tmpRoute);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Without a controller the hold change is dropped silently.
        /// </summary>
        internal void DoOnHoldedRouteChange(object functionTabController, DataEventArgs<IRouteState> e)
        {
            if (null != indexer)
            {
                indexer.DoOnHoldedRoute(this, e);
            }
        }

        /// <summary>
        /// Ustawia iloœæ widocznych pozycji w subkolekcji.
        /// W³¹cznie z mozliwoœci¹ falkulatywnego rozszerzenia widdocznego zbioru o jeden element.
        /// SubCollection => zbiór pozycji lenwe do wyœwietlenia na ekranie.
        /// </summary>
        /// <param name="p">iloœæ pozycji.</param>
        internal void SetVisibleItemCount(uint p)
        {
            if (null != indexer)
            {
                indexer.SetVisibleItemCount(p);
            }
        }

        //----------------------- Diagnosic ----------------------------------
        public ObservableCollection<IRouteState> Collection
        {
            // Unlike the other members this does not check for a null controller.
            get { return indexer.List; }
        }
    }
}
