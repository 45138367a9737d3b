/*
 * Handles the phone after a call has ended, through one shared instance whose handling runs each
 * time GetInstance is called. In normal application mode, and only when the base class has not
 * taken the change, it picks one action from the active service and the release cause. A reject
 * clears everything, and a busy call order or a busy user selection may be transferred to the held
 * call or redialled. Otherwise it shows the release cause. Most branches finish by calling
 * HandsetUp(false). Cancelling clears the service, route and contact, and leaving the state cleans
 * low-priority display content.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Galrolia.Localization;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.DisplayableData;
using SeldaRix.Data;
using System.Collections;
using QualaZo.Controller.Model.PhoneStateController.Extension;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Stan zrealizowania połączenia - tylko rozłączenie i powrót do trybu normalnego
    /// </summary>
    internal class DisconnectState : BaseState
    {
        private static DisconnectState instance = null;

        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = new DisconnectState();
            }
        }

        /// <summary>
        /// Creates the singleton if it is missing, then runs the disconnect handling on every call.
        /// Getting the instance is therefore also what triggers the action.
        /// </summary>
        public static DisconnectState GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();
            instance.TryDoBackgroundAction(phoneStateChange);
            return instance;
        }

        #region Helper Methods
        /// <summary>
        /// Returns false when not in NORMAL mode or when the base class handled the change. In
        /// every other case it returns true, because of the assignment after the inner block.
        /// </summary>
        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            bool result = false;
            if (AppMode == EAppMode.NORMAL)
            {
                if (!base.TryDoBackgroundAction(phoneStateChange)) //Tu obsłużono by tryby pracy powodujące przepchanie danych przez sam kontroler FSM
                {
                    // IsFinalizeTermReset is set by MakeCallState while it resets the terminal.
                    // When it is set, all disconnect handling is skipped.
                    if (!IsFinalizeTermReset)
                    {
                        if (AppMode == EAppMode.NORMAL)
                        {
                            // Cleared first so that it holds a number only when a busy or failed
                            // call below records one.
                            LatestBusyDial = null;
                            if (ActiveService is ContactReject)
                            {
                                ResetActualService();
                                ResetActualRoute();
                                ResetActualContact();
                                phoneStateChange.HandsetUp(false);
                                result = true;
                            }
                            else if (ActiveService is ContactCallOrder)
                            {
                                // A call order only acts on a release caused by a busy called
                                // party. Any other cause falls through to displaying the release
                                // cause.
                                if (RouteState.ReleaseCause.HasValue && RouteState.ReleaseCause.Value == ERelCause.busy_called)
                                {
                                    ContactCallOrder order = ActiveService as ContactCallOrder;
                                    if (CanTransfer(phoneStateChange, order))
                                    {
                                        LatestBusyDial = null;
                                        // Joins the current call with the held call, using both
                                        // call references. The result arrives later through
                                        // DoOnCallOrderResult.
                                        phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), HoldedRouteState.CallRef.Value.ToString(), null, new EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ICmdResult>>(DoOnCallOrderResult));
                                        ResetActualService();
                                        phoneStateChange.HandsetUp(false);
                                        result = true;
                                    }
                                    else
                                    {
                                        // Transfer is not possible, so the busy destination number
                                        // is kept in LatestBusyDial. If there is no destination,
                                        // the value stays null.
                                        if (RouteState.Destination != null)
                                        { LatestBusyDial = RouteState.Destination.Number; }
                                        else
                                        { LatestBusyDial = null; }
                                    }
                                }

                            }
                            else
                            {
                                if (RouteState.ReleaseCause.HasValue && RouteState.ReleaseCause.Value == ERelCause.busy_called)
                                {
                                    ContactCallOrder order = ActiveService as ContactCallOrder;
                                    // Transfers only when the busy destination is the contact the
                                    // user selected. For example, selected 123 and busy
                                    // destination 123 leads to a transfer. Selected 123 and
                                    // destination 456 goes to the next branch and sets
                                    // IsMakeNewDial.
                                    if (CanTransferByUser(phoneStateChange, order) && SelectedContactPhone != null && RouteState.Destination != null && RouteState.Destination.Number == SelectedContactPhone.Number)
                                    {
                                        LatestBusyDial = null;
                                        phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), HoldedRouteState.CallRef.Value.ToString(), null, new EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ICmdResult>>(DoOnCallOrderResult));
                                        ResetActualService();
                                        ResetActualContact();
                                        ResetActualService();
                                        phoneStateChange.HandsetUp(false);
                                        result = true;
                                    }
                                    else if (SelectedContactPhone != null)
                                    {
                                        // Marks that a new dial to the selected contact is wanted,
                                        // then goes on with the handset command.
                                        IsMakeNewDial = true;
                                        phoneStateChange.HandsetUp(false);
                                        result = true;
                                    }
                                    else if (SelectedRoutState != null && RouteState != SelectedRoutState)
                                    {
                                        phoneStateChange.HandsetUp(false);
                                        result = true;
                                    }
                                }

                            }
                            if (!result)
                            {

                                #region Wyświetlenie kauzy rozłączenia
                                // Runs only when no branch above acted. Normal clearing and
                                // rejected calls produce no message.
                                if (RouteState != null && RouteState.ReleaseCause.HasValue)
                                {
                                    //Do wyświetlenia main i support info dla logów
                                    if (RouteState.ReleaseCause.Value != ERelCause.normal && RouteState.ReleaseCause.Value != ERelCause.reject_call)
                                    {
                                        // The message is suppressed while
                                        // AlertingProceedingTransfer is set, but the last dialled
                                        // number is still stored below.
                                        if (!AlertingProceedingTransfer)
                                        {
                                            // The main text goes to BaseInfo and the supporting
                                            // text to SupportInfo. The data is shown as blinking.
                                            string mainCause = HumanERelCause.GetMain(RouteState.ReleaseCause.Value);
                                            string supportCause = HumanERelCause.Get(RouteState.ReleaseCause.Value);
                                            DisplayData displayData = new DisplayData();
                                            displayData.BaseInfo = mainCause;
                                            //Wyświetlanie support info w oddzielnym oknie
                                            displayData.SupportInfo = supportCause;
                                            displayData.EDataType = EDisplayDataType.BLINK;
                                            phoneStateChange.PutOnDisplay(displayData);
                                        }
                                        LatestBusyDial = phoneStateChange.GetLatestDialNumber();
                                    }
                                }

                                result = true;
                                #endregion
                            }
                        }
                    }
                    result = true;
                }
            }

            return result;
        }
        #endregion Helper Methods

        /// <summary>
        /// True only when a current route, a held route and a selected contact phone all exist.
        /// </summary>
        private bool CanTransferByUser(IPhoneStateChange phoneStateChange, ContactCallOrder srv)
        {
            bool result = false;
            if (RouteState != null && HoldedRouteState != null && SelectedContactPhone != null)
            {
                result = true;
            }
            return result;
        }

        protected DisconnectState() { }

        protected override void MakeCleanUp()
        {
        }

        /// <summary>
        /// Cancelling drops the service, route and contact selection before sending the handset
        /// command, the same as the reject branch.
        /// </summary>
        protected override void DoOnCancel(IPhoneStateChange phoneStateChange)
        {
            ResetActualService();
            ResetActualRoute();
            ResetActualContact();
            phoneStateChange.HandsetUp(false);
        }

        /// <summary>
        /// Wykonuje czyszczenie ekranu przy opuszczeniu tego trybu.
        /// </summary>
        protected override void DoOnLeaveState(IPhoneStateChange phoneStateChange)
        {
            // The display is cleaned before the base leave logic runs.
            phoneStateChange.CleanDisplay(EPriorityLevel.LOW);
            base.DoOnLeaveState(phoneStateChange);
        }

        /// <summary>
        /// Only reject and transfer services are offered while the call is in the disconnect state.
        /// </summary>
        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {
            List<Type> result = new List<Type>() { typeof(ContactReject), typeof(ContactTransfer) };
            return result;
        }
    }
}
