/*
 * Marks or unmarks a list of contact items as favourites through the contacts controller. Execute
 * asks the facade to serve the command and returns isDone. The visit forwards ListOfItems and
 * IsFavourite to SetFavourite only when the controller is a phone contacts controller and the
 * command has not yet been applied.
 */
using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using System;
using System.Collections.Generic;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands
{
    class AddRemoveFromFavouritesCmd : IContactsControllerCmd
    {
        private IContactsControllerElement facade = null;
        private List<Object> listOfItems;
        private bool isFavourite;
        private bool isDone = false;

        public AddRemoveFromFavouritesCmd(IContactsControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }

        public void VisitContactsController(IContactsController controller)
        {
            if ((!isDone) && (controller is IContactsControllerPhone))
            {
                (controller as IContactsControllerPhone).SetFavourite(ListOfItems, IsFavourite);
            }
            // isDone is set even when the controller is not a phone contacts controller, so after
            // any one visit, later visits on the same instance skip SetFavourite.
            isDone = true;
        }

        public bool Execute()
        {
            facade.ServeContactsController(this); return isDone;
        }

        public List<Object> ListOfItems
        {
            get
            {
                return listOfItems;
            }

            set
            {
                listOfItems = value;
            }
        }

        public bool IsFavourite
        {
            get
            {
                return isFavourite;
            }

            set
            {
                isFavourite = value;
            }
        }
    }
}
