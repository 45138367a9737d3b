/*
 * Drives call setup through one shared instance, and runs its handling when the instance is
 * obtained and again on confirm. In normal application mode, and when the base class has not taken
 * the change, a pending terminal reset or a park hang-up comes first. If neither sends a handset
 * command, it tries these in order: a call-order retrieve or dial, a service transfer, a plain
 * dial, picking a selected route, picking the held route, and reporting a cleared route. If none
 * applies, it shows a ready prompt. Each action clears the selection it used, so the next pass
 * does not repeat it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Galrolia.Localization;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.DisplayableData;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Stan inicjalizowania połączenia
    /// </summary>
    internal class MakeCallState : BaseState
    {
        private static MakeCallState instance = null;

        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = new MakeCallState();
            }
        }

        /// <summary>
        /// Clears AlertingProceedingTransfer before running the handling, so each entry into this
        /// state starts with that flag off.
        /// </summary>
        public static MakeCallState GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();
            instance.AlertingProceedingTransfer = false;
            instance.TryDoBackgroundAction(phoneStateChange);
            return instance;
        }

        /// <summary>
        /// Confirming runs the same background handling again with the current selection.
        /// </summary>
        protected override void DoOnConfirm(IPhoneStateChange phoneStateChange)
        {
            TryDoBackgroundAction(phoneStateChange);
        }

        protected MakeCallState() { }

        protected override void MakeCleanUp() { }

        /// <summary>
        /// W zależności od stanu danych wykonuje wskazaną operację szkieletu
        /// </summary>
        /// <returns></returns>
        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            bool result = false;

            if (AppMode == EAppMode.NORMAL)
            {
                if (!base.TryDoBackgroundAction(phoneStateChange))//Tu obsłużono by tryby pracy powodujące przepchanie danych przez sam kontroler FSM
                {
                    bool hasDoneSomething = false;

                    #region Rozłączenie połączenia
                    // The reset flag is consumed even if there is no managable phone. In that case
                    // nothing is sent and the normal handling below runs.
                    if (IsTermResetRequired)
                    {
                        IsTermResetRequired = false;
                        if (phoneStateChange.HasManagablePhone())
                        {
                            // Tells DisconnectState to skip its own handling while this reset
                            // finishes.
                            IsFinalizeTermReset = true;
                            phoneStateChange.HandsetUp(false);
                            hasDoneSomething = true;
                        }

                    }
                    else if (PutHandsetDown)
                    {
                        PutHandsetDown = false;
                        // Hangs up after a park only when the setting allows it. Otherwise, or
                        // without a managable phone, hasDoneSomething stays false and the normal
                        // handling runs.
                        if (Properties.GalroliaSettings.Default.PutHandsetDownAfterPark)
                        {
                            IsTermResetRequired = false;

                            if (phoneStateChange.HasManagablePhone())
                            {
                                phoneStateChange.HandsetUp(false);
                                hasDoneSomething = true;
                            }
                        }
                    }
                    #endregion Rozłączenie połączenia
                    //Jeśli nie odłożono słuchawki to posprzątamy stan
                    if (!hasDoneSomething)
                    {
                        #region Misery Coding
                        if (ActiveService is ContactCallOrder)
                        {
                            ContactCallOrder order = ActiveService as ContactCallOrder;
                            if (CanRetrieve(phoneStateChange, order))
                            {
                                // Prefers the tracked held route's reference. Without one, it uses
                                // the hold recorded on the current route.
                                string whichCall = HoldedRouteState != null ? HoldedRouteState.CallRef.Value.ToString() : RouteState.Holded.CallRef.ToString();
                                phoneStateChange.Pick(RouteState.CallRef.Value.ToString(), new EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ICmdResult>>(DoOnCallOrderResult), EPickType.IS_OFFHOOOK, whichCall);
                                result = true;
                                ResetActualService();
                            }
                            else if (CanTransfer(phoneStateChange, order) && SelectedContactPhone != null)
                            {
                                // Dials the selected number on the current call, then clears the
                                // contact so the dial is not repeated.
                                phoneStateChange.Dial(SelectedContactPhone.Number, RouteState.CallRef.Value.ToString(), new EventHandler<DataEventArgs<ICmdResult>>(DoOnCallOrderResult), SelectedContactPhone.AppUser);
                                ResetActualContact();
                                result = true;
                            }
                        }
                        else if (SelectedContactPhone is ContactService && CanTransfer(phoneStateChange, SelectedContactPhone as ContactService) && SelectedContactPhone != null)
                        {
                            phoneStateChange.Transfer(RouteState.CallRef.Value.ToString(), HoldedRouteState != null ? HoldedRouteState.CallRef.Value.ToString() : RouteState.Holded.CallRef.ToString(), null, new EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ICmdResult>>(DoOnCallOrderResult));
                            result = true;
                            ResetActualService();
                        }
                        else if (CanDial(phoneStateChange))
                        {
                            phoneStateChange.Dial(SelectedContactPhone.Number, RouteState.CallRef.Value.ToString(), new EventHandler<DataEventArgs<ICmdResult>>(DoOnCallOrderResult), SelectedContactPhone.AppUser);
                            // A transfer contact stays selected after dialling, so a later step
                            // can still complete the transfer.
                            if (!(SelectedContactPhone is ContactTransfer))
                            {
                                ResetActualContact();
                            }
                            result = true;
                        }
                        else if (CanPickRoute(phoneStateChange))
                        {
                            string whichCall = SelectedRoutState.CallRef.Value.ToString();
                            phoneStateChange.Pick(RouteState.CallRef.Value.ToString(), new EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ICmdResult>>(DoOnCallOrderResult), EPickType.IS_OFFHOOOK, whichCall);
                            // Clears the selected route once it is picked, so a later pass does
                            // not pick it again.
                            ResetActualRoute();
                            result = true;
                        }
                        else if (CanPickHoldedRoute(phoneStateChange))
                        {
                            string whichCall = HoldedRouteState.CallRef.Value.ToString();
                            phoneStateChange.Pick(RouteState.CallRef.Value.ToString(), new EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ICmdResult>>(DoOnCallOrderResult), EPickType.IS_OFFHOOOK, whichCall);
                            // Clears the pick-held request so that only one pick is issued.
                            IsPickHolded = false;
                            result = true;
                        }
                        else if (SelectedRouteCleared)
                        {
                            SelectedRouteCleared = false;
                            // Returns false in this branch, because result is not set.
                            phoneStateChange.HandsetUp(false, I18N._("Connection finished"));
                        }
                        //Domyślnie - phone ready.
                        else
                        {
                            DisplayData displayData = new DisplayData();
                            displayData.BaseInfo = I18N._("Phone is ready");
                            displayData.MinorInfo = I18N._("Select number");
                            phoneStateChange.PutOnDisplay(displayData);
                            result = true;
                        }
                        #endregion
                    }
                }
            }

            return result;
        }


        #region Helper methods

        protected bool CanRetrieve(IPhoneStateChange phoneStateChange, ContactCallOrder order)
        {
            // Holds whenever the current route has a hold. For a park or retrieve order, a held
            // route in HOLD_ON also makes it true, even if the current route has no hold recorded.
            bool result = RouteState != null && !(RouteState.Holded == null);
            if (order is ContactPark || order is ContactRetrieve)
            {
                if (RouteState != null && HoldedRouteState != null && HoldedRouteState.State == ECallState.HOLD_ON)
                {
                    result = true;
                }
            }
            return result;
        }

        private bool CanDial(IPhoneStateChange phoneStateChange)
        {
            // The state comes from the controller. Dialling is allowed when there is no state, or
            // when the state is not ExLock.
            IBaseState state = (phoneStateChange as IPhoneStateController).State;
            bool result = false;
            if (SelectedContactPhone != null && RouteState != null && (state != null && !state.ExLock ||  state == null))
            {
                result = true;
            }
            return result;
        }

        private bool CanPickRoute(IPhoneStateChange phoneStateChange)
        {
            bool result = false;
            // A parked hold blocks picking. Otherwise the selected route must be new, on hold,
            // transferred or parked.
            if (SelectedRoutState != null && RouteState != null && !IsParkHolded)
            {
                switch (SelectedRoutState.State)
                {
                    case ECallState.NEW_CALL:
                    case ECallState.HOLD_ON:
                    case ECallState.TRANSFERED:
                    case ECallState.PARKON:
                        result = true;
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        private bool CanPickHoldedRoute(IPhoneStateChange phoneStateChange)
        {
            bool result = false;
            // Needs the pick-held request together with both a held route and a current route.
            if (IsPickHolded && HoldedRouteState != null && RouteState != null)
            {
                result = true;
            }
            return result;
        }

        #endregion Helper methods

        /// <summary>
        /// Lists the services offered while a call is being set up: retrieve, transfer, reject,
        /// acc, dnd, fwd and lock.
        /// </summary>
        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {
            List<Type> result = new List<Type>() { typeof(ContactRetrieve), typeof(ContactTransfer), typeof(ContactReject), typeof(ContactAcc), typeof(ContactDnd), typeof(ContactFwd), typeof(ContactLock) };
            return result;
        }



    }
}
