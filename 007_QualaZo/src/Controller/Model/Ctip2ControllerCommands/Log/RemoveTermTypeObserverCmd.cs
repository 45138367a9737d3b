/*
 * Unsubscribes Handler from the controller's OnLogTermType event. Execute clears isDone and asks
 * the facade to serve this command. The visit removes Handler and sets isDone, so Execute returns
 * true only when that visit ran with a non-null Handler.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Log
{
    internal class RemoveTermTypeObserverCmd : ICtip2Cmd
    {
        public EventHandler<DataEventArgs<IResTermType>> Handler;

        private ICtip2ControllerElement cFacade = null;
        private bool isDone = false;

        public RemoveTermTypeObserverCmd(ICtip2ControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                // Execute calls the facade on every run, so a null facade is rejected here.
                throw new ArgumentNullException();
            }
        }

        #region IAbstractCommand Members

        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            if (Handler != null)
            {
                controler.OnLogTermType -= Handler;
                isDone = true;
            }
        }

        public bool Execute()
        {
            // Clearing first keeps a success from an earlier run from being reported again.
            isDone = false;
            cFacade.ServeCtip2Controller(this);
            return isDone;
        }

        #endregion
    }
}
