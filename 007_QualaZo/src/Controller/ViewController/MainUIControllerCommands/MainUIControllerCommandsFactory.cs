using System;

namespace QualaZo.Controller.ViewController.MainUIControllerCommands
{
    /// <summary>
    /// The factory of main UI controller commands
    /// </summary>
    public class MainUIControllerCommandsFactory
    {
        private IMainUIControllerElement cFacade = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cFacade">A reference to Facade at applicaton controller level</param>
        internal MainUIControllerCommandsFactory(IMainUIControllerElement cFacade)
        {
            // A null facade is rejected at once, so every command built below receives a non-null
            // facade.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// It gets the command for restoring application state
        /// </summary>
        /// <returns></returns>
        internal RestoreStateCmd GetRestoreStateCmd()
        {
            // Each call returns a new command, so command state is never shared between uses.
            return new RestoreStateCmd(cFacade);
        }

        /// <summary>
        /// It gets the command for setting multi visibility of object.
        /// </summary>
        /// <returns></returns>
        internal SetMultiVisibilityCmd GetSetMultiVisibilityCmd()
        {
            return new SetMultiVisibilityCmd(cFacade);
        }



        /// <summary>
        /// It gets the command for window mode 
        /// </summary>
        /// <returns></returns>
        internal WindowModeCmd GetWindowModeCmd()
        {
            return new WindowModeCmd(cFacade);
        }
    }

}
