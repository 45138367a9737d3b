/*
 * Checks the facade once at construction and then builds a fresh command on every Get call, each
 * over that same facade. Nothing is kept between calls, so each caller sets up and runs its own
 * command separately.
 */
using QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands;
using System;

namespace QualaZo.Controller.ViewController.Commands.ContactsControllerCommands
{
    /// <summary>
    /// Builds the contacts controller commands, each bound to the given controller.
    /// </summary>
    class ContactsControllerCommandFactory
    {
        private IContactsControllerElement facade = null;

        public ContactsControllerCommandFactory(IContactsControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                // Refusing null here means every Get method can hand facade on without testing it
                // again.
                throw new ArgumentNullException();
            }
        }

        public AddNewContactOrGroupCmd GetAddNewContactCmd()
        {
            return new AddNewContactOrGroupCmd(facade);
        }

        public AddRemoveFromFavouritesCmd GetAddRemoveFromFavouritesCmd()
        {
            return new AddRemoveFromFavouritesCmd(facade);
        }

        public DeleteContactOrGroupCmd GetDeleteContactOrGroupCmd()
        {
            return new DeleteContactOrGroupCmd(facade);
        }

        public EditContactOrGroupCmd GetEditContactOrGroupCmd()
        {
            return new EditContactOrGroupCmd(facade);
        }

        public UpdateContactOrGroupCmd GetUpdateContactOrGroupCmd()
        {
            return new UpdateContactOrGroupCmd(facade);
        }

        /// <summary>
        /// RefreshContactsListCmd throws on a null facade itself, but the facade passed here has
        /// already been checked.
        /// </summary>
        public RefreshContactsListCmd GetRefreshContactsListCmd()
        {
            return new RefreshContactsListCmd(facade);
        }
    }
}
