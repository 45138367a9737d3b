/*
 * Subscribes Handler, whose event data is a System.Type, to the controller's OnServiceCanBeDone
 * event. Execute goes through the facade. The visit adds a non-null Handler and sets isDone, which
 * Execute returns.
 */
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    class AddServiceCanBeDoneObserverCmd : IPhoneStateCtrlCmd
    {
        private IPhoneStateControllerElement cFacade = null;
        private bool isDone = false;

        public AddServiceCanBeDoneObserverCmd(IPhoneStateControllerElement cFacade)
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

        public EventHandler<DataEventArgs<Type>> Handler;

        public void VisitPhoneStateController(IPhoneStateController controller)
        {
            if (Handler!=null)
            {
                controller.OnServiceCanBeDone += Handler;
                isDone = true;
            }
        }

        public bool Execute()
        {
            // isDone is not reset here, so a success from an earlier run is still reported.
            cFacade.ServePhoneStateController(this);

            return isDone;
        }
    }
}
