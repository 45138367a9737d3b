/*
 * Logs an error message through the main controller. Execute passes this command to the content
 * facade, and its result tells whether VisitMainController reached a PhoneCTIAppController and
 * logged Message.
 */
using System;
using QualaZo.Controller.MainControllerCommands;




namespace QualaZo.Controller.Commands
{

    class LogErrorCmd : IMainCtrlCmd, IAbstractCommand
    {
        bool IsDone = false;
        IContentFacade cFacade = null;
        string msg = null;

        public LogErrorCmd(IContentFacade cFacade)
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

        public string Message { get => msg; set => msg = value; }

        public bool Execute()
        {
            cFacade.ServeMainController(this);
            return IsDone;
        }

        public void VisitMainController(IMainController controller)
        {
            // Any other controller type is ignored, so IsDone stays false and Execute returns
            // false.
            if(controller as PhoneCTIAppController != null)
            {
                (controller as PhoneCTIAppController).LogError(Message);
                IsDone = true;
            }
        }
    }
}
