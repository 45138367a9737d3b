/*
 * Registers an observer on the phone state controller and gives it the current state at once, so
 * it need not wait for the first change. Execute hands the command to the facade for the visit and
 * reports whether registration happened.
 */
using System;
using log4net;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.PhoneStateController.Commands
{
    internal class AddStateObserverCmd : IPhoneStateCtrlCmd
    {
        /// <summary>
        /// Must be set before Execute; while it is null, the visit registers nothing and Execute
        /// returns false.
        /// </summary>
        public EventHandler<DataEventArgs<IBaseStateElement>> Handler;

        IPhoneStateControllerElement cFacade = null;
        bool isDone = false;

        public AddStateObserverCmd(IPhoneStateControllerElement cFacade)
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
                // Each successful run adds another subscription of the same handler.
                controller.OnStateChanged += Handler;

                // Call for the first time
                Handler(controller, new DataEventArgs<IBaseStateElement>(controller.State));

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
