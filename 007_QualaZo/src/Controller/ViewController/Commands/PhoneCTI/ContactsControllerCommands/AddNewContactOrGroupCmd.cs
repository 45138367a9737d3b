/*
 * Passes a new contact or group, with a selected group, to the contacts controller. Execute hands
 * the command to the facade, which calls VisitContactsController. AddedItem and SelectedGroup must
 * be set first, and ItemType is derived from AddedItem rather than stored.
 */
using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using System;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using SeldaRix.Data;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands
{
    internal class AddNewContactOrGroupCmd : IContactsControllerCmd
    {
        #region ATTRIBUTES

        private Group sel;
        private object added;

        private IContactsControllerElement facade = null;
        private bool isDone = false;

        #endregion

        #region CONSTRUCTORS

        public AddNewContactOrGroupCmd(IContactsControllerElement facade)
        {
            if (facade != null)
                this.facade = facade;
            else
                throw new ArgumentNullException();
        }

        #endregion

        #region METHODS

        public void VisitContactsController(IContactsController controller)
        {
            // The add happens at most once and only on an IContactsControllerPhone. isDone is set
            // even for other controllers, so they consume the command without adding anything.
            if (!isDone && controller is IContactsControllerPhone)
                    (controller as IContactsControllerPhone).AddNewContactOrGroup(this.AddedItem, this.ItemType, this.SelectedGroup);
            isDone = true;
        }

        #endregion

        #region ICOMMAND IMPLEMENTATION

        public bool Execute()
        {
            facade.ServeContactsController(this);
            return isDone;
        }

        #endregion

        #region PROPERTIES

        public object AddedItem { get { return added; } set { added = value; } }
        /// <summary>
        /// A Group instance gives GROUP; any other object, including null, gives CONTACT.
        /// </summary>
        public BookItemType ItemType { get { return AddedItem is Group ? BookItemType.GROUP : BookItemType.CONTACT; } }
        public Group SelectedGroup { get { return sel; } set { sel = value; } }

        #endregion
    }
}
