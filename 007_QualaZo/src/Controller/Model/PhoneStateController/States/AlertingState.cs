/*
 * Handles the phone state of a call that is ringing at the far end. GetInstance creates one shared
 * instance on first use and runs its background action each time it is fetched. In NORMAL app
 * mode, that action refreshes the display with the called party and "Calling". If the base class
 * did not handle the change, it issues at most one call order (transfer, hold, pick or end). The
 * choice depends on the active service, the selected contact or route, and any held call.
 * Validation offers only a transfer while both a current and a held route exist.
 */
using Galrolia.Localization;
using Newtonsoft.Json;
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using System;
using System.Collections.Generic;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    internal class AlertingState : BaseState
    {
        #region Singleton

        private static AlertingState instance = null;

        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = new AlertingState();
            }
        }

        /// <summary>
        /// Fetching the state also acts on the given change source; the bool from
        /// TryDoBackgroundAction is discarded.
        /// </summary>
        public static AlertingState GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();
            instance.TryDoBackgroundAction(phoneStateChange);
            return instance;
        }

        protected AlertingState()
        {
        }
        #endregion
        #region Overrides
        protected override void MakeCleanUp()
        {
        }

        /// <summary>
        /// The finally block makes PutOnDisplay run even if reading the route throws, showing
        /// whatever fields were filled by then.
        /// </summary>
        private void SendTodisp(IPhoneStateChange phoneStateChange)
        {
            QualaZo.Model.ModelApi.DisplayableData.DisplayData data = new QualaZo.Model.ModelApi.DisplayableData.DisplayData();

            try
            {
                if (RouteState != null && RouteState.Destination != null && RouteState.Destination.Number != null)
                {
                    // A present Comment becomes the highlighted main line. With Comment
                    // "Reception" and Number "100", BaseInfo is "Reception", SupportInfo is "100"
                    // and BaseInfo is highlighted. With no Comment, BaseInfo is "" and SupportInfo
                    // is highlighted.
                    data.BaseInfo = (RouteState.Destination.Comment != null ? RouteState.Destination.Comment : "");
                    data.SupportInfo = RouteState.Destination.Number;
                    data.HighlightProperty = (RouteState.Destination.Comment == null ? "SupportInfo" : "BaseInfo");
                }
                else
                {
                    data.BaseInfo = I18N._("Unknown number");
                }

                data.MinorInfo = I18N._("Calling");
            }
            finally
            {
                phoneStateChange.PutOnDisplay(data);
            }
        }

        protected override void DoOnValidation(IPhoneStateChange phoneStateChange)
        {
            // Both routes set means the user is in a consultation call, so only ContactTransfer is
            // offered here.
            if (RouteState != null && HoldedRouteState != null)
            {
                RiseServiceCanBeDone(phoneStateChange, typeof(ContactTransfer));
            }
            else
            {
                base.DoOnValidation(phoneStateChange);
            }
        }

        /// <summary>
        /// Returns true when an order was issued or the base class handled the change. Any
        /// exception yields false, possibly after the display was already updated.
        /// </summary>
        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            bool result = false;

            try
            {
                if (AppMode == EAppMode.NORMAL)
                {
                    SendTodisp(phoneStateChange);

                    // The base class gets the first chance; if it handles the change, no local
                    // order is issued.
                    if (!base.TryDoBackgroundAction(phoneStateChange))
                    {
                        if (ActiveService is ContactCallOrder)
                        {
                            // Once a transfer has been started from this state, further
                            // ContactCallOrder services are ignored.
                            if (!AlertingProceedingTransfer)
                            {
                                ContactCallOrder order = ActiveService as ContactCallOrder;

                                // Checks run in order: transfer, then parked transfer, then hold,
                                // then retrieve. Only the first match acts.
                                if (CanTransfer(phoneStateChange, order) == true)
                                {
                                    try
                                    {
                                        // Joins the ringing call with the held call. If this
                                        // throws, for example because HoldedRouteState is null,
                                        // the catch transfers to SelectedRoutState instead.
                                        phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), HoldedRouteState.CallRef.Value.ToString(), null, DoOnCallOrderResult);

                                        result = true;

                                        ResetActualService();
                                        ResetActualRoute();

                                        AlertingProceedingTransfer = true;
                                        result = true;
                                    }
                                    catch
                                    {
                                        phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), SelectedRoutState.CallRef.Value.ToString(), null, DoOnCallOrderResult);

                                        ResetActualService();
                                        ResetActualRoute();

                                        AlertingProceedingTransfer = true;
                                        result = true;
                                    }

                                }
                                else if (CanTransferParked(phoneStateChange, order) == true && SelectedContactPhone != null)
                                {
                                    phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), SelectedRoutState.CallRef.Value.ToString(), null, DoOnCallOrderResult);

                                    ResetActualService();
                                    ResetActualRoute();

                                    AlertingProceedingTransfer = true;
                                    result = true;
                                }
                                else if (CanHold(phoneStateChange, order) == true)
                                {
                                    // Reached only for a ContactHold order on a route with a call
                                    // reference.
                                    phoneStateChange.Hold(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult);

                                    result = true;

                                    ResetActualService();
                                    ResetActualRoute();
                                }
                                else if (CanRetrieve(phoneStateChange, order) == true)
                                {
                                    // Prefers the tracked held route's reference and falls back to
                                    // the reference held by the current route, which CanRetrieve
                                    // requires to exist.
                                    string id = HoldedRouteState != null ? HoldedRouteState.CallRef.Value.ToString() : RouteState.Holded.CallRef.ToString();

                                    phoneStateChange.Pick(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult, EPickType.IS_OFFHOOOK, id);

                                    result = true;

                                    // Only the service is cleared here; the current route stays
                                    // set after the pick.
                                    ResetActualService();
                                }
                            }
                        }
                        else if (ActiveService == null)
                        {
                            // Without an active service, the user has picked a contact or a route
                            // while the call rings.
                            if (SelectedContactPhone != null)
                            {
                                if (RouteState != null && RouteState.CallRef.HasValue)
                                {
                                    // The selected contact is the party already ringing, and
                                    // another call is held, so the two are transferred together.
                                    // This happens only when the VOIP setting is off; otherwise no
                                    // order is sent.
                                    if (HoldedRouteState != null && RouteState.Destination.Number == SelectedContactPhone.Number)
                                    {
                                        if (!Properties.GalroliaSettings.Default.IsUsingVOIP)
                                        {
                                            phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), HoldedRouteState.CallRef.Value.ToString(), null, DoOnCallOrderResult);

                                            ResetActualRoute();
                                            ResetActualContact();
                                            AlertingProceedingTransfer = true;
                                        }
                                    }
                                    else
                                    {
                                        if (HoldedRouteState != null)
                                        {
                                            // para evitar problemas se termina el rel.(NO DEBERIA EXISTIR NINGUN SECOND CALL)
                                            phoneStateChange.EndCall(RouteState.CallRef.Value.ToString(), ERelCause.normal, null, DoOnCallOrderResult);
                                        }
                                        else
                                        {
                                            // With no held call, the ringing call is put on hold
                                            // so the line is free for the selected contact.
                                            phoneStateChange.Hold(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult);
                                        }

                                        if (RouteState.Destination.Number == SelectedContactPhone.Number) // it's holded
                                        {
                                            ResetActualContact();
                                        }
                                        else // other call
                                        {
                                            // Flags that the selected contact must still be dialed
                                            // once this call is out of the way.
                                            IsMakeNewDial = true;
                                        }

                                    }

                                    // Set whenever the route has a call reference, including the
                                    // VOIP case where nothing was sent.
                                    result = true;
                                }
                            }
                            else if (SelectedRoutState != null)
                            {
                                if (RouteState != null && RouteState.CallRef.HasValue)
                                {
                                    // A selected route replaces the ringing call: it is ended and
                                    // flags are set to dial again and pick up the held call.
                                    phoneStateChange.EndCall(RouteState.CallRef.Value.ToString(), ERelCause.normal, null, DoOnCallOrderResult);
                                    IsMakeNewDial = true;
                                    IsPickHolded = true;
                                    result = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Starts true whenever the current route carries a held call, whatever the order type. For
        /// ContactPark or ContactRetrieve it also becomes true when the tracked held route is in
        /// HOLD_ON. RouteState must be non-null.
        /// </summary>
        protected bool CanRetrieve(IPhoneStateChange phoneStateChange, ContactCallOrder order)
        {
            bool result = (RouteState.Holded != null);

            if (order is ContactPark || order is ContactRetrieve)
            {
                ContactRetrieve retrieve = order as ContactRetrieve;

                if (HoldedRouteState != null)
                {
                    if (HoldedRouteState.State == ECallState.HOLD_ON)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True only for a ContactTransfer when the current route has a call reference and a
        /// contact is selected.
        /// </summary>
        private bool CanRingFwd(IPhoneStateChange phoneStateChange, ContactCallOrder srv)
        {
            bool result = false;

            if (srv is ContactTransfer)
            {
                if (RouteState != null && RouteState.CallRef.HasValue && SelectedContactPhone != null)
                {
                    result = true;
                }
            }

            return result;
        }

        private bool CanHold(IPhoneStateChange phoneStateChange, ContactCallOrder srv)
        {
            bool result = false;

            if (srv is ContactHold)
            {
                if (RouteState != null && RouteState.CallRef.HasValue)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Services allowed while alerting: ContactTransfer, then ContactReject, ContactHold and
        /// ContactRetrieve. A new list is built on each call.
        /// </summary>
        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {
            var result = new List<Type>
            {
               #region Ok
                typeof (ContactTransfer),
                #endregion

                #region Pending impl
                typeof (ContactReject),
                typeof (ContactHold),
                typeof (ContactRetrieve)
                #endregion
            };

            return result;
        }
        #endregion
    }
}
