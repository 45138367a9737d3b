using System;

namespace QualaZo.Controller.ViewController.Commands.BrowserControllerCommands
{
    /// <summary>
    /// Command Factory class BrowserWindowControllerCmdFactory.
    /// </summary>
    public class BrowserWindowControllerCmdFactory
    {
        private IBrowserWindowControllerElement cFacade = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade">Browser window controller the commands are built for.</param>
        public BrowserWindowControllerCmdFactory(
            IBrowserWindowControllerElement cFacade)
        {
            // Rejecting null here means every command this factory builds is bound to a real
            // browser window controller.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }

        /// <summary>
        /// Each call returns a new command bound to the same controller, so commands do not share
        /// state.
        /// </summary>
        public BrowserWindowCmd GetBrowserWindowCmd()
        {
            return new BrowserWindowCmd(this.cFacade);
        }
    }
}
