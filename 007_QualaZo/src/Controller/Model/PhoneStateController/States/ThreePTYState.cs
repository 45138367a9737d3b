/*
 * Phone state kept as one shared instance that lists no allowed CTI service types and does no
 * cleanup. GetInstance ignores its argument and only makes sure that the instance exists.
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
    class ThreePTYState : BaseState {
        /// <summary>
        /// This pattern is about creating an instance of class for phone state
        /// </summary>
        #region Singleton
        private static ThreePTYState instance = null;

        public static void CreateInstance() {
            if (instance == null) {
                instance = new ThreePTYState();
            }
        }

        public static ThreePTYState GetInstance( IPhoneStateChange phoneStateChange ) {
            CreateInstance();

            return instance;
        }


        #endregion


        /// <summary>
        /// Protected so that instances come only from CreateInstance or from subclasses.
        /// </summary>
        protected ThreePTYState() {
        }

        protected override void MakeCleanUp() {
        }

        protected override IList<System.Type> GeneratePhoneCTIAllowedServices() {
            // No service type is listed in this state, and a new empty list is built on each call.
            var serviceList = new List<System.Type>();
            return serviceList;
        }
    }
}
