/*
 * Stores the call controller element it is built with and rejects a null one with
 * ArgumentNullException; it defines no other members.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands.CallControllCommands
{
    public class CallControllerCmdFactory
    {
        private ICallControllerElement cFacade = null;

        internal CallControllerCmdFactory(ICallControllerElement cFacade)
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
    }
}
