/*
 * Unsubscribes Handler from the controller's OnStateChanged event. Execute has the facade serve
 * this command. The visit removes a non-null Handler and sets isDone, which Execute then returns.
 */
using System;
using log4net;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    internal class RemoveStateObserverCmd : IPhoneStateCtrlCmd
    {
        /// <summary>
        /// Handler must be the same delegate that was subscribed for the removal to detach it.
        /// </summary>
        public EventHandler<DataEventArgs<IBaseStateElement>> Handler;

        IPhoneStateControllerElement cFacade = null;
        bool isDone = false;

        public RemoveStateObserverCmd(IPhoneStateControllerElement cFacade)
        {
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
            if(Handler != null)
            {
                controller.OnStateChanged -= Handler;
                isDone = true;
            }
        }

        public bool Execute()
        {
            // isDone is not reset first, so an earlier success is still returned.
            cFacade.ServePhoneStateController(this);

            return isDone;
        }
    }
}
