/*
 * Detaches a new-conference handler from the conferences controller by double dispatch. Execute
 * clears the flag and hands this command to the facade, and the facade calls back into
 * VisitConferencesController, which does the unsubscription.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Conferences.Commands
{
    class RemoveConferencesObserverCmd : IConferCtrlCmd, IAbstractCommand
    {
        private IConferencesControllerElement cFacade = null;
        private bool isDone = false;

        /// <summary>
        /// Set this before Execute. If it is null, the visit changes nothing and Execute returns
        /// false.
        /// </summary>
        public System.EventHandler<DataEventArgs<IConference>> Handler;

        public RemoveConferencesObserverCmd(IConferencesControllerElement cFacade)
        {
            if (null != cFacade)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }

        public void VisitConferencesController(IConferencesController controller)
        {
            if (null != Handler)
            {
                controller.OnNewConference -= Handler;
                isDone = true;
            }
        }

        public bool Execute()
        {
            // The flag is cleared on every run, so true means this call reached the visit with a
            // handler set.
            isDone = false;
            cFacade.ServeConferencesController(this);
            return isDone;
        }
    }
}
