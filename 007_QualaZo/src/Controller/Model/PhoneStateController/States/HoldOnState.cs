/*
 * Phone state kept as one shared instance. It allows only the reject, retrieve and transfer
 * contact services and has no cleanup work.
 */
using System.Collections.Generic;
using QualaZo.Model.ModelApi.DisplayableData;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using Galrolia.Localization;

namespace QualaZo.Controller.Model.PhoneStateController.States {
    class HoldOnState : BaseState {
        /// <summary>
        /// Singleton pattern for phone state instance
        /// </summary>
        #region Singleton

        private static HoldOnState instance = null;

        public static void CreateInstance() {
            if (instance == null) {
                instance = new HoldOnState();
            }
        }

        /// <summary>
        /// The phoneStateChange argument is not used; the call only ensures that the instance
        /// exists and returns it, with no display update or background action.
        /// </summary>
        public static HoldOnState GetInstance( IPhoneStateChange phoneStateChange ) {
            CreateInstance();

            return instance;
        }

        #endregion



        /// <summary>
        /// Protected so that instances come from CreateInstance or from subclasses.
        /// </summary>
        protected HoldOnState() : base() {
        }

        #region State flow

        protected override void MakeCleanUp() {
        }

        /// <summary>
        /// A new list is built on each call.
        /// </summary>
        protected override IList<System.Type> GeneratePhoneCTIAllowedServices() {
            List<System.Type> returningList = new List<System.Type> {
                typeof(ContactReject),
                typeof(ContactRetrieve),
                typeof(ContactTransfer)
            };
            return returningList;
        }
        #endregion
    }
}
