/*
 * Creates favorite group commands bound to one facade, which is checked for null once here so that
 * every AddGroupsFromBookCmd it returns receives the same facade.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteGroupsControllerCommand
{
    using QualaZo.Controller.ViewController.PhoneCTI;
    using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteGroupsControllerCommands;
    class FavoriteGroupsControllerCommandFactory
    {
        private IFavoriteGroupsControllerElement facade = null;

        public FavoriteGroupsControllerCommandFactory(IFavoriteGroupsControllerElement facade)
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
        /// Returns a new command on every call; instances are not reused.
        /// </summary>
        public AddGroupsFromBookCmd GetAddGroupsFromBookCmd()
        {
            return new AddGroupsFromBookCmd(facade);
        }
    }
}
