using SeldaRix.Data;
using System;
using System.Collections.Generic;

namespace QualaZo.Controller.Model.PhoneStateController.States
{
    /// <summary>
    /// State of a call ringing at the own phone (ECallState.NEW_CALL). The base state carries out
    /// the orders allowed here: reject the call, trace it, or pass it on to a chosen contact.
    /// </summary>
    internal class NewCallState : BaseState
    {
        static NewCallState instance = null;

        public static void CreateInstance()
        {
            if (instance == null)
            {
                instance = new NewCallState();
            }
        }

        public static NewCallState GetInstance(IPhoneStateChange phoneStateChange)
        {
            CreateInstance();
            instance.TryDoBackgroundAction(phoneStateChange);
            return instance;
        }

        protected NewCallState()
            : base()
        { }

        protected override void MakeCleanUp()
        {
        }

        protected override IList<Type> GeneratePhoneCTIAllowedServices()
        {
            return new List<Type> { typeof(ContactReject), typeof(ContactMCID), typeof(ContactTransfer) };
        }
    }
}
