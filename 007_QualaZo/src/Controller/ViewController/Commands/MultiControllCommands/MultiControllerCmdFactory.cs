/*
 * Checks the facade once at construction, then returns a new AddMultiElement bound to that same
 * facade on each call.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands.MultiControllCommands
{
    /// <summary>
    /// Builds the multi controller commands, each bound to the given facade.
    /// </summary>
    internal class MultiControllerCmdFactory
    {
        private IMultiControllerElement cFacade = null;

        public MultiControllerCmdFactory(IMultiControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                // Because null is refused here, GetAddMultiElement never passes a null facade on
                // to a command.
                throw new ArgumentNullException();
            }
        }

        public AddMultiElement GetAddMultiElement()
        {
            return new AddMultiElement(cFacade);
        }
    }
}
