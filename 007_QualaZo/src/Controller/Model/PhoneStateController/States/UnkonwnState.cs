/*
 * Phone state for a lost server connection: it puts "No connection" and "Network error" text on
 * the display and clears the base state's selections. One shared instance is created lazily. Each
 * GetInstance call reruns TryDoBackgroundAction, so every entry into the state refreshes the
 * display and the reset. All input hooks are empty and no CTI services are allowed, so user
 * actions change nothing here. Leaving the state drops the cached display data.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.DisplayableData;
using Galrolia.Localization;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// Stan - Brak połączenia z serwerem, bądź brak uprawnień
    /// 
    /// </summary>
    internal class UnkonwnState : BaseState
    {
        private DisplayData localData;

        /// <summary>
        /// Creates the shared instance on the first call; later calls leave it as it is.
        /// </summary>
        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = new UnkonwnState();
            }
        }

        public static UnkonwnState GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();

            // Runs on every lookup, not just on creation, so re-entering the state redraws the
            // message and clears selections again.
            instance.TryDoBackgroundAction(phoneStateChange);

            return instance;
        }

        /// <summary>
        /// Empty, like the route, service, confirm and cancel hooks below, so selections made while
        /// disconnected have no effect.
        /// </summary>
        protected override void DoOnContactSelected(IPhoneStateChange phoneStateChange, SeldaRix.Data.Contact phone)
        {
        }

        protected override void DoOnRoutStateSelected(IPhoneStateChange phoneStateChange, QualaZo.Model.ModelApi.CallsState.IRouteState selected)
        {
        }

        protected override void DoOnServiceSelected(IPhoneStateChange phoneStateChange, SeldaRix.Data.ContactService service, bool force, bool tryBackground)
        {
        }

        protected override void DoOnConfirm(IPhoneStateChange phoneStateChange)
        {
        }

        protected override void DoOnCancel(IPhoneStateChange phoneStateChange)
        {
        }

        /// <summary>
        /// gdy wychodzimy    ze stanu
        /// </summary>
        /// <param name="phoneStateChange"></param>
        protected override void DoOnLeaveState(IPhoneStateChange phoneStateChange)
        {
            // After leaving, GetDisplayData returns null until the next GetInstance.
            localData = null;
        }

        /// <summary>
        /// Protected, so outside code obtains the state only through CreateInstance and
        /// GetInstance.
        /// </summary>
        protected UnkonwnState()
            : base()
        {
        }

        protected override void MakeCleanUp()
        {
            // DO NOTHING
        }

        protected override bool TryDoBackgroundAction(IPhoneStateChange phoneStateChange)
        {
            // Nothing sets this to true, so the method returns false on every path that completes.
            bool result = false;

            try
            {

                DisplayData displayData = new DisplayData();

                displayData.BaseInfo =  I18N._("No connection");
                displayData.SupportInfo = I18N._("");
                displayData.MinorInfo = I18N._("Network error");
                // Names the BaseInfo property as a string, so it must match that property's name.
                displayData.HighlightProperty = "BaseInfo";

                localData = displayData;
                phoneStateChange.PutOnDisplay(displayData);
            }
            finally
            {
                // Inside finally, so service, contact, route, hold and pick/park state are cleared
                // even if building or showing the display throws. The exception still propagates.
                ResetActualService();
                ResetActualContact();
                ResetActualRoute();
                HoldedRouteState = null;
                RouteState = null;
                IsPickHolded = false;
                IsParkHolded = false;
            }

            return result;
        }

        /// <summary>
        /// Null before the first GetInstance and after DoOnLeaveState.
        /// </summary>
        internal IDisplayData GetDisplayData()
        {
            return localData;
        }


        /// <summary>
        /// Empty list: no CTI service is allowed while in this state.
        /// </summary>
        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {
            List<Type> result = new List<Type>();

            return result;
        }

        #region Private methods and Attributes

        /// <summary>
        /// Shared by every caller and assigned once by CreateInstance.
        /// </summary>
        private static UnkonwnState instance = null;

        #endregion

    }
}
