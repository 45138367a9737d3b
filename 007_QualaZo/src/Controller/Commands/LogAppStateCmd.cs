/*
 * Wraps an app-state item in a command. Execute passes the command to the content facade, which is
 * expected to call VisitMainController back. That visit logs State only when the controller is a
 * PhoneCTIAppController, and then sets IsDone, which Execute returns.
 */
using System;
using QualaZo.Controller.MainControllerCommands;
using QualaZo.Model.Tracing;

namespace QualaZo.Controller.Commands
{
    class LogAppStateCmd : IMainCtrlCmd, IAbstractCommand
    {
        bool IsDone = false;
        IAppStateItem state;
        IContentFacade cFacade = null;

        public LogAppStateCmd(IContentFacade cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else {
                // Null is rejected here because Execute calls the facade without checking it.
                throw new ArgumentNullException();
            }
        }

        public IAppStateItem State
        {
            get { return state; }
            set { state = value; }
        }

        public bool Execute()
        {
            cFacade.ServeMainController(this);
            return IsDone;
        }

        public void VisitMainController(IMainController controller)
        {
            if (controller is PhoneCTIAppController)
            {
                (controller as PhoneCTIAppController).LogState(this.State);
                this.IsDone = true;
            }
        }
    }
}
