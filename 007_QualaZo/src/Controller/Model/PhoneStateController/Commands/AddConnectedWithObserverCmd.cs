/*
 * Subscribes a caller-supplied handler to a phone state controller's connected-with changes.
 * Execute passes the command to the facade, and the visit attaches the handler only when one is
 * set.
 */
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    class AddConnectedWithObserverCmd : IPhoneStateCtrlCmd
    {
        private IPhoneStateControllerElement cFacade = null;
        private bool isDone = false;

        public AddConnectedWithObserverCmd(IPhoneStateControllerElement cFacade)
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

        public EventHandler<DataEventArgs<string>> Handler;

        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            if (Handler!=null)
            {
                controller.OnConnectedWithChange += Handler;
                // The handler is invoked once at once with the current ConnectedWith value, so the
                // subscriber starts in sync instead of waiting for the first change.
                Handler(controller, new DataEventArgs<string>(controller.ConnectedWith));
                isDone = true;
            }
        }

        public bool Execute()
        {
            cFacade.ServePhoneStateController(this);

            return isDone;
        }
    }
}
