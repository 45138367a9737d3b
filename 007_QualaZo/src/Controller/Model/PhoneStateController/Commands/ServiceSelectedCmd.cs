/*
 * Delivers a selected contact call order to the phone state controller. Execute clears isDone and
 * has the facade serve the command. It then returns whether the visit ran with a non-null Selected
 * and passed it to ContactServiceSelected.
 */
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    class ServiceSelectedCmd : IPhoneStateCtrlCmd
    {
        private IPhoneStateControllerElement cFacade = null;
        private bool isDone = false;

        public ServiceSelectedCmd(IPhoneStateControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }
        private ContactCallOrder selected;
        public ContactCallOrder Selected
        {
            get
            {
                return selected;
            }

            set
            {
                selected = value;
            }
        }

        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            if (Selected!=null)
            {
                controller.ContactServiceSelected(Selected);
                isDone = true;
            }
        }

        public bool Execute()
        {
            // Clearing first means a repeated Execute reports only the outcome of this run, not an
            // earlier successful delivery.
            isDone = false;
            cFacade.ServePhoneStateController(this);

            // isDone is set only when the selection was delivered.
            return isDone;
        }
    }
}
