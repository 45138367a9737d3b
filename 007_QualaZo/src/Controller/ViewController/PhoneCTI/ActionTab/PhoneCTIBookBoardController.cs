/*
 * Connects the phone contact-book view to the application's command layer. The constructor
 * installs the book control into the window and subscribes to its events. Each handler turns a
 * user action (add, remove, edit, update groups, select a number, edit a contact) into a command
 * from the shared CommandFactory, fills in its properties and executes it. The book control also
 * holds the current AppUser, which UpdateAppUser replaces and the add handler reads to tell new
 * contacts from existing ones.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands;
using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI.Commands;
using QualaZo.QualaZo_II;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    class PhoneCTIBookBoardController : WpfGuiController, IBookBoardControllerPhone
    {

        private IBookWindow control;
        private IBookControlPhone bookControl;
        private CommandFactory factory;

        /// <summary>
        /// Stored on the book control, so the user seen by the view and the user seen by this
        /// controller are the same object.
        /// </summary>
        private AppUser AppUser { get { return bookControl.AppUser; } set { bookControl.AppUser = value; } }



        //---------------------------EVENTS HOOK--------------------------//

        private void EventsHook()
        {
            // Without a book control no handler is attached, and the controller never reacts to
            // view actions.
            if (bookControl != null)
            {
                bookControl.OnAddItemsTo += new EventHandler<DataEventMultiArgs<List<object>, BookItemType, Group>>(control_OnAddItemsTo);
                bookControl.OnRemoveItems += new EventHandler<DataEventMultiArgs<List<object>, BookItemType, bool>>(control_OnRemoveItems);
                bookControl.OnEditItem += new EventHandler<DataEventArgs<object>>(control_OnEditItem);
                bookControl.OnUpdateItem += new EventHandler<DataEventArgs<List<object>>>(control_OnUpdateItem);
                bookControl.OnSelectedNumber += new EventHandler<DataEventArgs<Contact>>(control_OnSelectedNumber);
                bookControl.OnEditContact += new EventHandler<DataEventArgs<Contact>>(PhoneCTIBookBoardController_OnEditContact);
            }
        }

        void control_OnSelectedNumber(object sender, DataEventArgs<Contact> e)
        {
            CallOrTransferCmd cmd = factory.AppCommandFactory.GetCallOrTransferCmd();
            // The command is always created, but it runs only when a contact was selected; a null
            // selection does nothing.
            if (e.Data != null)
            {
                cmd.Contact = e.Data;
                cmd.Execute();
            }
        }

        void RefreshListOfContacts()
        {
            RefreshContactsListCmd cmd = factory.AppCommandFactory.ContactsControllerCommandFactory.GetRefreshContactsListCmd();
            cmd.Execute();
        }

        void PhoneCTIBookBoardController_OnEditContact(object sender, DataEventArgs<Contact> e)
        {
            if (OnEditContact != null)
            {
                // Re-raises the view's edit request as this controller's own event with the same
                // contact, so listeners subscribe here instead of to the view.
                OnEditContact(this, new DataEventArgs<Contact>(e.Data));
            }
        }

        void AddOrRemoveItemFromContacts(List<object> listOfItems, bool addOperation)
        {

            AddRemoveFromFavouritesCmd cmd = factory.AppCommandFactory.ContactsControllerCommandFactory.GetAddRemoveFromFavouritesCmd();
            List<object> list = new List<object>();
            // Keeps only Group and Contact entries, in their original order; any other item type
            // is dropped before the favourites command runs.
            listOfItems.ForEach(o =>
            {
                Group group = o as Group;
                Contact contact = o as Contact;
                if (group != null) list.Add(group);
                else if (contact != null) list.Add(contact);
            });
            cmd.ListOfItems = list;
            // The same command both adds and removes favourites: true adds, false removes.
            cmd.IsFavourite = addOperation;
            cmd.Execute();
        }
        //---------------------------BOOKS WINDOW EVENTS--------------------------//

        void control_OnUpdateItem(object sender, DataEventArgs<List<object>> e)
        {

            UpdateContactOrGroupCmd cmd = factory.AppCommandFactory.ContactsControllerCommandFactory.GetUpdateContactOrGroupCmd();
            // The sender carries the group in element 0 and the add-or-remove flag in element 1.
            // object.Equals is true only for a boxed true, so any other value means removal.
            Group group = (sender as List<object>)[0] as Group;
            bool addToGroup = object.Equals((sender as List<object>)[1], true);
            List<Contact> contactsClones = new List<Contact>();

            e.Data.ForEach(o =>
            {
                if (o is Contact)
                {
                    // Only Contact items are taken; groups and other entries in the list are
                    // skipped.
                    contactsClones.Add((o as Contact).CloneWithGroups() as Contact);
                }
            });

            contactsClones.ForEach(c =>
            {
                if (addToGroup)
                {
                    c.Groups.Add(group);
                }
                else
                {
                    c.Groups.Remove(group);
                }
            });

            cmd.Items = contactsClones.Cast<object>().ToList();
            cmd.Execute();

        }
        void control_OnRemoveItems(object sender, DataEventMultiArgs<List<object>, BookItemType, bool> e)
        {

            DeleteContactOrGroupCmd cmd = factory.AppCommandFactory.ContactsControllerCommandFactory.GetDeleteContactOrGroupCmd();
            // Data3 selects the operation: true only removes the items from favourites, while
            // false deletes them through the delete command.
            if (e.Data3)
            {
                AddOrRemoveItemFromContacts(e.Data1, false);
            }
            else
            {
                cmd.ListOfItems = e.Data1;
                cmd.Execute();
            }
        }
        void control_OnAddItemsTo(object sender, DataEventMultiArgs<List<object>, BookItemType, Group> e)
        {
            AddNewContactOrGroupCmd cmd = factory.AppCommandFactory.ContactsControllerCommandFactory.GetAddNewContactCmd();
            bool notFoundInContacts = false;
            Contact cont = new Contact();
            // A single Contact that the current user does not have yet is treated as a new contact
            // to add, not as a favourite.
            if (e.Data1.Count == 1)
            {
                if (e.Data1.First() is Contact)
                {
                    notFoundInContacts = (!AppUser.Contacts.Contains(e.Data1.First() as Contact));
                    if (notFoundInContacts)
                    {
                        cont = e.Data1.First() as Contact;
                    }
                }
            }

            // Example: one contact already in AppUser.Contacts leaves the flag false, so with a
            // count of 1 it goes to favourites. An empty list or a single unknown contact takes
            // the new-item path instead.
            if (e.Data1.Count > 0 && !notFoundInContacts)
            {
                AddOrRemoveItemFromContacts(e.Data1, true);
            }
            else
            {
                // cont is still the empty Contact created above unless a single unknown contact
                // was passed in; the other item type creates a fresh Group.
                if (e.Data2 == BookItemType.CONTACT) { cmd.AddedItem = cont; }
                else { cmd.AddedItem = new Group(); }

                if (e.Data3 != null)
                {
                    // A target group is passed on only for new groups, and only when it is not a
                    // system group.
                    if (e.Data2 != BookItemType.CONTACT && e.Data3.System == false) { cmd.SelectedGroup = e.Data3; }
                }
                cmd.Execute();
            }
        }

        void control_OnEditItem(object sender, DataEventArgs<object> e)
        {
            EditContactOrGroupCmd cmd = factory.AppCommandFactory.ContactsControllerCommandFactory.GetEditContactOrGroupCmd();
            cmd.Item = e.Data;
            cmd.Execute();
        }


        //--------------------------CONSTRUCTORS---------------------------//
        internal PhoneCTIBookBoardController(IBookControlPhone bookControl, IBookWindow ctrl, CommandFactory fctr)
        {
            // The book control is placed into the window before events are hooked. A null window
            // skips this step and leaves GetUserControl returning null.
            if (ctrl != null)
                ctrl.SetBookUC(bookControl);

            this.bookControl = bookControl;
            control = ctrl;
            this.factory = fctr;
            EventsHook();
        }




        //-----------------------MODEL ACCESS------------------------------//

        internal override IWPFControl GetUserControl()
        {
            return control;
        }

        //----------------PUBLIC EVENTS-----------------//
        public event EventHandler<DataEventArgs<Contact>> OnEditContact;

        //---------------IBookBoardControllerPhone IMPLEMENTATION------------//
        public void RestoreState()
        {
            control.RestoreState();
        }

        public void SetVisibility(bool isVisible)
        {
            control.SetVisibility(isVisible);
        }

        public void SetMainVisibility(bool isVisible)
        {
            (control as BookWindow).SetMainVisibility(isVisible);
        }

        //---------------IBookBoardController IMPLEMENTATION------------//
        public void ServeBookBoardController(IBookBoardControllerCmd cmd)
        {
            // A null command is ignored; otherwise the command calls back into this controller.
            if (cmd != null)
            {
                cmd.VisitBookBoardController(this);
            }
        }

        public void UpdateAppUser(AppUser appUser)
        {
            // Replaces the user held by the book control, which also changes what the add handler
            // checks new contacts against.
            AppUser = appUser;
        }

        public void RefreshBook()
        {
            bookControl.RefreshGroupsList();
        }
    }
}
