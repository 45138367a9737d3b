/*
 * Asks the main UI controller to restore its state. Execute hands the command to the facade, which
 * may call VisitMainUIController back. That visit calls RestoreState and marks the command done,
 * and Execute returns the flag.
 */
using System;

namespace QualaZo.Controller.ViewController.MainUIControllerCommands
{
    class RestoreStateCmd : IMainUICmd
    {
        private bool isDone = false;
        private IMainUIControllerElement cFacade = null;

        public RestoreStateCmd(IMainUIControllerElement cFacade)
        {
            if(cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public void VisitMainUIController(IGuiController controller)
        {
            controller.RestoreState();
            isDone = true;
        }

        public bool Execute()
        {
            cFacade.ServeMainUIController(this);
            return isDone;
        }
    }
}
