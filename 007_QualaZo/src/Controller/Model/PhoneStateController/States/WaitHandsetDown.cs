/*
 * Asks for the handset to be put down when the shared instance is obtained, and offers no
 * services. GetInstance uses the stored instance directly, so CreateInstance must have run first.
 * Each retrieval sends HandsetUp(false) again.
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
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Oczekiwanie na odłożenie słuchawki i powrót do normalnego trybu pracy
    /// </summary>
    internal class WaitHandsetDown : BaseState
    {
        private static WaitHandsetDown instance = null;


        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = new WaitHandsetDown();
            }
        }

        public static WaitHandsetDown GetInstance(IPhoneStateChange phoneStateChange)
        {
            // Every retrieval re-sends the handset command, which is the only action of this
            // state.
            instance.TryLayDown(phoneStateChange);
            return instance;
        }

        protected override void MakeCleanUp()
        {
        }

        private void TryLayDown(IPhoneStateChange phoneStateChange)
        {
            phoneStateChange.HandsetUp(false);
        }

        /// <summary>
        /// Returns an empty list, so no services are available while waiting for the handset.
        /// </summary>
        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {
            List<Type> result = new List<Type>();
            return result;
        }
    }
}
