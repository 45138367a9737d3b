/*
 * Defines two phone states, WaitHandsetUp and ProceedingState, each kept as a lazily created
 * singleton derived from BaseState. Calling GetInstance creates the state if needed and then
 * reruns TryDoBackgroundAction against the given IPhoneStateChange, so entering a state applies
 * pending work at once. In normal app mode, ProceedingState turns a pending call order into a
 * transfer between the active route and a held or selected route. If a different contact was
 * selected, it ends the active call instead. Follow-up work is recorded through
 * AlertingProceedingTransfer, IsMakeNewDial and the reset calls. Each state also lists the CTI
 * services it allows.
 */
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.DisplayableData;
using SeldaRix;
using SeldaRix.Data;
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Properties;
using QualaZo.Controller.Model.SfxController;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    #region WaitHandsetUpState

    /// <summary>
    /// State waiting for the handset to be picked up.
    /// </summary>
    internal class WaitHandsetUp : BaseState
    {
        /// <summary>
        /// Created on first need and then reused by every later GetInstance call.
        /// </summary>
        private static WaitHandsetUp instance = null;

        /// <summary>
        /// Hides the BaseState member of the same name, so callers get this state's own instance.
        /// </summary>
        public static new void CreateInstance()
        {
            if (instance == null)
            {
                instance = new WaitHandsetUp();
            }
        }

        /// <summary>
        /// Give access to handset
        /// </summary>
        /// <param name="phoneStateChange"></param>
        /// <returns></returns>
        public static new WaitHandsetUp GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();
            // Cleared on each entry before the background action runs, so a route reset from an
            // earlier visit does not carry over.
            instance.SelectedRouteCleared = false;
            instance.TryDoBackgroundAction(phoneStateChange);

            return instance;
        }

        protected override void MakeCleanUp()
        {
        }

        protected override void DoOnCancel(IPhoneStateChange phoneStateChange)
        {
            // Cancelling while waiting for the handset returns to the previous state.
            phoneStateChange.GoBackState();
        }

        protected override void DoOnConfirm(IPhoneStateChange phoneStateChange)
        {
        }

        /// <summary>
        /// Perform custom actions when base state did not handle them
        /// </summary>
        /// <param name="phoneStateChange"></param>
        /// <returns></returns>
        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            bool result = false;
            // Returns true only when the base state left the action unhandled; when the base
            // handled it, this returns false.
            if (!base.TryDoBackgroundAction(phoneStateChange))
            {
                DisplayData data = new DisplayData();
                if (data != null
                   )
                {
                    if (phoneStateChange.RequireManualHandset())
                    {
                    }
                }
                result = true;
            }
            return result;
        }

        protected override void ResetActualRoute()
        {
            // Records that the route was cleared before the base state clears it.
            SelectedRouteCleared = true;
            base.ResetActualRoute();
        }

        protected override System.Collections.Generic.IList<Type> GeneratePhoneCTIAllowedServices()
        {
            // While waiting for the handset, both rejecting and transferring a contact stay
            // allowed.
            return new List<Type> { typeof(ContactReject), typeof(ContactTransfer) };
        }
    } 
    #endregion

    #region ProceedingState
    /// <summary>
    /// State which proceed making connection with contact.
    /// </summary>
    internal class ProceedingState : BaseState
    {
        static ProceedingState instance = null;

        public static new void CreateInstance()
        {
            if (instance == null)
            {
                instance = new ProceedingState();
            }
        }

        public static new ProceedingState GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();
            // Unlike WaitHandsetUp, this resets no flag before the background action runs.
            instance.TryDoBackgroundAction(phoneStateChange);
            return instance;
        }

        /// <summary>
        /// Protected, so outside subclasses only CreateInstance makes the instance.
        /// </summary>
        protected ProceedingState()
            : base()
        { }

        protected override void MakeCleanUp()
        {

        }

        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            bool result = false;
            // Outside NORMAL mode nothing is done and false is returned, whatever the base state
            // would do.
            if (AppMode == EAppMode.NORMAL)
            {
                if (!base.TryDoBackgroundAction(phoneStateChange))
                {

                    if (ActiveService is ContactCallOrder)
                    {
                        // Blocks a second transfer while one is already pending.
                        if (!AlertingProceedingTransfer)
                        {
                            ContactCallOrder requiredCallOrder = ActiveService as ContactCallOrder;
                            if (CanTransfer(phoneStateChange, requiredCallOrder))
                            {

                                // Under VoIP this branch sends nothing, and result stays false.
                                if (!GalroliaSettings.Default.IsUsingVOIP)
                                {
                                    // Both RouteState and HoldedRouteState must carry a CallRef
                                    // here, since Value is read directly.
                                    phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), HoldedRouteState.CallRef.Value.ToString(), null, DoOnCallOrderResult);
                                    result = true;
                                    // After the transfer is requested, the service and route are
                                    // cleared and the transfer is marked pending.
                                    ResetActualService();
                                    ResetActualRoute();
                                    AlertingProceedingTransfer = true;
                                }
                            }
                            else if (CanTransferParked(phoneStateChange, requiredCallOrder)
                                && SelectedContactPhone != null)
                            {
                                // The parked transfer targets the selected route and, unlike the
                                // held case, runs whether or not VoIP is used.
                                phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), SelectedRoutState.CallRef.Value.ToString(), null, DoOnCallOrderResult);
                                ResetActualService();
                                ResetActualRoute();
                                AlertingProceedingTransfer = true;
                                result = true;
                            }

                        }
                    }
                    else if (ActiveService == null)
                    {
                        if (SelectedContactPhone != null)
                        {
                            // Acts only when an active route with a call reference exists.
                            if (RouteState != null && RouteState.CallRef.HasValue)
                            {
                                if (RouteState.Destination != null)
                                {
                                    // If a held call exists and the active route's destination is
                                    // the selected contact, the two calls are joined by a
                                    // transfer.
                                    if (!AlertingProceedingTransfer
                                    && HoldedRouteState != null
                                    && RouteState.Destination.Number == SelectedContactPhone.Number)
                                    {

                                        // Under VoIP nothing is sent here, yet result still
                                        // becomes true below.
                                        if (!GalroliaSettings.Default.IsUsingVOIP)
                                        {
                                            phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), HoldedRouteState.CallRef.Value.ToString(), null, DoOnCallOrderResult);
                                            ResetActualRoute();
                                            ResetActualContact();
                                            AlertingProceedingTransfer = true;
                                        }
                                    }
                                    else
                                    {                                       
                                        // Otherwise the active call is ended with a normal cause.
                                        // If its destination is the selected contact, for example
                                        // with no held route, the contact is cleared; if not,
                                        // IsMakeNewDial is set.
                                        phoneStateChange.EndCall(RouteState.CallRef.Value.ToString(), ERelCause.normal, null, DoOnCallOrderResult);
                                        if (RouteState.Destination.Number == SelectedContactPhone.Number)
                                        {
                                            ResetActualContact();
                                        }
                                        else
                                        {
                                            IsMakeNewDial = true;
                                        }
                                    }

                                    // True whenever the active route has a destination, even when
                                    // nothing was sent.
                                    result = true;
                                }
                            }
                        }
                        else if (SelectedRoutState != null)
                        {
                            if (RouteState != null && RouteState.CallRef.HasValue)
                            {
                                // A selected route with no selected contact only sets
                                // IsMakeNewDial; no call is ended.
                                IsMakeNewDial = true;
                                result = true;
                            }
                        }
                    }
                }
                else
                {
                    // When the base state already handled the action, this state reports success.
                    result = true;
                }
            }
            return result;
        }

        protected override System.Collections.Generic.IList<Type> GeneratePhoneCTIAllowedServices()
        {
            // While proceeding, only rejecting the contact is allowed.
            return new List<Type> { typeof(ContactReject) };
        }
    }
    #endregion
}
