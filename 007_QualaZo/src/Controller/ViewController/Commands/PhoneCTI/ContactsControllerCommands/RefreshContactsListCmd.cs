/*
 * Execute hands the command to the facade's ServeContactsController, which calls
 * VisitContactsController with the contacts controller. The visit refreshes the list and sets
 * isDone, and Execute returns that flag.
 */
using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
using System;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands
{
    /// <summary>
    /// Refreshes the contacts list of the contacts controller.
    /// </summary>
    class RefreshContactsListCmd : IContactsControllerCmd
    {
        private IContactsControllerElement facade = null;
        private bool isDone = false;

        public RefreshContactsListCmd(IContactsControllerElement facade)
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

        public void VisitContactsController(IContactsController controller)
        {
            controller.RefreshContactsList();
            isDone = true;
        }

        /// <summary>
        /// On a first Execute where the facade makes no callback, isDone keeps its starting false
        /// and the call returns false.
        /// </summary>
        public bool Execute()
        {
            facade.ServeContactsController(this);
            return isDone;
        }
    }
}
