/*
 * Asks the phone state controller to cancel. Execute passes the command to the facade, which calls
 * back VisitPhoneStateController. The return value shows whether that callback ran.
 */
using System;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    /// <summary>
    /// wysyła informację o Cancel
    /// </summary>
    internal class CancelSelectedCmd : IPhoneStateCtrlCmd, QualaZo.Controller.Commands.IAbstractCommand
    {
        #region IPstnStateControllerCmd Members

        public CancelSelectedCmd(IPhoneStateControllerElement cFacade)
        {
            // A null facade is rejected here, so Execute can always call into it.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            controller.Cancel();
           
            // Set only after Cancel returns; if Cancel throws, Execute never sees true.
            isDone = true;

        }

        #endregion

        #region IAbstractCommand Members


        public bool Execute()
        {
            this.cFacade.ServePhoneStateController(this);
            return this.isDone;
        }

        #endregion

        #region Private properties and Attributes

        private IPhoneStateControllerElement cFacade = null;

        private bool isDone = false;

        #endregion
    }
}
