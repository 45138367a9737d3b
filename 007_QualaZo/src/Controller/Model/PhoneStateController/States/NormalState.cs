/*
 * Holds the single state object that waits for a call to be started. GetInstance creates it on
 * first use, restarts a cleaning TimeoutTimer, clears the high and very-low display layers, and
 * then runs TryDoBackgroundAction. That action turns a selected service, contact or route into a
 * RingFWD, Transfer or Dial request, a prompt on the display, or a switch to WaitHandsetUp. If the
 * timer fires while no route is selected, it drops the selected contact and service. Leaving the
 * state stops the timer, and MakeCleanUp disposes of it. The busy-transfer branches read
 * LatestBusyDial, PrevOwnRouteState and HoldedRouteState, which are shared through BaseState.
 */
using System;
using System.Collections.Generic;
using Galrolia.Localization;
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.ModelApi.DisplayableData;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using SeldaRix.Data;
using QualaZo.Properties;


namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Stan bazowy aplikacji do poszczególnych funkcji, stan oczekujący na inicjację.
    /// </summary>
    class NormalState : BaseState
    {
        /// <summary>
        /// The same object is returned on every entry, so the timer and the selections read through
        /// it persist between entries.
        /// </summary>
        private static NormalState instance = null;
        /// <summary>
        /// Created in the constructor, restarted on each entry, stopped on leave, and disposed of
        /// and set to null by MakeCleanUp.
        /// </summary>
        private TimeoutTimer cleaningTimer;

        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = new NormalState();
            }
        }
        /// <summary>
        /// Standar components getter for achieving single object idea
        /// </summary>
        /// <returns></returns>
        public static NormalState GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();

            // Order matters: the display is cleared before the background action runs, so a prompt
            // the action puts on screen is not wiped afterwards.
            instance.ResetOptions(phoneStateChange);

            instance.RestoreDisplay(phoneStateChange);

            instance.TryDoBackgroundAction(phoneStateChange);

            return instance;
        }

        protected void ResetOptions(IPhoneStateChange phoneStateChange)
        {
            cleaningTimer.Restart();
        }

        protected override void DoOnConfirm(IPhoneStateChange phoneStateChange)
        {
            // Confirm leads to WaitHandsetUp only in NORMAL mode; in other modes it is ignored.
            if (AppMode == EAppMode.NORMAL)
            {
                ChangeState(phoneStateChange, WaitHandsetUp.GetInstance(phoneStateChange));           
            }
        }

        protected override void DoOnCancel(IPhoneStateChange phoneStateChange)
        {
            DoOnNoServiceManyArgument();
            RestoreDisplay(phoneStateChange);
        }

        /// <summary>
        /// Outside NORMAL mode nothing is done and false is returned; if base handled the action,
        /// true is returned.
        /// </summary>
        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {

            bool wasDoneAction = false;

#region Working in Galrolia computer telephony application NORMAL state

            if (AppMode == EAppMode.NORMAL)
            {
                if (!base.TryDoBackgroundAction(phoneStateChange))
                {
                    if (ActiveService is ContactCallOrder)
                    {
                        ContactCallOrder selectedService = ActiveService as ContactCallOrder;

                        // Tested first: a transfer with a selected route that has a call
                        // reference, is not NEW_CALL, and has a contact phone chosen forwards the
                        // ringing to the contact's number.
                        if (CanRingFwd(phoneStateChange, selectedService))
                        {
                            phoneStateChange.RingFWD(SelectedRoutState.CallRef.Value.ToString(), SelectedContactPhone.Number,
                                                     DoOnCallOrderResult);

                            wasDoneAction = true;

                            ResetActualService();
                            ResetActualContact();
                            ResetActualRoute();
                        }
                        else if (CanTransferParked(phoneStateChange, selectedService) && SelectedContactPhone != null)
                        {
                            // Forwards to LatestBusyDial rather than the selected contact's
                            // number, then clears the service, contact and route.
                            phoneStateChange.RingFWD(SelectedRoutState.CallRef.Value.ToString(), LatestBusyDial, DoOnCallOrderResult);

                            ResetActualService();
                            ResetActualContact();
                            ResetActualRoute();

                            wasDoneAction = true;
                        }
                        else if (CanTransferOnBusy(phoneStateChange, selectedService))
                        {
                            if ((SelectedRoutState.State != null) && (SelectedRoutState.State != ECallState.END_CALL))
                            {
                                // Transfers the previous own call to the held call only when that
                                // earlier call still exists and is not ended; otherwise nothing is
                                // sent and false is returned.
                                if (CanTransferOnDisconnect(phoneStateChange, selectedService))
                                {
                                    phoneStateChange.Transfer(PrevOwnRouteState.CallRef.Value.ToString(), HoldedRouteState.CallRef.Value.ToString(), null, DoOnCallOrderResult);

                                    // Cleared after the transfer so a later transfer cannot reuse
                                    // the previous route or the busy number.
                                    PrevOwnRouteState = null;
                                    LatestBusyDial = null;

                                    ResetActualService();
                                    ResetActualContact();
                                    ResetActualRoute();

                                    wasDoneAction = true;
                                }
                            }
                            else
                            {
                                phoneStateChange.RingFWD(SelectedRoutState.CallRef.Value.ToString(), LatestBusyDial, DoOnCallOrderResult);
                                LatestBusyDial = null;

                                ResetActualService();
                                ResetActualContact();
                                ResetActualRoute();

                                wasDoneAction = true;
                            }
                        }
                    }
                    else if (SelectedContactPhone != null)
                    {
                        // Without AutoDial the contact is shown with a prompt and stays selected,
                        // until the cleaning timer drops it (when no route is selected) or a
                        // confirm moves on.
                        if (!GalroliaSettings.Default.AutoDial)
                        {
                            DisplayData displayData = null;
                            displayData = new DisplayData();
                            displayData.BaseInfo = SelectedContactPhone.Comment;
                            displayData.SupportInfo = SelectedContactPhone.Number;
                            displayData.MinorInfo = I18N._("Press a green handset to make a call");
                            phoneStateChange.PutOnDisplay(displayData);
                        }
                        else
                        {
                            // Dials when there is no current call, or when its state is known and
                            // is not RELEASE; the current call's reference is passed only when a
                            // route exists. In the remaining cases the contact stays selected and
                            // true is still returned.
                            if (RouteState == null || (RouteState.State != null && RouteState.State != ECallState.RELEASE))
                            {
                                phoneStateChange.Dial(SelectedContactPhone.Number, RouteState == null?null:RouteState.CallRef.Value.ToString(),
                                                      DoOnCallOrderResult, SelectedContactPhone.AppUser);

                                ResetActualContact();
                            }
                        }
                        wasDoneAction = true;
                    }
                    else if (SelectedRoutState != null)
                    {
                        // Selecting a route other than the held one sets IsPickHolded and
                        // IsParkHolded, which ConnectState acts on when entered. A live selected
                        // route (known state, not END_CALL, DISCONNECT or HOLD_ON) moves to
                        // WaitHandsetUp instead.
                        if (HoldedRouteState != null && SelectedRoutState != HoldedRouteState)
                        {
                            IsPickHolded = true;
                            IsParkHolded = true;
                        }
                        else if (SelectedRoutState.State != null && SelectedRoutState.State != ECallState.END_CALL
                            && SelectedRoutState.State != ECallState.DISCONNECT && SelectedRoutState.State != ECallState.HOLD_ON)
                        {
                            ChangeState(phoneStateChange, WaitHandsetUp.GetInstance(phoneStateChange));
                        }

                        wasDoneAction = true;
                    }
                    else if (IsMakeNewDial)
                    {
                        // The new-dial flag is only consumed here; no request is sent and false is
                        // returned.
                        IsMakeNewDial = false;
                    }
                }
                else
                {
                    wasDoneAction = true;
                }
            }

#endregion

            return wasDoneAction;
        }

        /// <summary>
        /// Requires a transfer order, a selected route that is the held route in HOLD_ON, a
        /// previous own route not in END_CALL, and a non-empty LatestBusyDial.
        /// </summary>
        private bool CanTransferOnDisconnect(IPhoneStateChange phoneStateChange, ContactCallOrder order)
        {
            bool res = false;
            {
                if (order != null)
                {
                    if (
                        (order is ContactTransfer) && (SelectedRoutState != null) 
                        &&
                        (
                          (
                             ((SelectedRoutState.State != null) && (SelectedRoutState.State == ECallState.HOLD_ON)
                              && (PrevOwnRouteState != null) &&
                              (PrevOwnRouteState.State != ECallState.END_CALL))
                             && (SelectedRoutState == HoldedRouteState)
                          )
                          &&
                          (!String.IsNullOrEmpty(LatestBusyDial))
                        )
                    )
                    {
                        res = true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Same as CanTransferOnDisconnect but without the previous-route condition, so it can hold
        /// while that one is false.
        /// </summary>
        private bool CanTransferOnBusy(IPhoneStateChange phoneStateChange, ContactCallOrder order)
        {
            bool res = false;
            {
                if (order != null)
                {
                    if (
                        (order is ContactTransfer) && (SelectedRoutState != null) && 
                        (SelectedRoutState.State != null) && (SelectedRoutState.State == ECallState.HOLD_ON)
                        && (SelectedRoutState == HoldedRouteState)
                        && (!String.IsNullOrEmpty(LatestBusyDial))
                        
                    )
                    {
                        res = true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Idle notifications cause no action in this state.
        /// </summary>
        protected override void DoOnIdle(IPhoneStateChange phoneStateController)
        {

        }

        protected override void DoOnLeaveState(IPhoneStateChange phoneStateChange)
        {
            // Stopping the timer keeps it from clearing selections after another state has taken
            // over.
            cleaningTimer.Off();
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        protected NormalState()
        {
            // The timer is only created and subscribed here; it first runs when GetInstance calls
            // ResetOptions.
            cleaningTimer = new TimeoutTimer(2000);
            cleaningTimer.OnTimeoutElapsed += new TimeoutElapsed(cleaningTimer_OnTimeoutElapsed);
        }

        protected override void MakeCleanUp()
        {
            // The null check lets MakeCleanUp run more than once without failing.
            if ( cleaningTimer != null) 
            {
                cleaningTimer.Off();
                cleaningTimer.Dispose();
                cleaningTimer = null;
            }
        }

        private void cleaningTimer_OnTimeoutElapsed()
        {
            // The handler stops the timer itself, so each restart gives one cleanup at most; a
            // selected route keeps the contact and service in place.
            cleaningTimer.Off();
            if (SelectedRoutState == null)
            {
                ResetActualContact();
                ResetActualService();
            }
        }

        /// <summary>
        /// Only ContactTransfer qualifies; the remaining conditions match those described at the
        /// first branch of TryDoBackgroundAction.
        /// </summary>
        private bool CanRingFwd(IPhoneStateChange phoneStateChange, ContactCallOrder srv)
        {
            bool res = false;
            {
                if (srv is ContactTransfer)
                {
                    if (
                        (SelectedRoutState != null)
                        &&
                        (SelectedRoutState.CallRef != null) && (SelectedContactPhone != null)
                        && (SelectedRoutState.State != ECallState.NEW_CALL)
                    )
                    {
                        res = true;
                    }
                }
            }
            return res;
        }

        public override void RestoreDisplay(IPhoneStateChange phoneStateChange)
        {
            // Clears the HIGH and VERYLOW display layers; a null phoneStateChange makes this a
            // no-op.
            if (phoneStateChange != null)
            {
                phoneStateChange.CleanDisplay(EPriorityLevel.HIGH);
                phoneStateChange.CleanDisplay(EPriorityLevel.VERYLOW);
            }
        }

        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {
            // Returns a new list on each call, holding the nine service types offered by the phone
            // CTI in this state.
            List<Type> res = new List<Type>
                                 {
                                     typeof (ContactRetrieve), typeof (ContactTransfer), typeof (ContactReject),
                                     typeof (ContactAcc), typeof (ContactDnd), typeof (ContactFwd), typeof (ContactLock),
                                     typeof (ContactMCID), typeof (ContactStopRinging)
                                 };

            return res;
        }
    }
}
