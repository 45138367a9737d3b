namespace QualaZo.Controller.Model.PhoneStateController.States
{
    using System;
    using System.Collections.Generic;
    using log4net;
    using QualaZo.Controller.Model.PhoneStateController.States;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

    using Galrolia.Localization;
    using QualaZo.Controller.Commands;
    using QualaZo.QualaZo_II.Tools;
    using System.Windows.Interop;
    using QualaZo.Properties;
    using System.Windows.Threading;





    /// <summary>
    /// Singleton phone state; leaving it clears RouteState, and it allows no PhoneCTI services.
    /// </summary>
    internal class ReleaseState : BaseState
    {
        /// <summary>
        /// Singleton interface, instance
        /// </summary>
        private static ReleaseState instance = null;

        /// <summary>
        /// Statyczna metoda tworząca instancję na singleton, jeśli nie ma jeszcze utworzonej
        /// </summary>
        public static void CreateInstance()
        {
            // Not synchronized; this relies on being called from a single thread.
            if (instance == null)
            {
                instance = new ReleaseState();
            }
        }

        /// <summary>
        /// Metoda statyczna zwracająca instancje stanu
        /// </summary>
        /// <returns>Instancja stanu</returns>
        public static ReleaseState GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();

            // Every fetch of the state also runs its background action, so getting the instance
            // clears a pending IsFinalizeTermReset.
            instance.TryDoBackgroundAction(phoneStateChange);
            return instance;
        }

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ReleaseState()
        {
        }

        /// <summary>
        /// Make clean up
        /// </summary>
        protected override void MakeCleanUp()
        {
        }

        /// <param name="phoneStateChange">Interfejs udostepniajacy metode na przejscie do kolejnego stanu</param>
        protected override void DoOnLeaveState(IPhoneStateChange phoneStateChange)
        {
            // Leaving release drops any route state, so the next state starts without it.
            RouteState = null;
        }

        /// <summary>
        /// Probuje wykonywac proste akcje w tle, bez wyciagania z tego wzgledu szerszych implikacji w oprogramowaniu
        /// </summary>
        /// <returns>True jesli udalo sie wykonac jakas operacje podrzenia uwagi w tle</returns>
        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            bool result = false;



            // Consumes the flag: the first call returns true and resets it, and later calls return
            // false until it is set again.
            if (this.IsFinalizeTermReset)
            {
                this.IsFinalizeTermReset = false;
                result = true;
            }

            return result;
        }

        protected override IList<System.Type> GeneratePhoneCTIAllowedServices()
        {
            List<System.Type> allowedTypes = new List<System.Type>();

            // An empty list means that no PhoneCTI service is allowed in this state.
            return allowedTypes;
        }

    }
}//namespace
