/*
 * Builds EditPasswordCmd instances bound to the facade given at construction. A null facade throws
 * ArgumentNullException, so every command gets a non-null facade, and each call returns a new
 * command that shares no state.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands
{
    internal class EditPasswordControllerCommandFactory
    {
        IEditPasswordControllerElement facade = null;

        public EditPasswordControllerCommandFactory( IEditPasswordControllerElement facade )
        {
            if ( facade != null )
            {
                this.facade = facade;
            }
            else
                throw new System.ArgumentNullException();
        }

        public EditPasswordCmd GetEditPasswordCmd()
        {
            return new EditPasswordCmd( facade );
        }
    }
}
