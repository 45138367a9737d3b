/*
 * Asks the favorite contacts controller to add contacts from the book, either to favourites or to
 * a group, by double dispatch. Execute passes the command to the facade's
 * ServeFavoriteContactsController. VisitFavoriteContactsController then calls AddContactsFromBook
 * with the Group and AddingMode set beforehand. Execute returns that call's result, or false if no
 * visit happened.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.PhoneCTI;
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands
{
    public class AddContactsFromBookCmd : IFavoriteContactsControllerCmd, IAbstractCommand
    {
        /// <summary>
        /// An unset AddingMode defaults to AddToFavourites, the enum's first member with value 0.
        /// </summary>
        public enum Mode { AddToFavourites, AddToGroup }

        /// <summary>
        /// Passed to the controller as is, including null when it is never set.
        /// </summary>
        Group group;
        public  Group Group { get { return group; } set { group = value; } }

        Mode addingMode;
        public Mode AddingMode { get { return addingMode; } set { addingMode = value; } }

        private IFavoriteContactsControllerElement facade = null;
        private bool isDone = false;

        public AddContactsFromBookCmd( IFavoriteContactsControllerElement facade )
        {
            if ( facade != null )
            {
                this.facade = facade;
            }
            else
                throw new System.ArgumentNullException();
        }

        public void VisitFavoriteContactsController( IFavoriteContactsControllerPhone controller )
        {
            isDone = controller.AddContactsFromBook( Group,AddingMode );
        }

        public bool Execute()
        {
            facade.ServeFavoriteContactsController( this );
            return isDone;
        }
    }
}
