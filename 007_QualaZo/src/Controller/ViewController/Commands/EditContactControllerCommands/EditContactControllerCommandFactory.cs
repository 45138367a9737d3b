/*
 * Creates edit-contact commands bound to one facade, which the constructor requires to be
 * non-null. Each GetEditContactCmd call returns a new EditContactCmd sharing that facade.
 */
namespace QualaZo.Controller.ViewController.Commands.EditContactControllerCommands
{
    using System;

    internal class EditContactControllerCommandFactory
    {
        private IEditContactControllerElement facade = null;

        public EditContactControllerCommandFactory(IEditContactControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public EditContactCmd GetEditContactCmd()
        {
            return new EditContactCmd(facade);
        }
    }
}
