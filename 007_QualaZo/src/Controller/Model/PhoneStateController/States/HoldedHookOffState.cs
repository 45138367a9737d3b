/*
 * Phone state kept as one shared instance that allows retrieve, transfer and reject and can pick
 * up a held call when entered. Each GetInstance clears the display and then tries a background
 * action, so a pending retrieve order runs as the state is fetched. Selecting a contact in normal
 * mode shows it with a "Make call" hint, and confirm does nothing here.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.DisplayableData;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using Galrolia.Localization;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    class HoldedHookOffState : BaseState {
        /// <summary>
        /// Singleton pattern for phone state instance
        /// </summary>
        #region Singleton

        private static HoldedHookOffState instance = null;

        public static void CreateInstance() {
            if (instance == null) {
                instance = new HoldedHookOffState();
            }
        }

        public static HoldedHookOffState GetInstance( IPhoneStateChange phoneStateChange ) {
            CreateInstance();
            // The display is reset before the background action runs.
            DisplayData dispData = new DisplayData();
            phoneStateChange.PutOnDisplay(dispData);
            instance.TryDoBackgroundAction(phoneStateChange);
            return instance;
        }

        #endregion

        /// <summary>
        /// Base handling runs first; the display update follows only in NORMAL mode.
        /// </summary>
        protected override void DoOnContactSelected(IPhoneStateChange phoneStateChange, Contact phone) {
            base.DoOnContactSelected(phoneStateChange, phone);
            if (AppMode == EAppMode.NORMAL) {

                DisplayData dispData = new DisplayData();
                dispData.BaseInfo = phone.Comment;
                dispData.SupportInfo = phone.Number;
                dispData.MinorInfo = I18N._("Make call");
                phoneStateChange.PutOnDisplay(dispData);
            }
        }

        protected override void DoOnConfirm( IPhoneStateChange phoneStateChange ) {
        }

        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange) {
            bool actionSucceced = false;
            // Outside NORMAL mode nothing happens and false is returned.
            if (AppMode == EAppMode.NORMAL) {
                // If the base class handles an action, that counts as success and the retrieve
                // check is skipped.
                if (!base.TryDoBackgroundAction(phoneStateChange)) {
                    if (ActiveService is ContactCallOrder) {
                        ContactCallOrder order = ActiveService as ContactCallOrder;

                        if (CanRetrieve(phoneStateChange, order)) {
                            string cRef = HoldedRouteState.CallRef.ToString();
                            // Picks the current route's call reference and passes the held call's
                            // reference as the last argument; DoOnCallOrderResult receives the
                            // outcome.
                            phoneStateChange.Pick(RouteState.CallRef.Value.ToString(), DoOnCallOrderResult, EPickType.IS_OFFHOOOK, cRef);
                            // Clears the order so that a later entry into this state does not pick
                            // again.
                            ResetActualService();
                            actionSucceced = true;
                        }
                    }
                }
                else { actionSucceced = true; }
            }

            return actionSucceced;
        }

        /// <summary>
        /// Only a ContactRetrieve order with a held route qualifies; phoneStateChange is not
        /// consulted.
        /// </summary>
        private bool CanRetrieve(IPhoneStateChange phoneStateChange, ContactCallOrder order) {
            bool result = false;
            if (order is ContactRetrieve && this.HoldedRouteState != null) {
                result = true;
            }
            return result;
        }

        protected HoldedHookOffState()
            : base() {
        }

        #region State flow

        protected override void MakeCleanUp() {
        }
      
        protected override IList<Type> GeneratePhoneCTIAllowedServices() {
            List<Type> returningList = new List<Type> {
                typeof(ContactRetrieve),
                typeof(ContactTransfer),
                typeof(ContactReject)
            };
            return returningList;
        }
        #endregion
    }
}
