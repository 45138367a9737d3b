using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using QualaZo.Model.CallsState;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Properties;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
    /// <summary>
    /// Sortuje przechodnie kolejki do : 0-19 -> Kolejka normalna, 20 -> co aktywniej czeka w kolejce normalnej 20 wyświetla się tak aby pozostałe wersze
    /// byly widoczne po przejsciu na 20 pozycji przenosi linię na ostatnia widoczną pozycje, 21-39 - kolejka rozmów odrzuconych
    /// </summary>
    internal class QueueConnectionController : QueueBaseController, QualaZo.Controller.ViewController.RoutesCollectionFilters.IQueueController
    {
        /// <summary>
        /// Slot index that marks the last visible queue position; new calls without a linked index
        /// are ranked up to and including this slot. Kept equal to VISIBLE_AREA - 1.
        /// </summary>
        public int? SeparatedField {get;set;}
        /// <summary>
        /// Widoczny obszar, w którym znaduj¹ sie rozmowy aktywne i nie aktywne lub nie wazne czy przychodz¹ce czy wychodz¹ce
        /// </summary>
        private int VISIBLE_AREA = 8;
        /// <summary>
        /// Pozycja linii rozmówkatóra wskazuje zakres obszaru normalnej kolejki
        /// lastIndexInNormalFields = QUEUE_SIZE - 1
        /// </summary>
        private int QUEUE_SIZE = 20;

        /// <summary>
        /// Decides which route states belong in this queue; the same filter runs on assignment and
        /// on every property change, so a route can enter or leave later.
        /// </summary>
        private RouteStateQueueFilter queueFilter = new RouteStateQueueFilter();
        /// <summary>
        /// Zbi¾r rozmó localny
        /// </summary>

        private List<uint> ignoreCR = new List<uint>();

        /// <summary>
        /// Route most recently reported as held, and its slot in RouteCollection, or -1 when it is
        /// not shown. An alerting call may cover this slot while the held one stays hidden.
        /// </summary>
        private IRouteState holdedRoute = null;
        private int holdedIndex = -1;
        /// <summary>
        /// CallRef of the last call that ended with busy_called from any state but MAKE_CALL; a
        /// later TRANSFERED route pointing at it may cover the held slot.
        /// </summary>
        private uint? busyDisconnectCR = null;

        public QueueConnectionController()
        {
            // Fills the collection with QUEUE_SIZE placeholder entries so slots can be overwritten
            // by index instead of inserted.
            GenerateEmptyList(QUEUE_SIZE);

            InitDefaultArea();
        }

        /// <summary>
        /// Zwykle inicujemy to samo, bez wyrównania 
        /// </summary>
        private void InitDefaultArea()
        {
            this.SeparatedField = VISIBLE_AREA - 1;
        }

        public void AssignIndex(IRouteState r)
        {
            if (r != null)
            {
                // Conference calls are not queued; their CallRef is remembered so later changes to
                // the same call never claim a slot.
                if (queueFilter.FilterItem(r))
                {
                    ERingingType? ringType = r.RingType;
                    if (ringType == ERingingType.CONF && ringType != null)
                    {
                        if (r.CallRef != null)
                            ignoreCR.Add( r.CallRef.Value );
                    }
                    else
                    {
                        LinkFreeIndex(r);
                    }
                }

                // Subscribes even when the filter rejects the route now, so it can join the queue
                // once its state changes.
                r.PropertyChanged += routeState_PropertyChanged;
            }
        }

        /// <summary>
        /// Places a route not yet shown. Order matters: covering a held call is tried first, then a
        /// linked slot (PtrCR), then ranking by priority. Returns true only when one of the last
        /// two ran.
        /// </summary>
        private bool LinkFreeIndex(IRouteState r)
        {
            bool res = false;


            if (r != null)
            {
                if (!RouteCollection.Contains(r))
                {
                    // A route that covered the held slot is already in the collection and must not
                    // be inserted again.
                    if (!ServeAlertingOverHolded(r))
                    {
                        if (r.CallRef != null && !ignoreCR.Contains(r.CallRef.Value))
                        {
                            int index = GetIndex(r.PtrCR);

                            // No slot linked through PtrCR, so the route is ranked against the
                            // visible area.
                            if (index == -1)
                            {
                                InsertMoveOther(this.SeparatedField.Value, r);
                            }
                            else
                            {
                                InsertPrimitive(r, index);
                            }
                            res = true;
                        }

                    }
                }
                else
                    ServeAlertingOverHolded(r);
            }

            return res;
        }

        /// <summary>
        /// W przypadku pojawienia siê pakietu nie powtarzaj¹cego siê w ca³ej kolejce (a)
        /// nale¿y kwestiê priorytetu uszeregowaæ wg poni¿szej reguly.
        /// Renifikacja wyswietlanych pakietów za wynikiem przebiegu pakietu do kolejki znajduj¹cego sie
        /// na przedostatniej widocznej pozycji w sposób nastêpuj¹cy:
        /// 2.1) Jeœli przysz³y pakiet ma najni¿szy priorytet, a rozmowa nie jest aktywn¹ to nale¿y go wstawiæ na ostatni¹ pozycjê
        /// 2.2) Jeœli przychodz¹cy pakiet ma najni¿szy priorytet - ale rozmowa jest aktywn¹, to pakiet idzie na przedostatni¹ pozycjê
        /// 2.3) Jeœli przychodz¹cy pakiet nie ma najni¿szego priorytetu, wszystkie starsze s¹ zawsze przed nowszymi,
        ///      partycypuje w przemieszczeniach pakietów o ni¿szym priorytecie. Np: przychodzi pakiet typu VIP, a najni¿szy ma nieaktywna rozmowa normalna,
        ///      zostanie na ostatniej pozycji, a pakiet VIP zajmie przedostatni¹ pozycjê
        /// 2.4) Jesli przychodz¹cy pakiet bedzie aktywny - to wejdzie zawsze na przedostatni¹ pozycje
        /// </summary>
        /// <param name="lastVisibleIndex"></param>
        /// <param name="r"></param>
        private void InsertMoveOther(int lastVisibleIndex, IRouteState r)
        {

            // Puts r over the visible entry with the lowest priority below its own, and rehouses
            // the displaced entry at the first free slot. Example: with SeparatedField 7 and slots
            // 0-7 holding ACTUAL, VIP, NORMAL, a new VIP call takes the NORMAL slot and the NORMAL
            // call moves to a free slot. With nothing lower, an ACTUAL call takes the last visible
            // slot, anything else takes the first free slot.
            IRouteState calleeR = r;

            //Najdalej wysuniêty na widok
            ERoutePriority? highestInShow = null;
            int? backIndex = null;

            ERoutePriority routePriority = GetRoutePriority(r);

            // Only slots up to lastVisibleIndex are compared, so calls out of view are never
            // displaced.
            for (int i = 0; i <= lastVisibleIndex && i < RouteCollection.Count(); i++)
            {
                ERoutePriority routeStatePriority = GetRoutePriority(RouteCollection[i]);

                //Najni¿szy zostaje najdalej w przedzle widocznosci
                if (routePriority > routeStatePriority)
                {
                    if (highestInShow != null)
                    {
                        // Strict comparison keeps the first of equally low entries, the earliest
                        // slot wins.
                        if (highestInShow.Value > routeStatePriority)
                        {
                            highestInShow = routeStatePriority;
                            //fieldFor pójdzie do operacji
                            backIndex = i;
                        }
                    }
                    else
                    {
                        highestInShow = routeStatePriority;
                        //fieldFor pójdzie do operacji
                        backIndex = i;
                    }
                }
            }

            //Kolejkowany element

            IRouteState fieldFor = null;
            //Nie znaleziony nie o najni¿szym priorytecie? do ostatniego widocznego obszaru
            if(!backIndex.HasValue && routePriority == ERoutePriority.ACTUAL && lastVisibleIndex < RouteCollection.Count)
            {
                fieldFor = RouteCollection[lastVisibleIndex];
                RouteCollection.OverrideItem(lastVisibleIndex, calleeR);
            }
            else
                if(backIndex.HasValue)
                {
                    fieldFor = RouteCollection[backIndex.Value];
                    RouteCollection.OverrideItem(backIndex.Value, calleeR);
                }
                else
                {
                    int index = routePriority == ERoutePriority.ACTUAL ? lastVisibleIndex : GetFirstFreeIndex();
                    PutOnFreeIndex(index, ref calleeR);
                }

            // Placeholders (not IsNormalField) are dropped rather than moved.
            if(fieldFor != null && fieldFor.IsNormalField)
            {
                int index = GetFirstFreeIndex();
                PutOnFreeIndex(index, ref fieldFor);
            }

        }

        /// <summary>
        /// Ranks a route, higher value wins: an active call not predicted as outgoing is ACTUAL,
        /// then a VIP initiator, then a real call NORMAL, and a placeholder GHOST.
        /// </summary>
        private ERoutePriority GetRoutePriority(IRouteState r)
        {
            ERoutePriority routePriority = ERoutePriority.NORMAL;
            //Aktywny ma highest proority
            if (RouteStateIsActive.IsActive(r) && r.PredictedDirection != null
                                           && r.PredictedDirection.Value != ECallDirection.OUTGOING)
            {
                routePriority = ERoutePriority.ACTUAL;
            }
            else
            {
                if (r.Initiator != null && r.Initiator.VIP)
                {
                    routePriority = ERoutePriority.VIP;
                }
                else if (!r.IsNormalField)
                {
                    routePriority = ERoutePriority.GHOST;
                }
            }
            return routePriority;
        }

        public void SetVisibleItemCount(uint p)
        {
            // Zero restores the default visible area of 8 instead of an empty view.
            if (p != 0)
            {
                VISIBLE_AREA = (int)p;
                this.SeparatedField = VISIBLE_AREA - 1;
            }
            else InitDefaultArea();
        }

        private void routeState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ElapsedTime changes on every tick, so it is ignored to avoid re-sorting the queue
            // constantly.
            if (e.PropertyName != "ElapsedTime")
            {
                if (queueFilter.FilterItem(sender))
                {
                    LinkFreeIndex(sender as IRouteState);
                }
                else
                {
                    IRouteState cState = sender as IRouteState;

                    if (cState != null)
                    {
                        // A held call keeps its slot while it no longer passes the filter, so it
                        // can return to the same place; its handler stays attached because removal
                        // here is not permanent.
                        if (cState.State != ECallState.HOLD_ON)
                        {
                            //Usuñ wszystko co jest nieaktywne (tylko w czy¿ta obserwacja), od heldu lub holdreject wychodzimy aby wróciæ
                            RemovePrimitive(cState, false);
                        }

                        //DiconnectBusy zostawiamy
                        if (cState.State != null && cState.PreviousState != null &&
                                cState.State == ECallState.DISCONNECT && cState.PreviousState != ECallState.MAKE_CALL)
                        {
                            if (cState.ReleaseCause != null && cState.ReleaseCause == ERelCause.busy_called)
                            {
                                // Remembered only after the line was removed, so a following
                                // TRANSFERED route can cover the held slot.
                                busyDisconnectCR = cState.CallRef.Value;
                            }
                        }
                    }
                }
            }
        }

        protected override void InsertPrimitive(IRouteState r, int index)
        {
            if (index >= 0 && RouteCollection.Count > index)
            {
                // Detaches the handler of the entry about to be overwritten so it no longer drives
                // this queue.
                IRouteState cState = RouteCollection.ElementAt(index);

                //Idê dalej, je¿eli w rozmowie zmienia sie state, zmieñ jej opis w widoku
                cState.PropertyChanged -= routeState_PropertyChanged;

                //W przypadku podmiany starego mechanizmu operacji, jezeli nadpisywany route by³ holded i CR sie zgadza ignoruj go
                if (r.PtrCR != null && cState.IsNormalField)
                {
                    // The incoming route continues the call in this slot: the old CallRef is
                    // ignored from now on and any held call hidden beneath it carries over to the
                    // new route.
                    if (cState.CallRef == r.PtrCR.Value)
                    {
                        ignoreCR.Add(cState.CallRef.Value);
                        if (r != null && cState != null)
                            r.HoldedRouteUnder = cState.HoldedRouteUnder;
                    }
                    else
                    {
                        Trace.Fail(string.Format("F***, route {0} overrided by {1}", cState.CallRef.Value, r.CallRef.Value));
                    }
                }


                RouteCollection.OverrideItem(index, r);

                CLogger.WriteLog(ELogLevel.DEBUG, string.Format("QueueConnCtrl: override route cr={0} at index={1}", r.CallRef, index));
            }
            else
            {
                // Index out of range appends instead, so the collection can grow past QUEUE_SIZE.
                RouteCollection.Add(r);
            }
        }

        protected override bool RemovePrimitive(IRouteState r, bool permament = true)
        {
            bool res = false;
            if (RouteCollection.Contains(r))
            {
                int index = RouteCollection.IndexOf(r);

                CLogger.WriteLog(ELogLevel.DEBUG, string.Format("QueueConnCtrl: remove route cr={0} from index={1}", r.CallRef, index));

                // The freed slot returns the hidden held call if it was covering one, otherwise it
                // gets a placeholder; the slot count never shrinks here.
                if (!RestoreHiddenHolded(index, r))
                {
                    RouteState ghostPrymitive = GetGhostPrymitive();
                    RouteCollection.OverrideItem(index, ghostPrymitive);
                }


                // Non-permanent removal keeps the subscription so the route can come back when its
                // state changes again.
                if (permament)
                {
                    r.PropertyChanged -= routeState_PropertyChanged;
                }

                Sweep(this.VISIBLE_AREA);
            }

            if (permament)
            {
                r.PropertyChanged -= routeState_PropertyChanged;
                if (r.CallRef != null)
                    ignoreCR.Remove(r.CallRef.Value);
            }

            // Always false as written, whatever was removed.
            return res;
        }

        public void Reset()
        {
            // Every slot becomes a placeholder, so the collection keeps its size after a reset.
            for (int i = 0; i < RouteCollection.Count; i++)
            {
                IRouteState r = RouteCollection.ElementAt(i);
                r.PropertyChanged -= routeState_PropertyChanged;
                RouteCollection.OverrideItem(i, GetGhostPrymitive());
            }

            ignoreCR.Clear();
            holdedRoute = null;
            holdedIndex = -1;
        }
        /// <summary>
        /// Przemieœæ 21-sz¹ pozycjê na ostani¹ przedostatni¹ poza widok¹ 20-sta (index=19)
        /// </summary>
        protected override IRouteState GetRouteLongWaiting()
        {
            IRouteState longWaiting = null;

            // Only entries beyond the visible area are searched; returns null when the oldest of
            // them is a placeholder.
            if (RouteCollection.Count > VISIBLE_AREA)
            {
                RouteStateOrderByDate date = new RouteStateOrderByDate();
                longWaiting = RouteCollection.ElementAt(VISIBLE_AREA);
                for (int i = VISIBLE_AREA; i < RouteCollection.Count; i++)
                {
                    if (date.Compare(RouteCollection.ElementAt(i), longWaiting) < 0)
                    {
                        longWaiting = RouteCollection.ElementAt(i);
                    }
                }

                if (!longWaiting.IsNormalField) longWaiting = null;
            }

            return longWaiting;
        }

        //Holded to rozmowa z zostawiona sesja,

        /// <summary>
        /// Zapobiega dalszemu zarz¹dzaniu route collection w przypadku gdy obserwuje  przejœcie miêdzy holded i active le dalej jest jakiœ holded
        /// </summary>
        /// <param name="routeStateQueueSeparator"></param>
        /// <param name="e"></param>
        public void DoOnHoldedRoute(object routeStateQueueSeparator, DataEventArgs<IRouteState> e)
        {
            // Repeated notices for the same held route are skipped so the slot is not looked up
            // again.
            if (holdedRoute != e.Data)
            {
                holdedRoute = e.Data;
                LocateHoldedRoute();
            }
        }

        //Je¿eli holded jest w przestrzeni kolejkowania to ubrdzo E, w przesztrzeni overwrite cr powoduje wykrzaczenie,
        //a powinna  byæ mo¿liwoœc odebrania, ale nie jako HOLDED, TYLKO ALERT
        private void LocateHoldedRoute()
        {
            int oldHoldedIndex = holdedIndex;

            holdedIndex = this.RouteCollection.IndexOf(holdedRoute);

            // When the held call leaves the collection, every route stops pointing to it as the
            // call hidden beneath.
            if (holdedIndex == -1)
            {
                if (oldHoldedIndex != holdedIndex)
                {
                    var undered = RouteCollection.Where( h => h.HoldedRouteUnder != null );
                    foreach (IRouteState state in undered)
                    {
                        state.HoldedRouteUnder = null;
                    }
                }
            }
        }
        /// <summary>
        /// Nadmiarowa metoda, powstrzymuje podmiane route w samej kolejce a tymsamym jego przenoszenie miedzy obszarami kolejkowania 
        /// holded => alert
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        private bool ServeAlertingOverHolded(IRouteState r)
        {
            bool ovrr = false;
            //Serwowanie alerintg nad holdde jest konfigurowalne
            if (GalroliaSettings.Default.RouteAleringOverHolded)
            {
                if (r != null)
                {
                    if (holdedRoute != null && r != holdedRoute)
                    {
                        // Alerting, proceeding or busy-disconnected calls take the held slot while
                        // the held call is hidden under them. When the held call has no slot, the
                        // route is appended instead.
                        if (r.State != null && (r.State.Value == ECallState.ALERTING || r.State.Value == ECallState.PROCEEDING || (r.State.Value == ECallState.DISCONNECT && r.ReleaseCause != null && r.ReleaseCause.Value == ERelCause.busy_called)))
                        {
                            if (holdedIndex != -1 && RouteCollection.Count > holdedIndex)
                            {
                                IRouteState cState = RouteCollection.ElementAt(holdedIndex);
                                // The route already in that slot is left as it is and reports
                                // false.
                                if(cState != r)
                                { 
                                    RouteCollection.OverrideItem(holdedIndex, r);
                                    r.HoldedRouteUnder = holdedRoute;
                                    ovrr = true;
                                }
                            }
                            else if (!RouteCollection.Contains(r))
                            {
                                RouteCollection.Add(r);
                                ovrr = true;
                            }
                        }
                        else if(r.State != null && r.State.Value == ECallState.TRANSFERED && r.PtrCR != null && r.PtrCR.Equals(busyDisconnectCR))
                        {
                            if (holdedIndex != -1 && RouteCollection.Count > holdedIndex)
                            {
                                IRouteState cState = RouteCollection.ElementAt(holdedIndex);
                                if (cState != r)
                                {
                                    RouteCollection.OverrideItem(holdedIndex, r);
                                    r.HoldedRouteUnder = holdedRoute;
                                    ovrr = true;
                                }
                            }
                            else if (!RouteCollection.Contains(r))
                            {
                                RouteCollection.Add(r);
                                ovrr = true;
                            }
                        }
                    }
                }
            }
            return ovrr;
        }

        private bool RestoreHiddenHolded(int index, IRouteState r)
        {
            bool ovrr = false;
            //Serwowanie alerintg nad holdde jest konfigurowalne
            if (GalroliaSettings.Default.RouteAleringOverHolded)
            {
                // Puts the held call back only when the removed route is the one covering its
                // slot.
                if (index > -1 && holdedRoute != null )
                {
                    if (holdedIndex == index && r != holdedRoute)
                    {
                        if (index < RouteCollection.Count)
                        {
                            RouteCollection.OverrideItem(index, holdedRoute);
                        }
                        else RouteCollection.Add(holdedRoute);

                        ovrr = true;
                    }
                }
            }
            return ovrr;
        }

        /// <summary>
        /// Numeric order is used directly in comparisons: GHOST &lt; NORMAL &lt; VIP &lt; ACTUAL.
        /// </summary>
        private enum ERoutePriority : int
        {
            GHOST = 0,
            NORMAL = 1,
            VIP = 2,
            ACTUAL = 3,
        }
    }
}
