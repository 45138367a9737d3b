/*
 * Creates EditGroupCmd instances bound to one edit-group controller element. A null element is
 * rejected at construction, so every command it returns gets a non-null facade.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands
{
    class EditGroupControllerCommandFactory
    {
        private IEditGroupControllerElement facade = null;

        #region CTORS
        public EditGroupControllerCommandFactory(IEditGroupControllerElement facade)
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
        #endregion

        #region
        public EditGroupCmd GetEditGroupCmd()
        {
            return new EditGroupCmd(facade);
        }
        #endregion
    }
}
