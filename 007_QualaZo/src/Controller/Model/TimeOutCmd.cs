/*
 * Carries a timeout message to the timeout responder. Execute hands the command to the facade's
 * ServeTimeoutResponder. The visit passes Message to TimeOutOccured and sets isDone, which Execute
 * returns.
 */
using System;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model
{
    /// <summary>
    /// Reports a timeout to the timeout responder; Message describes what timed out.
    /// </summary>
    class TimeOutCmd : ITimeoutCmd, IAbstractCommand
    {
        private ITimeoutResponderElement cFacade;
        private bool isDone = false;

        /// <summary>
        /// Passed on unchanged, including null when it is never set.
        /// </summary>
        public string Message { get; set; }

        public TimeOutCmd(ITimeoutResponderElement cFacade)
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

        public void VisitTimeoutController(ITimeoutResponder controler)
        {
            controler.TimeOutOccured(Message);
            // Set unconditionally, so any visit counts as success.
            isDone = true;
        }

        public bool Execute()
        {
            cFacade.ServeTimeoutResponder(this);
            return isDone;
        }
    }
}
