/*
 * Asks the controller, through the facade, to force-send the system message held in SMSToSend.
 * Execute hands the command to the facade, whose serving calls VisitCtip2Controller, and returns
 * whether that visit happened.
 */
using QualaZo.Model.Communication.Protocols.Ctip2;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// force sending of SMS with detail in SMSToSend member
    /// </summary>
    class ForceSendSMSCmd : ICtip2Cmd
    {
        #region ATTRIUBUTES

        public SMSReceive SMSToSend = null;

        private ICtip2ControllerElement cFacade = null;
        private bool bDone = false;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// A null facade is rejected with ArgumentNullException.
        /// </summary>
        public ForceSendSMSCmd(ICtip2ControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }

            // SMSToSend starts as a new message flagged IsSystem; callers fill in its details
            // through the public field before Execute.
            SMSToSend = new SMSReceive();
            if (SMSToSend != null)
                SMSToSend.IsSystem = true;
        }

        #endregion

        #region METHODS

        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            controler.ForceSendSMS(SMSToSend);
            bDone = true;
        }

        #endregion

        #region ICOMMAND

        public bool Execute()
        {
            cFacade.ServeCtip2Controller(this);
            // bDone is never reset, so after one visit every later Execute returns true.
            return bDone;
        }

        #endregion
    }
}
