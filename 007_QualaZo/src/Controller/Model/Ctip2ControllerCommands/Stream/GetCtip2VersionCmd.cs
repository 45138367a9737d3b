/*
 * Fetches the server's version information synchronously. Execute clears isDone and passes itself
 * to the facade, which calls VisitCtip2Controller. That method queries GetCtip2Version and
 * forwards a non-null list to Handler.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Collections.Generic;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Stream
{
    internal class GetCtip2VersionCmd : ICtip2Cmd, IAbstractCommand
    {
        #region Implementation of INotifyReceivedCmd
        /// <summary>
        /// This is a plain delegate field. VisitCtip2Controller does nothing unless it is assigned,
        /// so it must be set before Execute.
        /// </summary>
        public EventHandler<DataEventArgs<List<IServerInfoPart>>> Handler;
        #endregion

        #region Attributes
        private ICtip2ControllerElement cFacade = null;
        private bool isDone = false;
        #endregion

        #region Constructor
        public GetCtip2VersionCmd(ICtip2ControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                // A null facade is rejected, since Execute depends on it.
                throw new ArgumentNullException();
            }
        }
        #endregion

        #region Overrides from AbstractCommand
        public void VisitCtip2Controller(ICtip2Controller controler)
        {
            if (Handler != null)
            {
                List<IServerInfoPart> result = controler.GetCtip2Version();

                if (result != null)
                {
                    Handler(this, new DataEventArgs<List<IServerInfoPart>>(result));
                }

                // Set whenever a handler exists, even if the controller returned null and no event
                // was raised.
                isDone = true;
            }
        }

        public bool Execute()
        {
            // Cleared first, so a repeated Execute cannot report an earlier run's success.
            isDone = false;

            cFacade.ServeCtip2Controller(this);

            return isDone;
        }
        #endregion
    }
}
