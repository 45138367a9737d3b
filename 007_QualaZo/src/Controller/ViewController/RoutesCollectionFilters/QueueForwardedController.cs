/*
 * Keeps a fixed-size table of forwarded routes, where each route sits in a slot picked by the base
 * GetIndex from its PtrCR. Routes come in through AssignIndex, which subscribes to their property
 * changes. After that, each change either links the route to a slot or replaces its slot with a
 * ghost entry. Slots are overwritten rather than removed, so the positions of other entries stay
 * the same. Routes stored past the visible area are the pool that GetRouteLongWaiting searches.
 */
using QualaZo.Model.CallsState;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
    internal class QueueForwardedController : QueueBaseController, IQueueController
    {
        const int DEFAULT_VISIBLE_AREA = 80;
        /// <summary>
        /// Number of slots created in the constructor, which is larger than the default visible
        /// area of 80.
        /// </summary>
        const int QUEUE_SIZE = 120;
        int VISIBLE_AREA = DEFAULT_VISIBLE_AREA;
        RouteStateTransferedFilter transferFilter = new RouteStateTransferedFilter();
        /// <summary>
        /// CallRefs of slot occupants that were replaced by a route pointing back at them through
        /// PtrCR.
        /// </summary>
        List<uint> ignoreCR = new List<uint>();

        public QueueForwardedController()
        {
            this.InitDefaultArea();
            base.GenerateEmptyList(QUEUE_SIZE);
        }

        private void InitDefaultArea()
        {
            VISIBLE_AREA = DEFAULT_VISIBLE_AREA;
        }

        #region Procedures

        public void AssignIndex(IRouteState r)
        {
            if (r != null)
            {
                if (transferFilter.FilterItem(r))                
                    this.LinkFreeIndex(r);                
                
                // The route is subscribed even when it fails the filter now, so it can still be
                // linked later when its properties change.
                r.PropertyChanged += this.routeState_PropertyChanged;
            }
        }                

        public void Reset()
        {                    
            for (int i = 0; i < this.RouteCollection.Count; i++)
            {
                var prym = this.RouteCollection.ElementAt(i);
                prym.PropertyChanged -= this.routeState_PropertyChanged;

                // Each slot is replaced with a ghost and unsubscribed first, so the table keeps
                // its size and no old route keeps calling back.
                this.RouteCollection.OverrideItem(i, GetGhostPrymitive());
            }
        }

        public void DoOnHoldedRoute(object routeStateQueueSeparator, DataEventArgs<IRouteState> e)
        {
            // nothing
        }

        public void SetVisibleItemCount(uint p)
        {
            // Zero restores the default of 80 instead of leaving no visible rows.
            if (p != 0)
                VISIBLE_AREA = (int)p;
            else
                InitDefaultArea();
        }                

        protected override void InsertPrimitive(IRouteState r, int index)
        {
            // A negative or out-of-range index appends the route instead of overwriting a slot.
            if (index >= 0 && RouteCollection.Count > index)
            {
                var insterted = RouteCollection.ElementAt(index);
                insterted.PropertyChanged -= this.routeState_PropertyChanged;
                if (r.PtrCR != null &&
                    insterted.IsNormalField)
                {
                    // The slot holds the call this route points to through PtrCR. Its CallRef is
                    // recorded, and its HoldedRouteUnder is copied to the route before the route
                    // takes the slot.
                    if (insterted.CallRef == r.PtrCR.Value)
                    {
                        ignoreCR.Add(insterted.CallRef.Value);
                        if (r != null && insterted != null) r.HoldedRouteUnder = insterted.HoldedRouteUnder;
                    }
                    else
                        Trace.Fail(String.Format("F***, route {0} overrided by {1}",insterted.CallRef.Value , r.CallRef.Value));
                }

                this.RouteCollection.OverrideItem(index, r);
            }
            else RouteCollection.Add(r);
        }               

        protected override bool RemovePrimitive(IRouteState r, bool permament)
        {
            bool ret = false;

            // Only a route that is actually stored gets its slot replaced with a ghost; a
            // permanent removal still unsubscribes it and clears its CallRef from ignoreCR.
            bool itemWasRemoved = RouteCollection.Contains(r);

            if (itemWasRemoved)
            {
                int index = RouteCollection.IndexOf(r);

                var burried = this.GetGhostPrymitive();
                RouteCollection.OverrideItem(index, burried);

                if (permament) r.PropertyChanged -= this.routeState_PropertyChanged;
                this.Sweep(VISIBLE_AREA);
            }
            if (permament)
            {
                r.PropertyChanged -= this.routeState_PropertyChanged;
                if (r.CallRef != null) ignoreCR.Remove(r.CallRef.Value);
            }

            return ret;
        }

        protected override IRouteState GetRouteLongWaiting()
        {
            IRouteState ret = null;

            // With the default of 80 visible rows and 120 slots, only indices 80 to 119 are
            // searched; if the table has no more slots than the visible area, the result is null.
            if (this.RouteCollection.Count > VISIBLE_AREA)
            {
                RouteStateOrderByDate test = new RouteStateOrderByDate();

                ret = RouteCollection.ElementAt(VISIBLE_AREA);
                for (int i = VISIBLE_AREA; i < RouteCollection.Count; i++)
                    if (test.Compare(RouteCollection.ElementAt(i), ret) < 0)
                        ret = RouteCollection.ElementAt(i);

                // A ghost slot that wins the date comparison is not reported as a waiting route.
                if (ret.IsNormalField == false) ret = null;
            }

            return ret;
        }

        private void routeState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to ElapsedTime are ignored, so routine timer updates do not move routes
            // between slots.
            if (e.PropertyName != "ElapsedTime")
            {
                if (transferFilter.FilterItem(sender))
                    this.LinkFreeIndex(sender as IRouteState);
                else
                {
                    var r = sender as IRouteState;
                    if (r != null &&
                        r.State != ECallState.HOLD_ON) //filter out hold on calls
                        this.RemovePrimitive(r, permament: false);
                }
            }
        }

        private bool LinkFreeIndex(IRouteState r)
        {
            bool ret = false;
            if (r != null)
            {
                // A route that is already stored is not linked a second time, so repeated change
                // events leave its slot alone.
                if (RouteCollection.Contains(r) == false)
                {
                    int index = GetIndex(r.PtrCR);
                    
                    InsertPrimitive(r, index);
                    ret = true;
                }
            }
            return ret;
        }
        #endregion
    }
}
