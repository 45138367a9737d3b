/*
 * Builds favourite-contacts commands bound to one facade, which the constructor requires to be
 * non-null.
 */
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using System;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommand
{
    class FavoriteContactsControllerCommandFactory
    {

        private IFavoriteContactsControllerElement facade = null;

        public FavoriteContactsControllerCommandFactory(IFavoriteContactsControllerElement facade)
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

        /// <summary>
        /// Returns a new command on each call, so each one carries its own state while sharing the
        /// same facade.
        /// </summary>
        public AddContactsFromBookCmd GetAddContactsFromBookCmd()
        {
            return new AddContactsFromBookCmd(facade);
        }
    }
}
