/*
 * Asks the phone state controller to restore its display, as a command passed to a facade. Execute
 * then reports whether the visit has completed.
 */
using System;
using log4net;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    class RestoreDisplayCmd : IPhoneStateCtrlCmd, IAbstractCommand
    {
        #region Attributes
        private IPhoneStateControllerElement cFacade;
        private Boolean isDone = false;
        #endregion

        #region Constructors
        public RestoreDisplayCmd(IPhoneStateControllerElement cFacade)
            : base()
        {
            // A null facade is rejected at construction, so Execute can call it without a check.
            if (cFacade != null) this.cFacade = cFacade;
            else throw new ArgumentNullException();
        }

        #endregion

        #region IPhoneStateCtrlCmd Members

        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            // START CODE
            isDone = false;

            controller.RestoreDisplay();

            isDone = true;
            // END CODE
        }

        #endregion

        #region IAbstractCommand Members

        public Boolean Execute()
        {
            // START CODE
            cFacade.ServePhoneStateController(this);

            return isDone;
            // END CODE
        }

        #endregion

    }
}
