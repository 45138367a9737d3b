/*
 * Two contact-book commands, delete and update, each carry a list of items and reach a contacts
 * controller by double dispatch. Execute passes the command to the facade's
 * ServeContactsController. The visit then forwards the list to the phone-specific controller
 * method and marks the command done, and Execute returns that flag.
 */
using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using System;
using System.Collections.Generic;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands
{
    class DeleteContactOrGroupCmd : IContactsControllerCmd
    {

        #region FIELDS

        private List<object> listOfItems;


        IContactsControllerElement facade = null;
        private bool isDone = false;
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// A facade is required because Execute dispatches through it, so a null facade throws here
        /// instead of at Execute.
        /// </summary>
        public DeleteContactOrGroupCmd(IContactsControllerElement facade)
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


        #region IContactsControllerCmd Members


        public void VisitContactsController(IContactsController controller)
        {
            // The call runs at most once per instance, and only when the visited controller is the
            // phone variant; other controllers receive nothing.
            if (!isDone && controller is IContactsControllerPhone)
            {
                (controller as IContactsControllerPhone).DeleteContactOrGroup(ListOfItems);
            }

            // Set even when the controller was not a phone controller, so Execute returns true
            // after any visit and later visits skip the call.
            isDone = true;
        }



        #endregion

        #region IAbstractCommand Members

        public bool Execute()
        {
            facade.ServeContactsController(this);
            return isDone;
        }

        public List<object> ListOfItems { get { return listOfItems; } set { listOfItems = value; } }

        #endregion
    }

    class UpdateContactOrGroupCmd : IContactsControllerCmd
    {

        #region FIELDS

        private List<object> items;


        IContactsControllerElement facade = null;
        private bool isDone = false;
        #endregion

        #region CONSTRUCTOR

        public UpdateContactOrGroupCmd(IContactsControllerElement facade)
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


        #region IContactsControllerCmd Members


        public void VisitContactsController(IContactsController controller)
        {
            // Sends Items as given; the book board controller fills it with cloned contacts whose
            // group lists it has already edited.
            if (!isDone && controller is IContactsControllerPhone)
            {
                (controller as IContactsControllerPhone).SendChangedItems(Items);
            }

            isDone = true;
        }



        #endregion

        #region IAbstractCommand Members

        public bool Execute()
        {
            facade.ServeContactsController(this);
            return isDone;
        }

        public List<object> Items { get { return items; } set { items = value; } }

        #endregion
    }
}
