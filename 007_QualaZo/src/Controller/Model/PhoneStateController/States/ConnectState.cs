/*
 * Holds the single state object used while a call is connected. GetInstance creates it on first
 * use and fills a DisplayData from the route's initiator (incoming calls) or destination (any
 * other direction). It shows that data, reports the far number through ConnectedTo, and then
 * replays a pending background action if a park-of-held was requested. TryDoBackgroundAction turns
 * the active service, or else the selected contact or route, into one CTI request on
 * phoneStateChange, such as Pick, Record, Transfer, Hold, Park, Dial or EndCall, each with
 * DoOnCallOrderResult as its callback. It then clears the selections that request used up. The
 * Can* predicates guard those branches and are tested in a fixed order, so the first match wins
 * and the order cannot be changed freely.
 */
using System;
using System.Collections.Generic;
using Galrolia.Localization;
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.ModelApi.DisplayableData;
using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Properties;


namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Handles telephone server connection state!
    /// </summary>
    class ConnectState : BaseState
    {
       /// <summary>
       /// The same object is returned on every entry into this state, so RouteState, the selections
       /// and the flags read through it persist between entries.
       /// </summary>
       private static ConnectState instance = null;

        /// <summary>
        /// Creates the object only when none exists yet; later calls keep the existing instance and
        /// its state.
        /// </summary>
        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = new ConnectState();
            }
        }
        /// <summary>
        /// Standar components getter for achieving single object idea
        /// </summary>
        /// <returns></returns>
        public static ConnectState GetInstance(IPhoneStateChange phoneStateChange)
        {
            // Guarantees the instance exists before its RouteState is read below.
            CreateInstance();

            DisplayData dispData = new DisplayData();
            // Starts as the localized unknown-number text and is replaced only when the far party
            // is known, so ConnectedTo always receives a non-null string from this method.
            string				toLog = I18N._("Unknown number");
            try
            {
                // For incoming calls the far party is the initiator; for every other predicted
                // direction it is the destination.
                if (instance.RouteState.PredictedDirection == ECallDirection.INCOMING)
                {
                    if (instance.RouteState.Initiator != null)
                    {
                        // Uses the initiator's comment as the headline and falls back to its area
                        // code when the comment is null; only this branch copies the VIP flag.
                        dispData.BaseInfo = (instance.RouteState.Initiator.Comment != null ? instance.RouteState.Initiator.Comment : instance.RouteState.Initiator.AreaCode);
                        dispData.SupportInfo = instance.RouteState.Initiator.Number;
                        dispData.IsVip = instance.RouteState.Initiator.VIP;
                        toLog = instance.RouteState.Initiator.Number;
                    }
                    else
                    {
                        dispData.BaseInfo = I18N._("Unknown number");
                    }
                }
                else
                {
                    if (instance.RouteState.Destination != null)
                    {
                        // Unlike the incoming branch there is no fallback here, so a null Comment
                        // is passed on as the headline as it is.
                        dispData.BaseInfo = instance.RouteState.Destination.Comment;
                        dispData.SupportInfo = instance.RouteState.Destination.Number;
                        toLog = instance.RouteState.Destination.Number;
                    }
                    else
                    {
                        dispData.BaseInfo = I18N._("Unknown number");
                    }
                }

                // Set only when nothing above threw; otherwise the display shows no status line.
                dispData.MinorInfo = I18N._("Connected");

            }
            finally
            {
                // Because this runs in finally, the display and ConnectedTo are updated even if
                // reading RouteState throws. In that case the partly filled data and the default
                // text are used, the exception then propagates, and the park check below is
                // skipped.
                phoneStateChange.PutOnDisplay(dispData);
                phoneStateChange.ConnectedTo(toLog);
            }


            // IsParkHolded is set, for example, by NormalState when a route other than the held
            // one is selected. Entering this state with it set immediately runs the background
            // action, whose selected-route branch then parks the current call.
            if (instance.IsParkHolded)
            {
                //Try and trigger action in case we made PARK to HOLD earlier
                instance.TryDoBackgroundAction(phoneStateChange);
            }
            return instance;
        }

        /// <summary>
        /// While a route exists, ContactTransfer is announced as a service that can be done;
        /// without a route, base validation applies.
        /// </summary>
        protected override void DoOnValidation(IPhoneStateChange phoneStateChange)
        {
            if (RouteState != null)
            {
                RiseServiceCanBeDone(phoneStateChange, typeof (ContactTransfer));
            }
            else
            {
                base.DoOnValidation(phoneStateChange);
            }
        }

        /// <summary>
        /// Clears the connected-party report with null before the base class handles the new route
        /// state.
        /// </summary>
        protected override void DoOnOwnRouteState(IPhoneStateChange phoneStateChange, IRouteState data)
        {
            phoneStateChange.ConnectedTo(null);
            base.DoOnOwnRouteState(phoneStateChange, data);
        }

        protected override void DoOnContactSelected(IPhoneStateChange phoneStateChange, Contact phone)
        {
            if (AppMode == EAppMode.NORMAL)
            {
                base.DoOnContactSelected(phoneStateChange, phone);
            }
            else
            {
                base.DoOnContactSelected(phoneStateChange, phone);
            }
        }

        protected override void DoOnRoutStateSelected(IPhoneStateChange phoneStateChange, IRouteState selected)
        {
            base.DoOnRoutStateSelected(phoneStateChange, selected);
        }

        /// <summary>
        /// Only one held call is allowed: a Hold request while HoldedRouteState exists shows a
        /// flash message and is dropped. Any other service, and Hold with nothing held, goes to
        /// base handling.
        /// </summary>
        protected override void DoOnServiceSelected(IPhoneStateChange phoneStateChange, ContactService service, bool force, bool tryBackground)
        {
            if ((HoldedRouteState != null) && (service is ContactHold)) //Cannot do HOLD while another one does exists
            {
                ShowFlashMessage(phoneStateChange, I18N._("There already is holded connection"));
            }
            else
            {
                base.DoOnServiceSelected(phoneStateChange, service, force, tryBackground);
            }
        }

        protected override void DoOnLeaveState(IPhoneStateChange phoneStateChange)
        {
            // On leaving, the chosen service is cleared unless a contact phone is still selected
            // or a transfer is under way, so an in-progress transfer survives into the next state.
            if ((SelectedContactPhone == null) && (!(ActiveService is ContactTransfer)))
            {
                ResetActualService();
            }
        }

        /// <summary>
        /// True only for a Park or Retrieve order when a held route exists and its state is
        /// HOLD_ON; the phoneStateChange argument is not consulted.
        /// </summary>
        protected bool CanRetrieve(IPhoneStateChange phoneStateChange, ContactCallOrder order)
        {
            bool res = false;
            {
                if (
                    ((order is ContactPark) || (order is ContactRetrieve)) && HoldedRouteState != null
                    &&
                    (HoldedRouteState.State == ECallState.HOLD_ON)
                   )
                {
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Returns true when a request was issued or a selection was used up, and also when base
        /// already handled the action. Outside NORMAL mode it does nothing and returns false.
        /// </summary>
        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            bool wasDoneAction = false;

#region Working in Galrolia computer telephony application NORMAL state

            if (AppMode == EAppMode.NORMAL)
            {
                // Base gets the first chance; if it handled the action, the else branch below
                // reports success without doing anything here.
                if (!base.TryDoBackgroundAction(phoneStateChange))
                {
                    // If the active service is a non-null type that is not a ContactCallOrder, no
                    // branch runs and false is returned.
                    if (ActiveService is ContactCallOrder)
                    {
                        ContactCallOrder selectedService = ActiveService as ContactCallOrder;

                        // Order matters. For example, a ContactPark chosen while a HOLD_ON held
                        // call exists is handled here as a pick-up of the held call and never
                        // reaches CanPark below.
                        if (CanRetrieve(phoneStateChange, selectedService))
                        {
                            string callRef = HoldedRouteState.CallRef.Value.ToString();
                            // Picks up with the current call's reference, the IS_OFFHOOOK pick
                            // type, and the held call's reference passed as the extra argument.
                            phoneStateChange.Pick(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult, EPickType.IS_OFFHOOOK, callRef);
                            wasDoneAction = true;

                            ResetActualService();
                        }
                        else if (CanRecord(phoneStateChange, selectedService))
                        {
                            // The record order's RecordingState string is parsed by name into
                            // ERecordingState; Enum.Parse throws on a name that is not an enum
                            // member.
                            ERecordingState? recordingState = (ERecordingState?)Enum.Parse(typeof(ERecordingState), (selectedService as ContactRecord).RecordingState);
                            if (recordingState.HasValue)
                            {
                                phoneStateChange.Record(recordingState.Value, DoOnCallOrderResult);
                                wasDoneAction = true;
                            }

                            ResetActualService();
                        }
                        else if (CanTransfer(phoneStateChange, selectedService) && HoldedRouteState != null)
                        {
                            // Transfer joins the current call with the held call; afterwards both
                            // the chosen service and the chosen route are cleared.
                            phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), HoldedRouteState.CallRef.Value.ToString(), null, DoOnCallOrderResult);

                            wasDoneAction = true;

                            ResetActualService();
                            ResetActualRoute();
                        }
                        else if (CanTransfertBezAwizo(phoneStateChange, selectedService))
                        {
                            // When the current call has no reference, nothing is sent and false is
                            // returned, but the service stays selected.
                            if (RouteState != null && RouteState.CallRef.HasValue)
                            {
                                phoneStateChange.Hold(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult);
                                wasDoneAction = true;
                            }
                        }
                        else if (CanTransferParked(phoneStateChange, selectedService))
                        {
                            // Transfers the current call to the selected route's call.
                            phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), SelectedRoutState.CallRef.Value.ToString(), null, DoOnCallOrderResult);
                            ResetActualService();
                            ResetActualRoute();
                            wasDoneAction = true;
                        }
                        else if (CanHold(phoneStateChange, selectedService))
                        {
                            // Holds the selected route when one is chosen, otherwise the current
                            // call; the Park branch below picks its target the same way.
                            if (SelectedRoutState != null)
                            {
                                phoneStateChange.Hold(SelectedRoutState.CallRef.Value.ToString(), DoOnCallOrderResult);
                            }
                            else phoneStateChange.Hold(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult);

                            wasDoneAction = true;
                            ResetActualService();
                            ResetActualRoute();
                        }
                        else if (CanPark(phoneStateChange, selectedService))
                        {
                            if (SelectedRoutState != null)
                            {
                                phoneStateChange.Park(SelectedRoutState.CallRef.Value.ToString(), DoOnCallOrderResult);
                            }
                            else phoneStateChange.Park(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult);

                            wasDoneAction = true;
                            ResetActualService();
                            ResetActualRoute();
                        }
                    }
                    else if (ActiveService == null)
                    {
                        if (SelectedContactPhone != null)
                        {
                            string initPhone = null;
                            string destPhone = null;

                            if (RouteState != null && RouteState.Initiator != null)
                            {
                                initPhone = RouteState.Initiator.Number;
                            }

                            if (RouteState != null && RouteState.Destination != null)
                            {
                                destPhone = RouteState.Destination.Number;
                            }

                            bool haveToTransfer = false;

                            if (SelectedContactPhone != null)
                            {
                                // A match means the selected contact is already a party of this
                                // call. For example, with initiator "100", destination "200" and
                                // selected "200", haveToTransfer is true. Two nulls also compare
                                // equal, so a contact with a null number matches a party with an
                                // unknown number.
                                if (SelectedContactPhone.Number == initPhone || SelectedContactPhone.Number == destPhone)
                                {
                                    haveToTransfer = true;
                                }
                            }

                            // CallRef is a nullable value, so this comparison tests whether the
                            // current call has a reference.
                            if ((RouteState != null) && (RouteState.CallRef != null))
                            {
                                if (haveToTransfer)
                                {
                                    // With a held call, choosing a party of the current call
                                    // transfers the current call to the held one. Without a held
                                    // call, the current call is ended instead.
                                    if (HoldedRouteState != null)
                                    {
                                        phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(),
                                                                  HoldedRouteState.CallRef.Value.ToString(), null,
                                                                  DoOnCallOrderResult);
                                        ResetActualRoute();
                                        ResetActualContact();
                                    }
                                    else
                                    {
                                        phoneStateChange.EndCall(RouteState.CallRef.Value.ToString(),
                                                                 ERelCause.normal, null, DoOnCallOrderResult);
                                        //scenario 4
                                        ResetActualContact();
                                    }
                                }
                                else
                                {
                                    // When the current call is parked, the contact is dialled
                                    // directly with the parked call's reference. Otherwise the
                                    // current call is held first, and it is dialled at once only
                                    // when the VOIP setting is on.
                                    if (RouteState.State != null && RouteState.State == ECallState.PARK_ST)
                                    {
                                        phoneStateChange.Dial(SelectedContactPhone.Number,
                                                              RouteState.CallRef.Value.ToString(), DoOnCallOrderResult,
                                                              SelectedContactPhone.AppUser);
                                        ResetActualContact();
                                        wasDoneAction = true;

                                    }
                                    else
                                    {
                                        phoneStateChange.Hold(RouteState.CallRef.Value.ToString(), SelectedContactPhone.AppUser,
                                                              DoOnCallOrderResult);
                                        if (GalroliaSettings.Default.IsUsingVOIP)
                                        {
                                            phoneStateChange.Dial(SelectedContactPhone.Number,
                                                                  RouteState.CallRef.Value.ToString(), DoOnCallOrderResult,
                                                                  SelectedContactPhone.AppUser);
                                        }
                                        //scenario 5
                                        //scenario 6 (hold on phone CTI)
                                    }
                                }
                                // Success is reported for every branch under a valid call
                                // reference, including the hold-only case where the contact stays
                                // selected.
                                wasDoneAction = true;
                            }
                            else
                            {
                                // With no usable current call, the selected contact is dropped and
                                // the action still counts as done.
                                ResetActualContact();
                                wasDoneAction = true;
                            }
                        }
                        else if(SelectedRoutState != null)
                        {
                            // A selected route with Holded set acts only when it is the current
                            // call. It ends that call and sets IsMakeNewDial and IsPickHolded for
                            // later states; in any other case false is returned.
                            if (SelectedRoutState.Holded != null)
                            {
                                //scenario 5.1 CALL 1 the connected one as holded
                                if (RouteState == SelectedRoutState)
                                {
                                    if ((RouteState != null) && (RouteState.CallRef != null))
                                    {
                                        phoneStateChange.EndCall(RouteState.CallRef.Value.ToString(), ERelCause.normal,
                                                                 null, DoOnCallOrderResult);
                                        IsMakeNewDial = true;
                                        IsPickHolded = true;

                                        wasDoneAction = true;
                                    }
                                }
                            }
                            else
                            {
                                // A pending park-of-held parks the current call and clears its own
                                // flag, leaving the selected route in place. Without that flag,
                                // the current call is held and the selected route is cleared.
                                if(IsParkHolded)
                                {
                                    //scenario 9
                                    IsMakeNewDial = true;
                                    IsParkHolded = false;

                                    phoneStateChange.Park(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult);   
                                }               
                                else
                                {
                                    //scenario 6 Hold on CTI
                                    phoneStateChange.Hold(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult);

                                    ResetActualRoute();
                                }

                                wasDoneAction = true;
                            }
                        }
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
        /// True for a ContactTransfer order while a current route exists and a contact phone is
        /// selected; a null order gives false.
        /// </summary>
        private bool CanTransfertBezAwizo(IPhoneStateChange phoneStateChange, ContactCallOrder order)
        {
            bool res = false;
            {
                if (order != null)
                {
                    //z rozmowy
                    if (
                        (order is ContactTransfer) && (RouteState != null) && (SelectedContactPhone != null)
                    )
                    {
                        res = true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Accepts any ContactService; the as-cast turns non-order services into null, so only a
        /// ContactRecord with a current route passes.
        /// </summary>
        private bool CanRecord(IPhoneStateChange phoneStateChange, ContactService order)
        {
            bool res = false;
            {
                ContactCallOrder callOrder = order as ContactCallOrder;
                if (callOrder != null)
                {
                    if ((callOrder is ContactRecord) && (RouteState != null))
                    {
                        res = true;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Requires a park order and a current route whose call reference has a value, because the
        /// Park branch dereferences CallRef.Value.
        /// </summary>
        private bool CanPark(IPhoneStateChange phoneStateChange, ContactCallOrder srv)
        {
            bool res = false;
            {
                if (
                    (srv is ContactPark) && 
                    (RouteState != null) && (RouteState.CallRef != null) 
                    )
                {
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// True only when the park-of-held flag is set and both a held route and a current route
        /// exist.
        /// </summary>
        private bool CanParkHolded(IPhoneStateChange phoneStateChange)// Scenariusz 9 PARKowanie wstrzymanego połączenia
        {
            bool res = false;
            {
                if (IsParkHolded && HoldedRouteState != null && RouteState != null)
                {
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Same conditions as CanPark, but for a hold order.
        /// </summary>
        private bool CanHold(IPhoneStateChange phoneStateChange, ContactCallOrder srv)
        {
            bool res = false;
            {
                if (
                    (srv is ContactHold) && 
                    (RouteState != null) && (RouteState.CallRef != null) 
                    
                 )
                {
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        protected ConnectState()
        {
        }

        /// <summary>
        /// This state owns no timer or other resource, so there is nothing to release.
        /// </summary>
        protected override void MakeCleanUp()
        {
        }

        /// <summary>
        /// Returns a new list on each call, holding the seven service types offered by the phone
        /// CTI while connected.
        /// </summary>
        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {
            List<Type> res = new List<Type>
                                 {
                                     typeof (ContactMCID), typeof (ContactPark), typeof (ContactHold), typeof (ContactRetrieve),
                                     typeof (ContactTransfer), typeof (ContactReject), typeof (ContactRecord)
                                 };

            return res;
        }
    }
}
