/*
 * Connects a favorite-contacts dialog to the command layer. The constructor requires both the
 * dialog and the command factory and subscribes to the dialog's OnSelectedContacts. When that
 * event fires, the handler clones the chosen contacts, marks the clones as favourites in
 * AddToFavourites mode, adds the chosen group to each clone that lacks it, and saves them through
 * an update command. The remaining members forward restore, group refresh, AppUser and the
 * show-window request to the dialog. ServeFavoriteContactsController lets commands visit this
 * controller.
 */
using System.Collections.Generic;
using System.Linq;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;
using System;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    class PhoneCTIFavoriteContactsController : IFavoriteContactsControllerPhone

    {
        private IFavoriteContactsDialogPhone control = null;
        private CommandFactory cFactory = null;

        public PhoneCTIFavoriteContactsController(IFavoriteContactsDialogPhone control, CommandFactory cFactory)
        {
            if (control != null && cFactory != null)
            {
                this.control = control;
                this.cFactory = cFactory;
                // Hooked only after both fields are set, because the handler relies on cFactory.
                InitEventsHook();
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        private void InitEventsHook()
        {
            this.control.OnSelectedContacts += new EventHandler<QualaZo_II.Tools.DataEventMultiArgs<List<Contact>, Group, QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.AddContactsFromBookCmd.Mode>>(control_OnSelectedContacts);
        }

        void control_OnSelectedContacts(object sender, QualaZo_II.Tools.DataEventMultiArgs<List<Contact>, Group, QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.AddContactsFromBookCmd.Mode> e)
        {
            
            QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands.AddRemoveFromFavouritesCmd addRemovefavoritesCmd = 
                cFactory.AppCommandFactory.ContactsControllerCommandFactory.GetAddRemoveFromFavouritesCmd(); 
            
            QualaZo.Controller.ViewController.Commands.PhoneCTI.ContactsControllerCommands.UpdateContactOrGroupCmd updateContactOrGroupCmd = 
                cFactory.AppCommandFactory.ContactsControllerCommandFactory.GetUpdateContactOrGroupCmd();

            List<Contact> selectedContacts = e.Data1;
            List<Contact> contactsClones = new List<Contact>();

            Group selectedGroup = e.Data2;
            QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.AddContactsFromBookCmd.Mode mode = e.Data3;

            // A null or empty selection does nothing, and no update command runs.
            if (selectedContacts != null && selectedContacts.Count > 0)
            {
                // The favourite flag and groups below are set on clones made with Clone, not on
                // the contacts in the list the dialog passed.
                selectedContacts.ForEach(delegate(Contact contact)
                {
                    contactsClones.Add(contact.Clone() as Contact);
                });

                // Only AddToFavourites changes the clones here; any other mode leaves IsFavourite
                // as cloned.
                switch (mode)
                {
                    case QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.AddContactsFromBookCmd.Mode.AddToFavourites:
                        contactsClones.ForEach(contact => contact.IsFavourite = true);
                        break;
                }

                if (selectedGroup != null)
                {         
                    contactsClones.ForEach(delegate(Contact contact)
                    {
                        // The Contains check stops a group from being added twice: with selected
                        // group A, a clone in [A] stays [A], while one in [B] becomes [B, A].
                        if (!contact.Groups.Contains(selectedGroup))
                        {
                            contact.Groups.Add(selectedGroup);
                        }
                    });
                }
               
                
                // Items receives the clones as plain objects, cast one by one, before the update
                // command runs.
                updateContactOrGroupCmd.Items = contactsClones.Cast<object>().ToList();
                updateContactOrGroupCmd.Execute();
            }
        }

        public void RestoreState()
        {
            control.RestoreState();
        }

        public void RefreshGroupsList()
        {
            control.RefreshGroupsList();
        }

        public bool AddContactsFromBook(Group group, QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.AddContactsFromBookCmd.Mode mode)
        {
            // Opens the dialog with the requested mode and group and reports true without waiting
            // for any selection.
            control.ShowWindow(false, mode, group);
            return true;
        }


        public void ServeFavoriteContactsController(IFavoriteContactsControllerCmd cmd)
        {
            cmd.VisitFavoriteContactsController(this);
        }


        public AppUser AppUser
        {
            get
            {
                return control.AppUser;
            }
            set
            {
                control.AppUser = value;
            }
        }
    }
   
}
