/*
 * Keeps a live collection of call route states for the local phone and derives bell, own-call,
 * held-call and end-call notifications from it. Route events arrive through ProcessRoute,
 * DoOnRouteChange and DoOnRemoveInvalidRoute, and each one goes through UpdateRoute. UpdateRoute
 * drops routes that involve another phone, then finds or creates a RouteState by call reference
 * and merges the route into it. For own routes it then publishes the held state, the phone state
 * and the ring state. The readiness callbacks clear the collection, ask for the local phone id,
 * and register or unregister this object as a route observer. The collection is also the lock
 * shared by UpdateRoute, RebuildTermWorkState and the one-second elapsed-time timer.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.StateAssemblerControllerCommands;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.ClientInfoControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.RoutesCollectionFilters;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;

namespace QualaZo.Model.CallsState {
        /// <summary>
        /// Acts as route observer, readiness observer and visitor target for state-assembler
        /// commands. All outside effects go through commands taken from the CommandFactory passed
        /// to the constructor.
        /// </summary>
        class StateAssemberController: IRouteObserver, IReadyMadeObserver, IDisposable, IStateAssemblerController, IStateAssemblerControllerElement, IRefreshGenerator {
                public event EventHandler OnRefreshViewEvent;

                /// <summary>
                /// Normally holds one state per call reference, a rule the Trace.Assert calls in
                /// UpdateRoute check. It is also the lock object, so every read or change made
                /// under lock elsewhere must use this same instance.
                /// </summary>
                private ObservableCollection<IRouteState> collection = new ObservableCollection<IRouteState>();
                /// <summary>
                /// Recreated on each DoOnReadyForCooperation. Its InfoArrive handler is how
                /// LocalPhoneId gets its real value.
                /// </summary>
                private WaitingForInfo sinkOwnIdAsk = null;
                /// <summary>
                /// The last state published through OnOwnRouteStateEvent. IsStateOnDisplay treats a
                /// state with the same call reference as displayable even when it is no longer
                /// active.
                /// </summary>
                private IRouteState latestCurrentState = null;
                /// <summary>
                /// Compared by reference in SpreadHoldState, so the held event fires only when the
                /// chosen held state object changes.
                /// </summary>
                private IRouteState latestHoldedState = null;
                /// <summary>
                /// Drives the periodic elapsed-time refresh wired in InitTimerRefresher. The tick
                /// handler restarts it after every tick.
                /// </summary>
                private TimeoutTimer elapsedTimeStateTi = new TimeoutTimer(1000);
                /// <summary>
                /// Obtained once in the constructor. LogError does nothing while it is null.
                /// </summary>
                private LogErrorCmd logErrorCmd;
                /// <summary>
                /// The ring type last sent to the bell command. Both readiness callbacks reset it
                /// to NONE.
                /// </summary>
                private Controller.Model.SfxController.ERingType latestTermWorkState = Controller.Model.SfxController.ERingType.NONE;
                /// <summary>
                /// Set by ChangeBellManag to the inverse of its argument. RebuildTermWorkState
                /// clears it when no route is soft ringing, so muting lasts only for the current
                /// set of soft rings.
                /// </summary>
                bool isMuteOn = false;
                /// <summary>
                /// Number of soft-ringing routes seen at the previous RebuildTermWorkState. A
                /// soft-ring sound is sent only when the new count is higher than this one.
                /// </summary>
                uint countSoftRing = 0;
                /// <summary>
                /// Source of every command this class runs. The constructor throws if it is null.
                /// </summary>
                private CommandFactory cFactory;

                /// <summary>
                /// Raised by SpreadPhoneState with the state that is now shown as the phone's own
                /// call.
                /// </summary>
                public event EventHandler<DataEventArgs<IRouteState>> OnOwnRouteStateEvent;


                /// <summary>
                /// Raised for every route that has a state value, before the local-phone filter.
                /// Listeners therefore also see routes of other phones.
                /// </summary>
                public event EventHandler<DataEventArgs<IRoute>> OnLineRouteStateEvent;


                /// <summary>
                /// Raised by SpreadHoldState with the held state, or with null when there is no
                /// longer a held own route.
                /// </summary>
                public event EventHandler<DataEventArgs<IRouteState>> OnHoldedRouteStateEvent;


                /// <summary>
                /// Raised by UpdateRoute, through SpreadEndCallState, when an updated own state has
                /// reached END_CALL.
                /// </summary>
                public event EventHandler<DataEventArgs<IRouteState>> OnEndCallStateEvent;


                /// <summary>
                /// Setup order matters. LocalPhoneId is set first so that UpdateRoute can build a
                /// RouteState from LocalPhoneId.Id without a null reference before the real id
                /// arrives. The collection handler is attached last, so it sees items added after
                /// construction. A null factory is stored and then rejected with
                /// ArgumentNullException.
                /// </summary>
                public StateAssemberController(CommandFactory factory) {
                        cFactory = factory;
                        if (cFactory != null) {
                                this.cFactory = factory;
                                // This initial id is replaced only when a non-empty id arrives
                                // through sinkOwnIdAsk. RebuildTermWorkState does nothing while
                                // the id reports IsNullEmpty.
                                this.LocalPhoneId = new ProtocolObjectId("");
                                // Registers for the readiness callbacks, which are what later
                                // start and stop route observation.
                                InitReadyMadeObservation();
                                this.logErrorCmd = cFactory.GetLogErrorCmd();
                                // The refresh timer starts here, whether or not the controller is
                                // ready for cooperation.
                                InitTimerRefresher();
                                collection.CollectionChanged += collection_CollectionChanged;
                        } else {
                                throw new ArgumentNullException();
                        }
                }


                /// <summary>
                /// Keeps PropertyChanged subscriptions matched to collection membership. Added
                /// items and the new items of a Replace are subscribed, and removed items and the
                /// old items of a Replace are unsubscribed. Move and Reset leave the subscriptions
                /// as they are.
                /// </summary>
                void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
                        switch (e.Action) {
                                case NotifyCollectionChangedAction.Add: {
                                                foreach (var newItem in e.NewItems) {
                                                        // The cast throws InvalidCastException if an item is
                                                        // not an IRouteState, and the exception reaches
                                                        // whoever changed the collection.
                                                        var routeState = (IRouteState)newItem;;
                                                        routeState.PropertyChanged += routeState_PropertyChanged;
                                                }
                                                break;
                                        }
                                case NotifyCollectionChangedAction.Move: break;
                                case NotifyCollectionChangedAction.Remove: {
                                                foreach (var newItem in e.OldItems) {
                                                        var routeState = (IRouteState)newItem;
                                                        routeState.PropertyChanged -= routeState_PropertyChanged;
                                                }
                                                break;
                                        }
                                case NotifyCollectionChangedAction.Replace: {
                                                foreach (var newItem in e.NewItems) {
                                                        var routeState = (IRouteState)newItem;
                                                        routeState.PropertyChanged += routeState_PropertyChanged;
                                                }
                                                foreach (var newItem in e.OldItems) {
                                                        var routeState = (IRouteState)newItem;
                                                        routeState.PropertyChanged -= routeState_PropertyChanged;
                                                }
                                                break;
                                        }
                                case NotifyCollectionChangedAction.Reset: break;
                        }

                }


                /// <summary>
                /// Only a change of the State property recomputes the ring state. Other property
                /// changes on a route state are ignored here.
                /// </summary>
                void routeState_PropertyChanged(object sender, PropertyChangedEventArgs e) {
                        if (e.PropertyName == "State") {
                                RebuildTermWorkState();
                        }
                }


                /// <summary>
                /// Scans every route to find whether any is connected, hard ringing or soft
                /// ringing, and counts the soft-ringing routes. It then sends at most one bell
                /// command. Example: previous count 0, one soft-ringing route, no mute, no
                /// connection gives SOFT_RING. If the count stays at 1 and a call connects, the
                /// first three branches fail on the count, and the fourth sends NONE. If the count
                /// stays at 1 and nothing connects, no command is sent and the bell keeps its last
                /// type.
                /// </summary>
                private void RebuildTermWorkState() {
                        var isconnect = false;
                        var ishardring = false;
                        var issoftring = false;
                        uint softRingCount = 0;
                        // Any exception, including one from a bell command, is discarded, so it
                        // never reaches the PropertyChanged sender or UpdateRoute.
                        try {
                                // UpdateRoute calls this method while it already holds this lock.
                                // A .NET monitor lock can be re-entered by the same thread, so
                                // that call does not block.
                                lock (collection) {
                                        // Until the local phone id is known, no bell command is
                                        // sent and countSoftRing is not updated.
                                        if (!LocalPhoneId.IsNullEmpty) {
                                                foreach (var item in collection) {
                                                        isconnect |= RouteStateIsActive.IsConnected(item);
                                                        ishardring |= RouteStateIsActive.IsHardRing(item);
                                                        issoftring |= RouteStateIsActive.IsSoftRing(item);
                                                        // Counted separately from the flag, because the
                                                        // count comparison below decides whether a new soft
                                                        // ring has started.
                                                        if (RouteStateIsActive.IsSoftRing(item))
                                                                softRingCount++;
                                                }

                                        /* error prevention */
                                        if (!issoftring && isMuteOn) {
                                                        // With no soft ring left, mute is cleared so the
                                                        // next incoming soft ring can be heard again.
                                                        isMuteOn = false;
                                                }

                                                /* oberver */
                                                if (ishardring) {
                                                        // Hard ring has priority over mute, connection and
                                                        // the soft-ring count. It is sent again on every
                                                        // rebuild while any route is hard ringing.
                                                        latestTermWorkState = Controller.Model.SfxController.ERingType.HARD_RING;
                                                        var directBellCmd = cFactory.GetDirectBellCmd();
                                                        directBellCmd.TermState = latestTermWorkState;
                                                        directBellCmd.Execute();
                                                } else if (countSoftRing < softRingCount && !isMuteOn && !isconnect) {
                                                        // Reached only when a new soft ring appeared since
                                                        // the last rebuild, mute is off and no call is
                                                        // connected.
                                                        latestTermWorkState = Controller.Model.SfxController.ERingType.SOFT_RING;
                                                        var directBellCmd = cFactory.GetDirectBellCmd();
                                                        directBellCmd.TermState = latestTermWorkState;
                                                        directBellCmd.Execute();
                                                } else if (countSoftRing < softRingCount && (isMuteOn || isconnect)) {
                                                        // When a new soft ring appears while muted or during
                                                        // a connected call, the combined SOFT_RING |
                                                        // CONNECTION value is sent instead of a plain soft
                                                        // ring.
                                                        latestTermWorkState = Controller.Model.SfxController.ERingType.SOFT_RING | Controller.Model.SfxController.ERingType.CONNECTION;
                                                        var directBellCmd = cFactory.GetDirectBellCmd();
                                                        directBellCmd.TermState = latestTermWorkState;
                                                        directBellCmd.Execute();
                                                } else if (isconnect || !issoftring) {
                                                        // Silences the bell whenever a call is connected or
                                                        // nothing is soft ringing, once no earlier branch
                                                        // applied.
                                                        latestTermWorkState = Controller.Model.SfxController.ERingType.NONE;
                                                        var directBellCmd = cFactory.GetDirectBellCmd();
                                                        directBellCmd.TermState = latestTermWorkState;
                                                        directBellCmd.Execute();
                                                }
                                                // Saved for the next rebuild. A drop in the count
                                                // followed by a rise therefore triggers the soft
                                                // ring again.
                                                countSoftRing = softRingCount;
                                        }
                                }
                        } catch {
                        }

                }


                /// <summary>
                /// Passes the route to UpdateRoute without the local comment lookup. A null
                /// argument or null data is ignored.
                /// </summary>
                public void ProcessRoute(object sender, DataEventArgs<IRoute> e) {
                        if (e != null) {
                                if (e.Data != null) {
                                        UpdateRoute(e.Data);
                                }
                        }
                }


                /// <summary>
                /// Like ProcessRoute, but when the UseLocalComment setting is on it first fills in
                /// contact comments. Those comments are then already in place for the events raised
                /// by UpdateRoute.
                /// </summary>
                public void DoOnRouteChange(object sender, DataEventArgs<IRoute> e) {
                        if (e != null) {
                                if (e.Data != null) {
                                        if (QualaZo.Properties.GalroliaSettings.Default.UseLocalComment) {
                                                AddLocalComments(e.Data);
                                        }
                                        UpdateRoute(e.Data);
                                }
                        }
                }


                /// <summary>
                /// Casts to the concrete Route, SideInfo and SideCalled types. A different
                /// implementation would throw InvalidCastException to the caller. An existing
                /// comment is overwritten only when the lookup returns a non-empty comment.
                /// </summary>
                void AddLocalComments(IRoute iRoute) {
                        Route route = (Route)iRoute;
                        ISideInfo initiator = route.Initiator;
                        if (initiator != null) {
                                if (!string.IsNullOrEmpty(initiator.Number)) {
                                        var cmt = GetCmt(initiator.Number);
                                        if (!string.IsNullOrEmpty(cmt)) {
                                                ((SideInfo)initiator).Comment = cmt;
                                        }
                                }
                        }
                        // Same rule as for the initiator: a side without a number, or a lookup
                        // with no comment, is left unchanged.
                        ISideCalled destination = route.Destination;
                        if (destination != null) {
                                if (!string.IsNullOrEmpty(destination.Number)) {
                                        var cmt = GetCmt(destination.Number);
                                        if (!string.IsNullOrEmpty(cmt)) {
                                                ((SideCalled)destination).Comment = cmt;
                                        }
                                }
                        }

                }


                /// <summary>
                /// Builds a new contact lookup command for each call and returns whatever Comment
                /// that command holds after Execute.
                /// </summary>
                string GetCmt(string p) {
                        var findContactByNumberCmd = cFactory.AppCommandFactory.FindContactByNumber();
                        findContactByNumberCmd.Number = p;
                        findContactByNumberCmd.Execute();
                        return findContactByNumberCmd.Comment;
                }


                /// <summary>
                /// The data is a call reference written as decimal text, for example "42". It
                /// becomes a synthetic RELEASE route with CallRef 42. Text that is not a number, or
                /// is outside the ushort range such as "70000", throws in ushort.Parse. That
                /// exception, and any from UpdateRoute, is discarded.
                /// </summary>
                public void DoOnRemoveInvalidRoute(object sender, DataEventArgs<string> e) {
                        if (e != null) {
                                if (!string.IsNullOrEmpty(e.Data)) {
                                        try {
                                                ushort ushCR = ushort.Parse(e.Data);
                                                var rs = new RouteState {
                                                                CallRef = ushCR,
                                                                State = ECallState.RELEASE,
                                                        };
                                                // Goes through the normal UpdateRoute path. RELEASE
                                                // is exempt from the missing call reference log,
                                                // though this route does carry one.
                                                UpdateRoute(rs);
                                        } catch {
                                        }
                                }
                        }
                }


                /// <summary>
                /// Starts a new session: ring state reset, collection cleared, local id requested,
                /// route observer registered. The InfoArrive handler is attached before the client
                /// id command runs, so a reply delivered during Execute is not lost.
                /// </summary>
                public void DoOnReadyForCooperation(object sender, DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.ILogInfo> arg) {
                        latestTermWorkState = Controller.Model.SfxController.ERingType.NONE;
                        collection.Clear();
                        sinkOwnIdAsk = new WaitingForInfo();
                        // Keeps the previous LocalPhoneId when the reply carries an empty id.
                        // e.Data is dereferenced without a null check.
                        sinkOwnIdAsk.InfoArrive += (s, e) => {
                                                       if (e != null) {
                                                               if (!e.Data.Id.IsNullEmpty) {
                                                                       LocalPhoneId = e.Data.Id;
                                                               }
                                                       }
                                               };
                        var clientIdCmd = cFactory.GetClientIdCmd();
                        clientIdCmd.WaitingForInfo = sinkOwnIdAsk;
                        clientIdCmd.Execute();

                        // Route observation begins right after the id request. Routes that arrive
                        // before the reply are filtered against the previous LocalPhoneId.
                        var addRouteObserverCmd = cFactory.Ctip2ControllerCommandsFactory.GetAddRouteObserver();
                        addRouteObserverCmd.RouteObserver = this;
                        addRouteObserverCmd.Execute();
                        // countSoftRing is zeroed so that the first soft ring of the new session
                        // counts as a rise and sounds.
                        latestTermWorkState = Controller.Model.SfxController.ERingType.NONE;
                        countSoftRing = 0;
                }


                /// <summary>
                /// Ends the session. The collection is cleared and this object is unregistered as
                /// route observer. Held and own state are then republished against the empty
                /// collection. A held event with null follows if a held state was published before.
                /// Finally the bell is set to NONE whatever the last ring type was.
                /// </summary>
                public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg) {
                        latestTermWorkState = Controller.Model.SfxController.ERingType.NONE;
                        collection.Clear();
                        var removeRouteObserverCmd = cFactory.Ctip2ControllerCommandsFactory.GetRemoveRouteObserver();
                        removeRouteObserverCmd.RouteObserver = this;
                        removeRouteObserverCmd.Execute();
                        // On the empty collection this picks null, so SpreadHoldState raises a
                        // null held event only if latestHoldedState was not already null.
                        PropagateHoldedState();
                        PropagateMyState();
                        /* error prevention */
                        var directBellCmd = cFactory.GetDirectBellCmd();
                        directBellCmd.TermState = Controller.Model.SfxController.ERingType.NONE;
                        directBellCmd.Execute();
                }

                #region dispose


                public void Dispose() {
                }


                #endregion


                #region visitor

                /// <summary>
                /// Double dispatch: the command receives this controller through
                /// VisitStateAssemblerController and works on it directly. A null command is
                /// ignored.
                /// </summary>
                public void ServeStateAssemblerController(IStateAssemblerCmd command) {
                        if (command != null) {
                                command.VisitStateAssemblerController(this);
                        }
                }


                #endregion


                /* public */
                public ObservableCollection<IRouteState> RouteStateCollection { get { return collection; } }


                /// <summary>
                /// isOn true means the bell is wanted, so mute is off. The change only takes effect
                /// at the next RebuildTermWorkState, because this method does not trigger one.
                /// </summary>
                public void ChangeBellManag(bool isOn) {
                        isMuteOn = !isOn;
                }


                /* assemble */

                private void InitReadyMadeObservation() {
                        // Registering as readiness observer is what later leads to
                        // DoOnReadyForCooperation and DoOnNoLongerReadyForCooperation being
                        // called.
                        var addReadyModeObserverCmd = cFactory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
                        addReadyModeObserverCmd.ReadyMadeObserver = this;
                        addReadyModeObserverCmd.Execute();
                }


                /// <summary>
                /// Reuses one command instance and sets only its Message before each Execute.
                /// </summary>
                void LogError(string msg) {
                        if (this.logErrorCmd != null) {
                                logErrorCmd.Message = msg;
                                logErrorCmd.Execute();
                        }
                }


                #region update route


                /// <summary>
                /// Used to drop routes of other phones in UpdateRoute and as the owner id of newly
                /// created RouteState objects.
                /// </summary>
                public IProtocolObjectId LocalPhoneId { get; private set; }


                /// <summary>
                /// Runs in four stages. First it raises the line event and filters out other
                /// phones. Then it finds, creates or removes the RouteState for the route's call
                /// reference. Next it merges the route into that state when the state is an own
                /// state. Last it publishes held, own and ring state. A route with no state value
                /// skips the first stage but still reaches the lookup.
                /// </summary>
                void UpdateRoute(IRoute iRoute) {
                        if (iRoute != null && iRoute.State.HasValue) {
                                if (OnLineRouteStateEvent != null)
                                        OnLineRouteStateEvent(this, new DataEventArgs<IRoute>(iRoute));
                                /* if local Route */
                                if (this.LocalPhoneId != null && this.LocalPhoneId.Id != null && !string.IsNullOrEmpty(iRoute.Dst_Id) && iRoute.Dst_Id != this.LocalPhoneId.Id) {
                                        // A route whose non-empty Dst_Id differs from the local id
                                        // belongs to another phone. It is dropped after the line
                                        // event but before any state change. For example, with a
                                        // local id of "A", a Dst_Id of "B" returns here and an
                                        // empty Dst_Id continues.
                                        return;
                                }
                                if (this.LocalPhoneId != null && this.LocalPhoneId.Id != null && !string.IsNullOrEmpty(iRoute.Src_Id) && iRoute.Src_Id != this.LocalPhoneId.Id) {
                                        // The same check for Src_Id. Both ids must be empty or
                                        // equal to the local id for the route to be processed.
                                        return;
                                }
                                // Only TRANSFERED does work at this point. All other call states
                                // pass straight on to the lookup below.
                                switch (iRoute.State.Value) {
                                        case ECallState.MAKE_CALL: break;
                                        case ECallState.ECHO: break;
                                        case ECallState.NEW_CALL: break;
                                        case ECallState.NEW_OC: break;
                                        case ECallState.HOLD_ON: break;
                                        case ECallState.HOLD_REJECT: break;
                                        case ECallState.PROCEEDING: break;
                                        case ECallState.ALERTING: break;
                                        case ECallState.CONNECT: break;
                                        case ECallState.DISCONNECT: break;
                                        case ECallState.RELEASE: break;
                                        case ECallState.THREE_PTY: break;
                                        case ECallState.TRANSFERED:
                                                try {
                                                        // Every HOLD_ON state is removed before the
                                                        // transferred route is merged. ToList takes a copy
                                                        // first, so the removals do not change the sequence
                                                        // while it is being enumerated.
                                                        var HoldedStates = collection.Where(g => g.State.HasValue && g.State.Value == ECallState.HOLD_ON).ToList();
                                                        HoldedStates.ForEach(h => this.collection.Remove(h));
                                                } catch {

                                                }
                                                break;
                                        case ECallState.PARKON: break;
                                        case ECallState.END_CALL: break;
                                        case ECallState.EV_HOLD_RES: break;
                                        case ECallState._3PTY: break;
                                }
                        }
                        // Only a state created in this call is added to the collection, further
                        // down and only if it turns out to be an own state.
                        bool isNew = false;
                        // Any exception from this block is rethrown as a plain Exception whose
                        // message starts with "UpdateRoute: ".
                        try {
                                RouteState state = null;
                                lock (collection) {
                                        // A missing call reference is logged but the update
                                        // continues. A new state then gets call reference 0.
                                        if (iRoute != null && iRoute.State.HasValue && iRoute.State.Value != ECallState.RELEASE && iRoute.State.Value != ECallState.RESERVE_ST && iRoute.State.Value != ECallState.UNRESERVE_ST && !iRoute.CallRef.HasValue) {
                                                LogError("route CR is missing");
                                        }
                                        /* init state */
                                        bool politely = true;
                                        // Gates the merge-and-publish block. It is set only on the
                                        // paths that found or created a state.
                                        bool ignoreHolded = false;
                                        bool stateOnDisplayNotCalled = false;

                                        // END_CALL takes the matching state out of the collection,
                                        // but the state is still updated below, so the end-call
                                        // event carries its final data. With no match, state stays
                                        // null and the route causes no further change.
                                        if (iRoute != null && iRoute.State.HasValue && (iRoute.State.Value == ECallState.END_CALL)) {
                                                if (collection.Any(i => i.CallRef != null && iRoute.CallRef != null && i.CallRef.Value == iRoute.CallRef.Value)) {
                                                        try {
                                                                var UnholdingRoutes = from i in collection
                                                                                      where i.CallRef != null && iRoute.CallRef != null && i.CallRef.Value == iRoute.CallRef.Value
                                                                                      select i;
                                                                // Trace.Assert reports, but does not stop, a
                                                                // collection holding more than one state with this
                                                                // call reference. In that case the first one is
                                                                // used.
                                                                Trace.Assert(UnholdingRoutes.Count() == 1, "multiple object with the same id");
                                                                state = (RouteState)UnholdingRoutes.First();
                                                                bool result = collection.Remove(UnholdingRoutes.First());
                                                                Trace.Assert(result, "hmmm, state can't be removed from list");
                                                                ignoreHolded = true;
                                                        } catch { ;
                                                        }
                                                }

                                        } else {
                                                // Any other call state reuses the existing state
                                                // with the same call reference in place, or creates
                                                // a new one when there is none.
                                                if (collection.Any(i => i.CallRef != null && iRoute != null && iRoute.CallRef != null && i.CallRef.Value == iRoute.CallRef.Value)) {
                                                        if (iRoute != null && iRoute.CallRef != null) {
                                                                try {
                                                                        var UnholdingRoutes = from i in collection
                                                                                              where i.CallRef != null && iRoute != null && iRoute.CallRef.Value == i.CallRef.Value
                                                                                              select i;
                                                                        Trace.Assert(UnholdingRoutes.Count() == 1, "multiple object with the same id");
                                                                        state = (RouteState)UnholdingRoutes.First();
                                                                        stateOnDisplayNotCalled = true;
                                                                } catch { ;
                                                                }
                                                                ignoreHolded = true;
                                                        }
                                                } else {
                                                        // The new state is owned by the local id and takes
                                                        // the route's call reference, or 0 when none is
                                                        // given. For example, CallRef 17 gives a state with
                                                        // 17.
                                                        state = new RouteState(
                                                                this.LocalPhoneId.Id,
                                                                (uint)((iRoute != null && iRoute.CallRef != null) ? iRoute.CallRef.Value : 0)
                                                                );
                                                        // Copies the ids and connection attributes once at
                                                        // creation. Later updates of an existing state go
                                                        // through UpdateInformation instead.
                                                        if (iRoute != null) {
                                                                state.Dst_Id = iRoute.Dst_Id;
                                                                state.Src_Id = iRoute.Src_Id;
                                                                state.Channel = iRoute.Channel;
                                                                state.CTIVoIP = iRoute.CTIVoIP;
                                                                state.MobilePhone = iRoute.MobilePhone;
                                                        }
                                                        stateOnDisplayNotCalled = false;
                                                        isNew = true;
                                                        ignoreHolded = true;
                                                }
                                        }


                                        // MAKE_CALL and NEW_CALL mark the state as an own state.
                                        // Only own states are merged, added and published below,
                                        // so other routes affect the collection only through
                                        // removals.
                                        if (iRoute != null && iRoute.State.HasValue && iRoute.State != null && (iRoute.State.Value == ECallState.MAKE_CALL || iRoute.State.Value == ECallState.NEW_CALL)) {
                                                state.IsOwnState = true;
                                        }

                                        if (ignoreHolded && state != null && state.IsOwnState) {
                                                try {
                                                        bool associated = false;
                                                        // A held call counts as associated when the
                                                        // collection knows its call reference, either as a
                                                        // state's CallRef or in a state's OldCr list.
                                                        if (iRoute != null && iRoute.Holded != null) {
                                                                associated = CheckAssociation(iRoute.Holded);
                                                        }

                                                        // politely is always true here and is passed through
                                                        // to UpdateInformation.
                                                        state.UpdateInformation(iRoute, politely, associated);

                                                        if (associated) {
                                                                // For an associated hold, the initiator and
                                                                // destination are copied from the states of the held
                                                                // call and the partner call.
                                                                FillTranferedRouteData(state);
                                                        }

                                                        if (iRoute != null && iRoute.State != null && iRoute.State.HasValue && iRoute.State.Value == ECallState.TRANSFERED) {
                                                                if (iRoute.Holded != null && iRoute.Holded.CallRef != null) {
                                                                        ISideInfo initiator = null;
                                                                        try {
                                                                                var holded = collection.Where(g => g.CallRef != null && g.CallRef.Value == iRoute.Holded.CallRef.Value);
                                                                                if (holded.Count() == 1) {
                                                                                        initiator = holded.First().Initiator;
                                                                                }
                                                                        } catch {
                                                                        }
                                                                }
                                                        }


                                                        bool isActive = true;
                                                        if (state != null && state.State != null && state.State != null && state.State.HasValue) {
                                                                isActive = state.State.Value != ECallState.END_CALL;
                                                        }
                                                        // isActive is computed here but not read anywhere
                                                        // afterwards.
                                                        isActive = isActive && IsActivePartOfRoute(LocalPhoneId, state);
                                                        stateOnDisplayNotCalled = true;

                                                        // The END_CALL state was already removed from the
                                                        // collection above. This event is how listeners
                                                        // learn about its final data.
                                                        if (state != null && state.State != null && state.State != null && state.State.HasValue) {
                                                                if (state.State.Value == ECallState.END_CALL) {
                                                                        SpreadEndCallState(state);
                                                                }
                                                        }

                                                        /* new rotue */
                                                        if (state != null && isNew != false && state.State != null && state.State.HasValue) {
                                                                // A new outgoing call made while exactly one call is
                                                                // on hold is linked to that call. A pseudo route
                                                                // with the new call's reference and Holded.CallRef
                                                                // set to the held call's reference is merged into
                                                                // it. For example, held CR 5 and new MAKE_CALL CR 9
                                                                // give a pseudo route with CR 9 and Holded CR 5.
                                                                // With zero or two held calls no link is made.
                                                                if (state.State.Value == ECallState.MAKE_CALL) {
                                                                        /* ostentatiously held? */
                                                                        try {
                                                                                var holdedStates = collection.Where(g => g.State.HasValue && g.State.HasValue && g.State.Value.Equals(ECallState.HOLD_ON));
                                                                                if (holdedStates != null && holdedStates.Count() == 1) {
                                                                                        RouteState holdedState = (RouteState)holdedStates.First();
                                                                                        if (holdedState != null && LocalPhoneId != null) {
                                                                                                RouteState pseudoRoute = new RouteState(LocalPhoneId.Id, (uint)(state.CallRef != null ? state.CallRef.Value : 0));
                                                                                                pseudoRoute.Holded = new Holded {
                                                                                                        CallRef = holdedState.CallRef
                                                                                                };
                                                                                                state.UpdateInformation(pseudoRoute, politely, associated);
                                                                                        }
                                                                                }
                                                                        } catch {
                                                                        }
                                                                }
                                                                if (state != null) {
                                                                        // Adding raises CollectionChanged, which subscribes
                                                                        // the new state's PropertyChanged to the ring
                                                                        // rebuild.
                                                                        this.collection.Add(state);
                                                                }
                                                        }
                                                } finally {
                                                }
                                        }
                                        // Only own states publish. The predecessor named by PtrCR
                                        // is swept first, so a swept HOLD_ON predecessor is no
                                        // longer picked as the held state.
                                        if (state != null && state.IsOwnState) {
                                                if (iRoute != null && iRoute.PtrCR != null && iRoute.PtrCR.HasValue) {
                                                        SweepOldRoute(iRoute.PtrCR.Value);
                                                }
                                                PropagateHoldedState();
                                                if (state.IsOwnState) {
                                                        SpreadPhoneState(state);
                                                }

                                                // Runs explicitly because creating, adding or
                                                // removing a state need not raise a State property
                                                // change. RebuildTermWorkState would then not be
                                                // called through routeState_PropertyChanged.
                                                RebuildTermWorkState();
                                        }
                                }
                        } catch (Exception x) {
                                throw new Exception("UpdateRoute: " + x.Message);
                        }
                }


                /// <summary>
                /// Takes the initiator from the state of the held call, Holded.CallRef, and the
                /// destination from the state of the partner call, PtrCR. Each side is taken only
                /// when exactly one state matches. For example, Holded CR 5 and PtrCR 7 copy the
                /// initiator from state 5 and the destination from state 7. Lookup errors are
                /// discarded.
                /// </summary>
                void FillTranferedRouteData(IRoute iRoute) {
                        if (iRoute != null) {
                                var route = (RouteState)iRoute;
                                uint? initiatorCr = null;
                                uint? destinationCr = null;
                                if (route != null) {
                                        if (route.Holded != null && route.Holded.CallRef != null)
                                                initiatorCr = route.Holded.CallRef.Value;
                                        if (route.PtrCR != null && route.PtrCR != null)
                                                destinationCr = route.PtrCR.Value;
                                        if (initiatorCr != null) {
                                                try {
                                                        var predecesors = collection.Where(g => g.CallRef != null && g.CallRef.Value.Equals(initiatorCr.Value));
                                                        if (predecesors.Count() == 1) {
                                                                var predecesor = predecesors.First();
                                                                var ii = predecesor.Initiator;
                                                                route.UpdateInitiator(ii);
                                                        }
                                                } catch { 
                                                }
                                        }
                                        if (destinationCr != null) {
                                                try {
                                                        var predecesors = collection.Where(g => g.CallRef.Equals(destinationCr.Value));
                                                        if (predecesors.Count() == 1) {
                                                                var predecesor = predecesors.First();
                                                                var ii = predecesor.Destination;
                                                                route.UpdateDestinator(ii);
                                                                // The same predecessor destination is passed to both
                                                                // UpdateDestinator and UpdateDestInfo.
                                                                route.UpdateDestInfo(ii);
                                                        }
                                                } catch {
                                                }                                       
                                        }
                                }
                        }
                }


                /// <summary>
                /// Copies both sides from the single state whose call reference equals PtrCR. With
                /// politely true, a side is copied only when this route does not have it yet. With
                /// politely false, both sides are overwritten.
                /// </summary>
                void FillPtrCtRouteData(RouteState iRoute, bool politely) {
                        if (iRoute != null) {
                                var route = iRoute;
                                uint? ptrCr = null;
                                if (route.PtrCR != null && route.PtrCR != null)
                                        ptrCr = route.PtrCR.Value;
                                if (ptrCr != null) {
                                        try {
                                                var predecesors = collection.Where(g => g.CallRef != null && g.CallRef.Value.Equals(ptrCr.Value));
                                                if (predecesors.Count() == 1) {
                                                        var predecesor = predecesors.First();
                                                        var initiator = predecesor.Initiator;
                                                        var destination = predecesor.Destination;

                                                        /* correct, because only 'not first part of the route is concern' */
                                                        var updateInitiator = true;
                                                        if (politely) {
                                                                updateInitiator = updateInitiator & (iRoute.Initiator == null);
                                                        }
                                                        var updateDestination = true;
                                                        if (politely) {
                                                                updateDestination = updateDestination & (iRoute.Destination == null);
                                                        }

                                                        if (updateInitiator) {
                                                                iRoute.UpdateInitiator(initiator);
                                                        }

                                                        if (updateDestination) {
                                                                iRoute.UpdateDestinator(destination);
                                                        }

                                                }
                                        } catch {
                                        }
                                }
                        }
                }


                /// <summary>
                /// Removes the first state whose call reference equals p. Nothing happens when none
                /// matches. Exceptions are discarded.
                /// </summary>
                void SweepOldRoute(uint p) {
                        try {
                                var sweepers = collection.Where(g => g.CallRef != null && g.CallRef.Value.Equals(p));
                                if (sweepers.Count() > 0) {
                                        var sweeper = sweepers.First();
                                        collection.Remove(sweepers.First());
                                }
                        } catch {
                        }
                }


                /// <summary>
                /// Returns true when exactly one state has the held call reference. Otherwise it
                /// returns true when any state lists that reference in OldCr. Two states sharing
                /// the reference fall through to the OldCr check. A null holded value or a null
                /// call reference returns false.
                /// </summary>
                bool CheckAssociation(IHolded iHolded) {
                        bool result = false;
                        if (iHolded != null && iHolded.CallRef != null) {

                                try {
                                        var result1 = collection.Where(g => g.CallRef != null && g.CallRef.Value.Equals(iHolded.CallRef.Value));
                                        if (result1.Count() == 1) {
                                                var state4DetectInitHolding = result1.First();
                                                result = true;
                                        } else {
                                                var result2 = collection.Where(h => h.OldCr.Contains(iHolded.CallRef.Value));
                                                result = result2.Count() > 0;
                                        }
                                } catch {
                                }
                        }
                        return result;
                }


                /// <summary>
                /// Returns true for any arguments, so combining it with isActive in UpdateRoute
                /// leaves isActive unchanged.
                /// </summary>
                bool IsActivePartOfRoute(IProtocolObjectId id, IRoute state) {
                        return true;
                }


                /// <summary>
                /// Publishes the first displayable state as the phone's own call and logs when more
                /// than one qualifies. With none, it passes null, which raises no event. Any
                /// exception is discarded.
                /// </summary>
                void PropagateMyState() {
                        IRouteState currentState = null;
                        try {
                                var result = from g in collection
                                             where IsStateOnDisplay(g)
                                                select g;

                                // The LINQ query is deferred, so each Count and First here runs
                                // IsStateOnDisplay over the collection again.
                                if (result.Count() > 0) {
                                        var firstPart = result;
                                        if (firstPart.Count() > 1) {
                                                LogError("Only one holded state is allowed");
                                        }
                                        if (firstPart.Count() > 0) {

                                                currentState = firstPart.First();
                                        }
                                }
                                SpreadPhoneState(currentState);
                        } catch {
                        }
                }


                /// <summary>
                /// The state last published keeps being displayable as long as its call reference
                /// is unchanged, even after it stops being active. Any other state is displayable
                /// only when RouteStateIsActive reports it active. Null is never displayable.
                /// </summary>
                bool IsStateOnDisplay(IRouteState state) {
                        bool result = false;
                        if (state != null) {
                                if (latestCurrentState != null) {
                                        if (latestCurrentState.CallRef != null && state.CallRef != null && latestCurrentState.CallRef.Value == state.CallRef.Value) {
                                                result = true;
                                        } else {
                                                result = IsActiveState(state);
                                        }
                                } else {
                                        result = IsActiveState(state);
                                }
                        }
                        return result;
                }


                /// <summary>
                /// All activity rules come from RouteStateIsActive.IsActive.
                /// </summary>
                bool IsActiveState(IRouteState state) {
                        return RouteStateIsActive.IsActive(state);
                }


                /// <summary>
                /// For a null state nothing is assigned and no event is raised. For a non-null
                /// state, the event fires only when the state is displayable. ownRouteHolded is
                /// computed but does not change the outcome, because state is already non-null at
                /// that point.
                /// </summary>
                void SpreadPhoneState(IRouteState state) {
                        var assigned = false;
                        if (state != null) {
                                bool ownRouteHolded = false;
                                if (state != null) {
                                        if (state.State != null && (state.State.Value == ECallState.PARKON || state.State.Value == ECallState.HOLD_ON)) {
                                                ownRouteHolded = IsOwnRouteHolded(state);
                                        }
                                }
                                if (state != null || ownRouteHolded) {
                                        if (IsStateOnDisplay(state)) {
                                                this.latestCurrentState = state;
                                                assigned = true;
                                        }
                                } else {
                                        if (state == null) {
                                                if (latestCurrentState != null) {
                                                        latestCurrentState = state;
                                                        assigned = true;
                                                }
                                        }
                                }
                        }

                        // When assigned is set, latestCurrentState is the state just accepted.
                        if (assigned && OnOwnRouteStateEvent != null)
                                OnOwnRouteStateEvent(this, new DataEventArgs<IRouteState>(latestCurrentState));
                }


                /// <summary>
                /// A state counts as held for publishing when its transfer state is HOLDED or
                /// PENDING. Its call state is not checked here.
                /// </summary>
                bool IsOwnRouteHolded(IRouteState state) {
                        bool result = false;
                        if (state != null) {
                                if (state.TransferState == ETransferState.HOLDED || state.TransferState == ETransferState.PENDING)
                                        result = true;
                        }
                        return result;
                }


                /// <summary>
                /// Picks the first HOLD_ON state, or null when there is none or the query throws,
                /// and hands it to SpreadHoldState.
                /// </summary>
                void PropagateHoldedState() {
                        IRouteState currentState = null;
                        try {
                                var result = from g in collection
                                             where g.State != null && g.State.Value == ECallState.HOLD_ON
                                             select g;
                                if (result.Count() > 0) {
                                        var firstPart = from h in result
                                                        select h;
                                        if (firstPart.Count() > 0) {
                                                currentState = firstPart.First();
                                        }
                                }
                        } catch {
                        }
                        SpreadHoldState(currentState);
                }


                void SpreadHoldState(IRouteState state) {
                        // Compared by reference. A new HOLD_ON state that is not HOLDED or PENDING
                        // in transfer state is still stored, but listeners get a null held event
                        // for it.
                        if (state != latestHoldedState) {
                                this.latestHoldedState = state;
                                if (state != null && IsOwnRouteHolded(state)) {
                                        if (OnHoldedRouteStateEvent != null)
                                                OnHoldedRouteStateEvent(this, new DataEventArgs<IRouteState>(state));
                                } else {
                                        if (OnHoldedRouteStateEvent != null)
                                                OnHoldedRouteStateEvent(this, new DataEventArgs<IRouteState>((IRouteState)null));
                                }
                        }
                }


                /// <summary>
                /// The event is raised only for a non-null state with at least one subscriber.
                /// </summary>
                void SpreadEndCallState(IRouteState state) {
                        if (state != null) {
                                if (OnEndCallStateEvent != null)
                                        OnEndCallStateEvent(this, new DataEventArgs<IRouteState>(state));
                        }
                }

                #endregion


                #region refresh


                /// <summary>
                /// Each tick updates the elapsed time of every state under the collection lock.
                /// Restart sits in finally, so a throwing UpdateElapsed does not stop later ticks.
                /// The exception itself still leaves the handler.
                /// </summary>
                void InitTimerRefresher() {
                        this.elapsedTimeStateTi.OnTimeoutElapsed += () => {
                                                                            try {
                                                                                    lock (collection) {
                                                                                            foreach (var elem in collection) {
                                                                                                    elem.UpdateElapsed();
                                                                                            }
                                                                                    }
                                                                            } finally {
                                                                                    elapsedTimeStateTi.Restart();

                                                                            }
                                                                    };
                        // Starts the timer immediately. Ticks run from construction on, whatever
                        // the readiness state.
                        this.elapsedTimeStateTi.On();
                }


                #endregion




        }
}
