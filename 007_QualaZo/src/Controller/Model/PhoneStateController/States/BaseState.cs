/*
 * Implements the shared behaviour of a phone call state machine. Every public Make… entry point
 * forwards to a protected virtual DoOn… hook, which concrete states override, and transitions go
 * through the IPhoneStateChange controller to another state's GetInstance result. The selected
 * service, contact, route, holded route and workflow flags sit in static fields, so they survive a
 * switch from one state object to another and every state sees the same selection. A selected
 * ContactCallOrder service is combined with a selected contact and/or route in
 * TryDoBackgroundAction to send end-call, MCID or ring-forward commands. A per-instance timer
 * clears the active service if nothing completes it in time.
 */
using System;
using System.Collections.Generic;
using SeldaRix.Data;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.DisplayableData;
using QualaZo.QualaZo_II.Tools;
using System.Linq;
using Galrolia.Localization;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Controller.Model.PhoneStateController.Extension;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Properties;
using QualaZo.Controller.Model.PhoneStateController.Formatter;
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Concrete states must supply GeneratePhoneCTIAllowedServices and MakeCleanUp; the former
    /// decides which service types this state accepts.
    /// </summary>
    abstract class BaseState : IBaseState, IBaseStateElement, IDisposable
    {
        #region IBaseState Members

        /// <summary>
        /// Raised from the ActiveService setter on every assignment, including assignments of null.
        /// It is an instance event, so only handlers attached to the instance whose setter runs are
        /// notified, even though the service field itself is static.
        /// </summary>
        public event EventHandler<DataEventArgs<ContactService>> OnActiveServiceChange;

        public virtual void MakeOwnRouteState(
            IPhoneStateChange phoneStateChange,
            IRouteState data)
        {
            // Subclasses can override either this public method or the DoOn hook; overriding the
            // hook keeps the public entry point uniform.
            DoOnOwnRouteState(phoneStateChange, data);
        }

        protected virtual void DoOnOwnRouteState(
            IPhoneStateChange phoneStateChange,
            IRouteState data)
        {
            // A null route update is ignored completely: RouteState keeps its old value and no
            // transition happens.
            if (data != null)
            {
                // Assigning RouteState also moves the old value into PrevOwnRouteState, so this
                // line runs before any transition and the new state already sees the update.
                RouteState = data;

                // A route with no State value is stored but causes no transition.
                if (data.State.HasValue)
                {
                    switch (data.State.Value)
                    {
                        case ECallState.ALERTING:
                            ChangeState(phoneStateChange, AlertingState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.CONNECT:
                            ChangeState(phoneStateChange, ConnectState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.DISCONNECT:
                            // The current service, contact and route stay selected when there is
                            // no release cause, when the cause is AlarmClockAccepted, or when the
                            // callee was busy and a transfer can still go to a held call. Example:
                            // ReleaseCause busy_called, ActiveService a ContactTransfer,
                            // HoldedRouteState in HOLD_ON, so nothing is cleared. Any other cause
                            // clears them. Either way the controller moves to DisconnectState.
                            if ((!data.ReleaseCause.HasValue || data.ReleaseCause.Value == ERelCause.AlarmClockAccepted) ||
                                (data.ReleaseCause.HasValue && data.ReleaseCause.Value == ERelCause.busy_called &&
                                CanTransferOnBusy(phoneStateChange, ActiveService)))
                            {
                                //do nothing
                            }
                            else
                            {
                                // When a new dial is pending, the selected contact is kept so the
                                // dial can still use it; the service and route are cleared
                                // regardless.
                                if (!IsMakeNewDial)
                                {
                                    ResetActualContact();
                                }
                                ResetActualService();
                                ResetActualRoute();
                            }
                            ChangeState(phoneStateChange, DisconnectState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.ECHO:
                            ChangeState(phoneStateChange, EchoState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.HOLD_ON:
                            ChangeState(phoneStateChange, HoldOnState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.MAKE_CALL:
                            ChangeState(phoneStateChange, MakeCallState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.NEW_CALL:
                            ChangeState(phoneStateChange, NewCallState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.PROCEEDING:
                            ChangeState(phoneStateChange, ProceedingState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.RELEASE:
                            // Two transitions in a row. The controller passes through ReleaseState
                            // and ends in NormalState for the same RELEASE update.
                            ChangeState(phoneStateChange, ReleaseState.GetInstance(phoneStateChange));
                            ChangeState(phoneStateChange, NormalState.GetInstance(phoneStateChange));
                            break;
                        case ECallState.THREE_PTY:
                            ChangeState(phoneStateChange, ThreePTYState.GetInstance(phoneStateChange));
                            break;
                        // TRANSFERED, and any state without a case, only updates RouteState.
                        case ECallState.TRANSFERED:
                            break;
                        case ECallState.PARKON:
                            // A parked own route does not change the state object; it only marks
                            // that the handset must stay down.
                            PutHandsetDown = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public virtual void MakeHoldedRouteState(
            IPhoneStateChange phoneStateChange,
            IRouteState data)
        {
            DoOnHoldedRouteState(phoneStateChange, data);
        }

        protected virtual void DoOnHoldedRouteState(
            IPhoneStateChange phoneStateChange,
            IRouteState data)
        {
            // Replaces the held route wholesale; a null update clears it, which re-enables hold
            // and changes ExLock and the transfer checks.
            HoldedRouteState = data;
        }

        public void MakeProtocolReady(
            IPhoneStateChange phoneStateChange,
            bool isReady)
        {
            DoOnProtocolReady(phoneStateChange, isReady);
        }

        protected virtual void DoOnProtocolReady(IPhoneStateChange phoneStateChange, bool isReady)
        {
            // The state is chosen from readiness alone, whatever the current state: not ready goes
            // to UnkonwnState and ready goes to NormalState.
            if (!isReady)
            {
                ChangeState(phoneStateChange, UnkonwnState.GetInstance(phoneStateChange));
            }
            else
            {
                ChangeState(phoneStateChange, NormalState.GetInstance(phoneStateChange));
            }
        }

        public virtual void MakeOwnRouteStatePropChanged(
            IPhoneStateChange phoneStateChange,
            String property)
        {
            DoOnOwnRouteStatePropChanged(phoneStateChange, property);
        }

        protected virtual void DoOnOwnRouteStatePropChanged(IPhoneStateChange phoneStateChange, string property)
        {
            //do nothing
        }

        public void MakeCancel(IPhoneStateChange phoneStateChange)
        {
            DoOnCancel(phoneStateChange);
        }

        protected virtual void DoOnCancel(IPhoneStateChange phoneStateChange)
        {
            // Cancelling needs an own route with a call reference; otherwise nothing happens.
            if (RouteState != null && RouteState.CallRef.HasValue)
            {
                // The reference is sent as a string. DoOnCallOrderResult is the callback that
                // shows a rejection and resets the selection if the command fails.
                phoneStateChange.EndCall(RouteState.CallRef.Value.ToString(), EndCallResonGen.Get(RouteState), null, DoOnCallOrderResult);
                // RouteState is cleared at once, without waiting for the command result, and the
                // cancelled route becomes PrevOwnRouteState.
                RouteState = null;
            }
        }

        public virtual void MakeConfirm(IPhoneStateChange phoneStateChange)
        {
            DoOnConfirm(phoneStateChange);
        }

        protected virtual void DoOnConfirm(IPhoneStateChange phoneStateChange)
        {
            //do nothing - this is where some additional data can be obtainedabout desired action
        }

        public void MakeServiceSelected(
            IPhoneStateChange phoneStateChange,
            ContactService service,
            bool force)
        {
            // The public overload always lets a completed selection run its background action
            // straight away.
            MakeServiceSelected(phoneStateChange, service, force, true);
        }

        protected void MakeServiceSelected(
            IPhoneStateChange phoneStateChange,
            ContactService service,
            bool force,
            bool tryBackground)
        {
            //check if service is available at this moment
            IList<System.Type> actualCTIServices = AllowedPhoneCTIServices;

            // A non-null service is handled only if its exact class, or its direct base class, is
            // in this state's allowed list. A class two levels below a listed type is rejected. A
            // rejected service is ignored, and its IsOn flag is left as the caller set it.
            if (service != null)
            {
                System.Type serviceType = service.GetType();
                if ((actualCTIServices.Contains(serviceType.BaseType)) ||
                    (actualCTIServices.Contains(serviceType)))
                {
                    DoOnServiceSelected(phoneStateChange, service, force, tryBackground);
                }
            }
            else
            {
                // Null skips the type check and goes to the hook, which clears the active service.
                DoOnServiceSelected(phoneStateChange, null, force, tryBackground);
            }
        }     

        protected virtual void DoOnServiceSelected(
            IPhoneStateChange phoneStateChange,
            ContactService service,
            bool force,
            bool tryBackground)
        {
            // Only one call can be held, so a hold request while a held route exists is refused
            // with a flash message.
            if (HoldedRouteState != null && service is ContactHold)
            {
                ResetActualService();
                ShowFlashMessage(phoneStateChange, I18N._("There is already holded connection"));
            }
            else if (service == null)
            {
                ResetActualService();
            }
            else if ((HoldedRouteState != null && service is ContactTransfer) ||
                (this is ConnectState) || !(service is ContactTransfer) || force)
            {
                // The service's IsOn flag is the caller's on/off toggle. A new service replaces
                // the active one and switches the old one off. Selecting the already active
                // service while it is on clears it, so a second press turns it off.
                if (service.IsOn)
                {
                    if (ActiveService != null)
                    {
                        if (ActiveService != service)
                        {
                            //Active service changed - reset params and manage service
                            ActiveService.IsOn = false;
                            ActiveService = service;
                        }
                        else
                        {
                            //no need to change params
                            ResetActualService();
                        }
                    }
                    else
                    {
                        //new service
                        ActiveService = service;
                    }
                }
                else
                {
                    // Switching off a service that is not the active one leaves the active service
                    // alone here; the guard below still runs.
                    if (ActiveService == service)
                    {
                        //reset params
                        ResetActualService();
                    }
                }

                // MakeServiceWithRouteSelected passes false because it selects the route right
                // after, and that route selection runs the background action itself.
                if (tryBackground)
                {
                    TryDoBackgroundAction(phoneStateChange);
                }
            }
            else
            {
                if (service.IsOn)
                {
                    service.IsOn = false;
                }
            }            

            // Whenever the given service ends up off or null, the active service is cleared, even
            // if a different service was active.
            if (service == null || !service.IsOn)
            {
                ResetActualService();
            }     
        }

        public void MakeContactSelected(
            IPhoneStateChange phoneStateChange,
            Contact phone)
        {
            DoOnContactSelected(phoneStateChange, phone);
        }

        protected virtual void DoOnContactSelected(
            IPhoneStateChange phoneStateChange,
            Contact phone)
        {
            // In MULTI mode the contact's number and comment are queued through PutInMulti. The
            // current selection and any background action are left untouched.
            if (AppMode == EAppMode.MULTI)
            {
                MultiElement element = new MultiElement() { Number = phone.Number };                
                element.Comment = phone.Comment;

                phoneStateChange.PutInMulti(element);
            }
            else
            {
                //dependend on selected service - do declared operation for desired number
                DoOnNoServiceManyArgument();     

                // The previous contact is cleared first only when no service is active. With a
                // service active, the new contact is added to the service's arguments, replacing
                // the stored contact.
                SelectedContactPhone = phone;
            
                // Tries to run the active service now that a contact is known; nothing is sent if
                // the arguments are still incomplete.
                TryDoBackgroundAction(phoneStateChange);
            }
        }

        public void MakeRouteStateSelected(
            IPhoneStateChange phoneStateChange,
            IRouteState selected)
        {
            DoOnRoutStateSelected(phoneStateChange, selected);
        }

        protected virtual void DoOnRoutStateSelected(
            IPhoneStateChange phoneStateChange,
            IRouteState selected)
        {
            //dependend on selected service - do declared operation for desired routestate
            DoOnNoServiceManyArgument();
            // The route selection uses the same rule as contacts: it is stored after the optional
            // clearing, then a background action is attempted.
            SelectedRoutState = selected;
            TryDoBackgroundAction(phoneStateChange);
        }

        protected void DoOnNoServiceManyArgument()
        {
            // Without an active service, a new contact or route replaces everything picked before.
            // With a service active, the earlier contact and route stay, so arguments can build up
            // over several selections.
            if (ActiveService == null)
            {
                //Contact selected. Service off - allow to change contact or routestate
                ResetActualContact();
                ResetActualRoute();
            }
        }

        public void MakeResetActionParams()
        {
            ResetActionParams();
        }

        protected abstract void MakeCleanUp();

        /// <summary>
        /// Full reset: selections plus the workflow flags. AlertingProceedingTransfer,
        /// SelectedRouteCleared and LatestBusyDial are not reset here.
        /// </summary>
        private void ResetActionParams()
        {
            ResetActualService();
            ResetActualContact();
            ResetActualRoute();

            IsFinalizeTermReset = false;
            IsMakeNewDial = false;
            IsTermResetRequired = false;
            IsPickHolded = false;
            IsParkHolded = false;

            PutHandsetDown = false;           
        }

        protected void ResetActualService()
        {
            // The service is switched off before the field is nulled. The setter then stops the
            // timer and raises OnActiveServiceChange with null.
            if (ActiveService != null)
            {
                ActiveService.IsOn = false;
                ActiveService = null;
            }
        }
        
        protected void ResetActualContact()
        {
            if (SelectedContactPhone != null)
            {
                Unselect(SelectedContactPhone);
                SelectedContactPhone = null;
            }

            // The new-dial flag is cleared even when no contact was selected.
            IsMakeNewDial = false;
        }

        protected virtual void ResetActualRoute()
        {
            if (SelectedRoutState != null)
            {
                // The deselected route's visual selection is cleared before the reference is
                // dropped.
                Unselect(selectedRoutState);

                SelectedRoutState = null;
            }
        }

        private static void Unselect(object o)
        {
            // Only the visual selection flag is cleared. Objects that do not implement
            // ISelectableControl are left as they are.
            var ctrl = o as PrivaTia.WPF.Tools.Decorators.ISelectableControl;
            if (ctrl != null)
            {
                if (ctrl.IsSelectedControl)
                {
                    ctrl.IsSelectedControl = false;
                }
            }
        }

        public void MakeModeChange(
            IPhoneStateChange phoneStateChange,
            EAppMode appMode)
        {
            DoOnModeChange(phoneStateChange, appMode);
        }

        protected virtual void DoOnModeChange(
            IPhoneStateChange phoneStateChange,
            EAppMode appMode)
        {
            AppMode = appMode;
        }

        public virtual void RestoreDisplay(IPhoneStateChange phoneStateChange)
        {
            // Pushes a freshly constructed DisplayData with no fields set; states override this to
            // show their own information.
            var dataP = new DisplayData();
            phoneStateChange.PutOnDisplay(dataP);
        }

        public void MakeLeaveState(IPhoneStateChange phoneStateChange)
        {
            DoOnLeaveState(phoneStateChange);
        }
        
        protected virtual void DoOnLeaveState(IPhoneStateChange phoneStateChange)
        {
            //nothing to do
        }

        public virtual void MakeEnterState(IPhoneStateChange phoneStateChange)
        {
            DoOnEnterState(phoneStateChange);
        }

        protected virtual void DoOnEnterState(IPhoneStateChange phoneStateChange)
        {
            //nothing to do
        }       

        public void MakeRouteStateRemoved(PhoneStateController phoneStateController, IRouteState route)
        {
            // Route match is by CallRef value, so two routes that both have no call reference also
            // count as the same route.
            if (route != null && SelectedRoutState != null)
            {
                if (SelectedRoutState.CallRef == route.CallRef)
                {
                    ResetActualRoute();
                }
            }

            if (route != null)
            {
                // The previous own route is compared by reference. RouteState itself is not
                // cleared by a removal.
                if (PrevOwnRouteState == route)
                {
                    PrevOwnRouteState = null;
                }
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Ensures the cleanup body runs at most once across Dispose and the finalizer.
        /// </summary>
        private bool disposed = false;

        #endregion
       
        /// <summary>
        /// Each state instance owns its timer, using the TransferTimeout setting as its limit.
        /// </summary>
        private TimeoutTimer serviceLedTimer = new TimeoutTimer(GalroliaSettings.Default.TransferTimeout);

        protected BaseState()
        {
            //Define timer
            serviceLedTimer.OnTimeoutElapsed += new TimeoutElapsed(serviceLedTimer_OnTimeoutElapsed);

            // Runs the abstract override before the subclass constructor body. The override must
            // not rely on fields that the subclass constructor assigns.
            AllowedPhoneCTIServices = GeneratePhoneCTIAllowedServices();
        }

        void serviceLedTimer_OnTimeoutElapsed()
        {
            // Stops the timer before clearing the service. The ActiveService setter also calls Off
            // when it receives null.
            serviceLedTimer.Off();
            ResetActualService();
        }

        ~BaseState()
        {
            // The finalizer passes false, so only the flag is set and neither the timer nor the
            // MakeCleanUp hook is touched.
            CleanUp(false);
        }

        public void Dispose()
        {
            CleanUp(true);

            GC.SuppressFinalize(this);
        }

        private void CleanUp(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Release managed resources
                    MakeCleanUp();

                    if (serviceLedTimer != null)
                    {
                        serviceLedTimer.Dispose();
                        // After disposal the timer is null, so the ActiveService setter must not
                        // run on this instance again.
                        serviceLedTimer = null;
                    }
                }

                disposed = true;
            }
        }

        private void SetServiceTimout()
        {
            // Restarting means each new active service gets a full timeout period from the moment
            // it is set.
            serviceLedTimer.Restart();
        }

        private void EndServiceTimout()
        {
            serviceLedTimer.Off();
        }
        
        protected void PresentResult(IPhoneStateChange phoneStateChange,
            ICmdNegativeResult result)
        {
            // A null controller or result does nothing.
            if (phoneStateChange != null && result != null)
            {
                DisplayData data = new DisplayData();
                data.SupportInfo = I18N._("Command rejected");
                // The blinking display pairs a fixed "Command rejected" text with HumanNA's text
                // for the result code, and highlights SupportInfo.
                data.MinorInfo = HumanNA.Get(result.Code);
                data.HighlightProperty = "SupportInfo";
                data.EDataType = EDisplayDataType.BLINK;
                phoneStateChange.PutOnDisplay(data);
            }
        }

        protected void ChangeState(
            IPhoneStateChange phoneStateChange,
            IBaseState newState)
        {
            // Both arguments are required. A null throws ArgumentNullException with no parameter
            // name, so a GetInstance that returns null surfaces here.
            if (phoneStateChange != null && newState != null)
            {
                phoneStateChange.ChangeState(newState);
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        protected DisplayData GetDisplayData()
        {
            DisplayData displayData = new DisplayData();

            // A selected contact takes priority, but it leaves the display data empty. Route
            // details are used only when no contact is selected.
            if (SelectedContactPhone != null)
            {
            }
            else if (SelectedRoutState != null)
            {
                // An outgoing route shows the destination comment and number, and nothing when
                // Destination is null. Any other direction, including a PredictedDirection with no
                // value, shows the initiator through DisplayMsg.
                if (SelectedRoutState.PredictedDirection == ECallDirection.OUTGOING)
                {
                    if (SelectedRoutState.Destination != null)
                    {
                        displayData.BaseInfo = SelectedRoutState.Destination.Comment; 
                        displayData.SupportInfo = SelectedRoutState.Destination.Number;                        
                    }
                }
                else
                {
                    displayData.BaseInfo = DisplayMsg.GetCommentStr(SelectedRoutState.Initiator); 
                    displayData.SupportInfo = DisplayMsg.GetNumberStr(SelectedRoutState.Initiator);
                }
            }

            return displayData;
        }

        protected virtual Boolean TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            Boolean executed = false;

            // Only call-order services run in the background. Checks go in order: reject, then
            // MCID, then ring forward, and at most one command is sent.
            if (ActiveService is ContactCallOrder)
            {
                ContactCallOrder operation = (ActiveService as ContactCallOrder);

                if (CanReject(phoneStateChange, operation))
                {
                    // The call reference and release cause fall back to null when no usable route
                    // is selected. Example: ContactStopRinging with no selected route calls
                    // EndCall(null, null, null, DoOnCallOrderResult).
                    phoneStateChange.EndCall(SelectedRoutState == null || !SelectedRoutState.CallRef.HasValue ? null : SelectedRoutState.CallRef.Value.ToString(), SelectedRoutState == null?(ERelCause?)null:EndCallResonGen.Get(SelectedRoutState), null, DoOnCallOrderResult);
                    executed = true;
                    ResetActualService();
                    ResetActualRoute();
                }
                else if (CanMCIDBackground(phoneStateChange, operation) && SelectedRoutState.CallRef.HasValue)
                {
                    // MCID is sent without a result callback, so a rejection is not shown and does
                    // not reset the selection.
                    phoneStateChange.MCID(SelectedRoutState.CallRef.Value.ToString(), null);
                    executed = true;
                    ResetActualService();
                    ResetActualService();
                }
                else if (CanRingFwdBackground(phoneStateChange, operation) && SelectedRoutState.CallRef.HasValue)
                {
                    // Forwards the selected route's call to the selected contact's number, then
                    // clears all three selections.
                    phoneStateChange.RingFWD(SelectedRoutState.CallRef.Value.ToString(), SelectedContactPhone.Number, DoOnCallOrderResult);
                    ResetActualService();
                    ResetActualContact();
                    ResetActualRoute();
                    executed = true;
                }

                if (executed)
                {
                    ResetActualService();
                }
            }

            // True only when a command was issued; the caller can use false to keep waiting for
            // more arguments.
            return executed;
        }      

        private Boolean CanRingFwdBackground(
            IPhoneStateChange phoneStateChange,
            ContactCallOrder srv)
        {
            Boolean permit = false;

            if (srv is ContactTransfer)
            {
                ContactTransfer transfer = (srv as ContactTransfer);

                //selected contact phone is target phone                
                //check if rountestate is target or extra        
                Boolean isSelectedExtraRoute =
                    SelectedContactPhone != null
                    && SelectedRoutState != null
                    && (SelectedRoutState.State == ECallState.NEW_CALL
                        ||
                        SelectedRoutState.State == ECallState.PARKON
                    ) && selectedRoutState != RouteState;

                if (isSelectedExtraRoute)
                {
                    permit = true;
                }
            }

            return permit;
        }

        protected Boolean CanParkBackground(
            IPhoneStateChange phoneStateChange,
            ContactCallOrder order)
        {
            Boolean permit = false;

            if (order is ContactPark)
            {
                ContactPark park = (order as ContactPark);

                if (SelectedRoutState != null)
                {
                    // Parking is allowed only while the selected route is connected.
                    switch (SelectedRoutState.State)
                    {
                        case ECallState.CONNECT:
                            permit = true;
                            break;
                    }
                }
            }

            return permit;
        }

        protected Boolean CanMCIDBackground(
            IPhoneStateChange phoneStateChange,
            ContactCallOrder order)
        {
            Boolean permit = false;
            if (order is ContactMCID)
            {
                if (SelectedRoutState != null)
                {
                    // MCID is allowed on any new call. On a connected call it is allowed only when
                    // the predicted direction is known to be incoming; an outgoing or unknown
                    // direction is refused.
                    switch (SelectedRoutState.State)
                    {
                        case ECallState.NEW_CALL:
                            permit = true;
                            break;
                        case ECallState.CONNECT:
                            {
                                if (SelectedRoutState.PredictedDirection.HasValue && SelectedRoutState.PredictedDirection.Value == ECallDirection.INCOMING)
                                {
                                    permit = true;
                                }
                            }
                            break;
                    }
                }
            }

            return permit;
        }

        protected Boolean CanHoldBackground(
            IPhoneStateChange phoneStateChange,
            ContactCallOrder order)
        {
            Boolean permit = false;

            if (order is ContactHold)
            {
                // Hold is allowed only while nothing is held and the selected route is connected.
                if (SelectedRoutState != null && HoldedRouteState == null)
                {
                    switch (SelectedRoutState.State)
                    {
                        case ECallState.CONNECT:
                            permit = true;
                            break;
                    }
                }
            }

            return permit;
        }

        private Boolean CanReject(
            IPhoneStateChange phoneStateChange,
            ContactCallOrder srv)
        {
            Boolean result = false;

            // Reject needs a selected route with a call reference. It is refused for routes
            // already in DISCONNECT or END_CALL; any other state, including no state value, allows
            // it.
            if (srv is ContactReject)
            {
                if (SelectedRoutState != null && SelectedRoutState.CallRef.HasValue)
                {
                    switch (SelectedRoutState.State)
                    {
                        case ECallState.DISCONNECT:
                        case ECallState.END_CALL:
                            result = false;
                            break;
                        default:
                            result = true;
                            break;
                    }
                }
            }
            else if (srv is ContactStopRinging)
            {
                // Stop ringing is always allowed, with or without a selected route.
                result = true;
            }

            return result;
        }

        protected Boolean CanTransfer(IPhoneStateChange phoneStateChange,
            ContactService order)
        {
            Boolean result = false;

            ContactCallOrder orderTransfer = order as ContactCallOrder;

            Boolean conTransf = false;

            if (order is ContactTransfer)
            {
                conTransf = true;
            }

            if (orderTransfer != null)
            {
                // The inner test already requires a ContactTransfer, so conTransf is true there.
                // The result is true whenever the order is a transfer and an own route exists;
                // HoldedRouteState does not change the outcome.
                if (orderTransfer is ContactTransfer && RouteState != null && 
                    (HoldedRouteState != null || conTransf))
                {
                    result = true;
                }
            }

            return result;
        }
        protected Boolean CanTransferParked(IPhoneStateChange phoneStateChange,
            ContactCallOrder order)
        {
            Boolean result = false;

            ContactCallOrder orderTransfer = order;

            if (orderTransfer != null)
            {
                // A transfer of a parked call needs an own route plus a selected route in PARKON
                // or PARK_ST.
                if (orderTransfer is ContactTransfer && RouteState != null 
                    && SelectedRoutState != null
                    && SelectedRoutState.State.HasValue
                    && (SelectedRoutState.State.Value == ECallState.PARKON
                    || SelectedRoutState.State.Value == ECallState.PARK_ST))
                {
                    result = true;
                }
            }

            return result;
        }
        private Boolean CanTransferOnBusy(IPhoneStateChange phoneStateChange,
            ContactService order)
        {
            Boolean result = false;

            ContactCallOrder orderTransfer = order as ContactCallOrder;

            if (orderTransfer != null)
            {
                // Transfer on busy needs an own route and a held route whose state is exactly
                // HOLD_ON. DoOnOwnRouteState uses this to keep the selection after a busy release.
                if (orderTransfer is ContactTransfer && RouteState != null &&
                    HoldedRouteState != null
                    && HoldedRouteState.State.HasValue
                    && HoldedRouteState.State.Value == ECallState.HOLD_ON)
                {
                    result = true;
                }
            }

            return result;
        } 

        protected void RiseServiceCanBeDone(IPhoneStateChange phoneStateChange, System.Type typeOfService)
        {
            // DoOnValidation passes null as the type.
            phoneStateChange.ServiceCanBeDone(typeOfService);
        }

        protected void DoOnCallOrderResult(Object sender, DataEventArgs<ICmdResult> e)
        {
            ICmdNegativeResult result = e.Data as ICmdNegativeResult;
            IPhoneStateChange phoneStateChange = sender as IPhoneStateChange;
            // Only negative results act: the rejection is shown and the whole selection and flag
            // set is reset. Positive results, and senders that are not IPhoneStateChange, are
            // ignored.
            if (result != null && phoneStateChange != null)
            {
                PresentResult(phoneStateChange, result);

                ResetActionParams();
            }
        }

        protected void ShowFlashMessage(IPhoneStateChange phoneStateChange, String p)
        {
            // A null or empty message shows nothing; otherwise a fixed "Operation forbidden!"
            // heading blinks with the message below it.
            if (!String.IsNullOrEmpty(p))
            {
                DisplayData displayData = new DisplayData();
                displayData.SupportInfo = I18N._("Operation forbidden!");
                displayData.MinorInfo = p;
                displayData.EDataType = EDisplayDataType.BLINK;
                phoneStateChange.PutOnDisplay(displayData);
            }
        }

        protected IList<System.Type> AllowedAwizoServices
        {
            get { return allowedAwizoServices; }
            private set { allowedAwizoServices = value; }
        }
        private IList<System.Type> allowedAwizoServices;   

        protected IList<System.Type> AllowedPhoneCTIServices
        {
            // Filled once per instance from the constructor, so a state's allowed services never
            // change after construction.
            get { return allowedPhoneCTIServices; }
            private set { allowedPhoneCTIServices = value; }
        }
        private IList<System.Type> allowedPhoneCTIServices;

        protected abstract IList<System.Type> GeneratePhoneCTIAllowedServices();

        public void MakeIdle(IPhoneStateChange phoneStateController)
        {
            DoOnIdle(phoneStateController);
        }

        protected virtual void DoOnIdle(IPhoneStateChange phoneStateController)
        {
        }

        public void MakeAction(IPhoneStateChange phoneStateController)
        {
            DoOnAction(phoneStateController);
        }

        protected virtual void DoOnAction(IPhoneStateChange phoneStateController)
        {
        }

        public void MakeRouteStateServiceSelected(IPhoneStateChange phoneStateController, IRouteState selected, ContactService service)
        {
            // A null service, or the one already active, clears the active service instead of
            // reselecting it, which makes a second press a toggle off.
            if (service != null &&
                service != ActiveService)
            {
                DoOnMakeRouteStateServiceSelected(phoneStateController, selected, service);
            }
            else
            {
                ResetActualService();
            }
        }

        protected virtual void DoOnMakeRouteStateServiceSelected(IPhoneStateChange phoneStateChange, IRouteState selected, ContactService service)
        {    
            //check if service is available at this moment
            if (phoneStateChange != null)
            {
                // The old route and service are cleared before the new pair is applied, so neither
                // is combined with the previous selection.
                ResetActualRoute();
                ResetActualService();
                
                MakeServiceWithRouteSelected(phoneStateChange, service, selected);
            }
        }

        private void MakeServiceWithRouteSelected(IPhoneStateChange phoneStateChange, ContactService service, IRouteState selected)
        {
            //check if service is available at this moment
            IList<System.Type> actualCTIServices = AllowedPhoneCTIServices;

            System.Type parkType = typeof(ContactPark);

            if (service != null)
            {
                System.Type serviceType = service.GetType();

                if ((actualCTIServices.Contains(serviceType.BaseType)) ||
                    (actualCTIServices.Contains(serviceType)))
                {
                    // ContactPark, or a class derived directly from it, marks that the handset
                    // must stay down.
                    if(serviceType.BaseType == parkType || serviceType == parkType)
                    {
                        PutHandsetDown = true;
                    }

                    // Force bypasses the transfer restriction in DoOnServiceSelected, and false
                    // defers the background action. The route selection on the next line then runs
                    // it with both arguments in place.
                    MakeServiceSelected(phoneStateChange, service, true, false);
                    MakeRouteStateSelected(phoneStateChange, selected);
                }
                else
                {
                    // A service this state does not allow is switched off, and the current
                    // selection is left as it was.
                    service.IsOn = false;
                }
            }

        }

        /// <summary>
        /// Checks if awizo permit to use selected services
        /// </summary>
        public void Validation(IPhoneStateChange phoneStateChange)
        {
            DoOnValidation(phoneStateChange);
        }

        protected virtual void DoOnValidation(IPhoneStateChange phoneStateChange)
        {
            // By default nothing restricts the services, so the controller is told with a null
            // type.
            RiseServiceCanBeDone(phoneStateChange, null);
        }        

        #region ViewProperties                
        /// <summary>
        /// Static like the other view properties, so the last busy number is shared by every state
        /// object.
        /// </summary>
        private static string latestBusyDial = null;
        protected string LatestBusyDial
        {
            get { return latestBusyDial; }
            set { latestBusyDial = value; }
        }         

        protected IRouteState RouteState
        {
            get { return ownRouteState; }
            set 
            {
                // Every assignment, including null, shifts the current own route into the previous
                // slot before replacing it.
                prevOwnRouteState = ownRouteState;
                ownRouteState = value; 
            }
        }
        /// <summary>
        /// Static: all state objects share one own route, so it survives transitions between
        /// states.
        /// </summary>
        private static IRouteState ownRouteState = null;

        /// <summary>
        ///  This route state is waiting for routestate change - used while ex lock
        /// </summary>
        public bool ExLock
        {
            get
            {
                // False whenever nothing is held; otherwise it reflects the held route's own
                // ExLock flag.
                return (HoldedRouteState != null && HoldedRouteState.ExLock);
            }
        }

        protected IRouteState PrevOwnRouteState
        {
            get { return prevOwnRouteState; }
            set { prevOwnRouteState = value; }
        }
        private static IRouteState prevOwnRouteState = null;

        protected Contact SelectedContactPhone
        {
            get { return selectedContactPhone; }
            set { selectedContactPhone = value; }
        }
        private static Contact selectedContactPhone = null;

        protected IRouteState SelectedRoutState
        {
            get { return selectedRoutState; }
            set { selectedRoutState = value; }
        }
        /// <summary>
        /// Shared by all states, so a route selected in one state is still selected after a
        /// transition.
        /// </summary>
        private static IRouteState selectedRoutState = null;

        protected bool SelectedRouteCleared
        {
            get { return selectedRouteCleared; }
            set { selectedRouteCleared = value; }
        }
        private static bool selectedRouteCleared = false;

        protected ContactService ActiveService
        {
            get
            {
                return activeService;
            }

            set
            {
                // The field is stored first, so OnActiveServiceChange handlers read the new value.
                activeService = value;

                // The timer runs only while the active service is on. Null or a switched-off
                // service stops it.
                if (value != null && value.IsOn)
                {
                    SetServiceTimout();
                }
                else
                {
                    EndServiceTimout();
                }

                if (OnActiveServiceChange != null)
                {
                    OnActiveServiceChange(this, new DataEventArgs<ContactService>(activeService));
                }
            }
        }
        private static ContactService activeService = null;

        protected IRouteState HoldedRouteState
        {
            get { return holdedRouteState; }
            set { holdedRouteState = value; }
        }
        /// <summary>
        /// Non-null means one call is already held, which blocks another hold and allows transfer
        /// on busy.
        /// </summary>
        private static IRouteState holdedRouteState = null;

        protected EAppMode AppMode
        {
            get { return appMode; }
            set { appMode = value; }
        }
        /// <summary>
        /// Shared by all states, and NORMAL until DoOnModeChange sets another mode; MULTI diverts
        /// contact selection to PutInMulti.
        /// </summary>
        private static EAppMode appMode = EAppMode.NORMAL;

        /// <summary>
        /// Need to waiting for finishing of call sequence to desired ownroute state change
        /// </summary>
        protected bool IsTermResetRequired
        {
            // Cleared by ResetActionParams, and so also by a negative command result.
            get { return isTermResetRequired; }
            set { isTermResetRequired = value; }
        }
        private static bool isTermResetRequired = false;

        /// <summary>
        /// More data are needed before choosing ctip command for phone can be done. these data are unavailable yet and will arrive in resetterm and after him. We return to waiting 
        /// for events. during resetterm handset should remain on hook (put down).
        /// </summary>
        protected bool PutHandsetDown
        {
            // Set by a PARKON route update and by selecting a park service; cleared only by
            // ResetActionParams.
            get { return isPutHandsetDown; }
            set { isPutHandsetDown = value; }
        }
        private static bool isPutHandsetDown = false;

        protected bool IsFinalizeTermReset
        {
            get
            {
                return isFinalizeTermReset;
            }

            set
            {
                isFinalizeTermReset = value;
            }
        }
        static bool isFinalizeTermReset = false;

        protected bool IsMakeNewDial
        {
            get
            {
                // While set, a disconnect keeps the selected contact. ResetActualContact clears it
                // along with the contact.
                return isMakeNewDial;
            }

            set
            {
                isMakeNewDial = value;
            }
        }
        static bool isMakeNewDial = false;

        protected bool IsPickHolded
        {
            get
            {
                return isPickHolded;
            }

            set
            {
                isPickHolded = value;
            }
        }
        static bool isPickHolded = false;

        protected bool IsParkHolded
        {
            get
            {
                return isParkHolded;
            }

            set
            {
                isParkHolded = value;
            }
        }
        private static bool isParkHolded = false;

        protected bool AlertingProceedingTransfer
        {
            get
            {
                // Not cleared by ResetActionParams, so it keeps its value until a state assigns it
                // again.
                return isAlertingProceedingTransfer;
            }

            set
            {
                isAlertingProceedingTransfer = value;
            }
        }
        static bool isAlertingProceedingTransfer = false;        
        #endregion
    }
}
