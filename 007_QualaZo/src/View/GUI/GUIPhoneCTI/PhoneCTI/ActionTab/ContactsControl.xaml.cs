/*
 * Handles the user actions of a contacts panel in a phone UI: it binds routed commands for
 * calling, messaging, chat, contact and group editing, favourites and toolbar groups to handler
 * methods, and turns the search box text into a one-off Contact when no contact row is selected.
 * Most handlers do little work themselves. They check that a matching event has a subscriber and
 * raise it with the contact, group or list item taken from the command parameter, so the owning
 * code does the actual calling, saving or deleting. Two information popups exist, chosen by the
 * IsPeldavexStyle setting: a standard one that opens after a short delay on a background thread,
 * and a Peldavex one anchored to the clicked row. Group expansion state lives on the Group objects
 * in AppUser.Groups and is reported through DoOnSaveExpandStatus after each toggle.
 */
using Galrolia.Localization;
using QualaZo.QualaZo_II.Tools.Validators;
using QualaZo.QualaZo_II.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SeldaRix.Data;
using System.ComponentModel;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using System.Collections;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.QualaZo_II;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
	public partial class ContactsControl : UserControl, IContactsControlPhone, INotifyPropertyChanged
    {
        #region IContactsControlPhone Members

        /// <summary>
        /// Registers one CommandBinding per handled command, so commands raised from templates and
        /// menus inside this control reach these handlers. It must run before any of these commands
        /// are raised; until then the commands find no binding here and keep bubbling.
        /// MarkUnMarkFavorite and PeldavexAddDeleteGroupToToolbar are command members of this
        /// class, while the rest come from WPFCommands.
        /// </summary>
        private void InitCommandsHook()
        {
            //call
            CommandBindings.Add(new CommandBinding(WPFCommands.CallContact,
                                    new ExecutedRoutedEventHandler(DoOnCallConntact)));
            //SMS
            CommandBindings.Add(new CommandBinding(WPFCommands.SMSContact,
                                    new ExecutedRoutedEventHandler(DoOnSMSConntact)));
            //RemoteCom
            CommandBindings.Add(new CommandBinding(WPFCommands.ChatContact,
                                    new ExecutedRoutedEventHandler(DoOnChatConntact)));

            //Add Contact
            CommandBindings.Add(new CommandBinding(WPFCommands.AddContact,
                                    new ExecutedRoutedEventHandler(DoOnAddContact)));
            //Synchronize Contacts
            CommandBindings.Add(new CommandBinding(WPFCommands.SynchronizeContacts,
                                    new ExecutedRoutedEventHandler(DoOnSynchronizeContacts)));
            //Remove Contact
            CommandBindings.Add(new CommandBinding(WPFCommands.RemoveContact,
                                    new ExecutedRoutedEventHandler(DoOnRemoveConntact)));
            //Add Group
            CommandBindings.Add(new CommandBinding(WPFCommands.AddGroup,
                                    new ExecutedRoutedEventHandler(DoOnAddGroup)));

            //Remove Group
            CommandBindings.Add(new CommandBinding(WPFCommands.RemoveGroup,
                                    new ExecutedRoutedEventHandler(DoOnRemoveGroup)));

            //Edit Conntact
            CommandBindings.Add(new CommandBinding(WPFCommands.EditContact,
                                    new ExecutedRoutedEventHandler(DoOnEditConntact)));

            //EditGroup
            CommandBindings.Add(new CommandBinding(WPFCommands.EditGroup,
                                    new ExecutedRoutedEventHandler(DoOnEditGroup)));

            // RollupGroups has no handler of its own and reuses the same routine that collapses
            // all nodes.
            CommandBindings.Add(new CommandBinding(WPFCommands.RollupGroups,
                                    new ExecutedRoutedEventHandler(RollupAllNodesClick)));

            // The handler for this binding raises DoOnAddContactToGroup and then closes the groups
            // combo dropdown.
            CommandBindings.Add(new CommandBinding(WPFCommands.AddContactsToGroup,
                                    new ExecutedRoutedEventHandler(DoOnAddContactsToGroup)));

            //MarkUnMarkFavorite
            CommandBindings.Add(new CommandBinding(MarkUnMarkFavorite,
                                    new ExecutedRoutedEventHandler(DoOnMarkUnMarkFavorite)));

            // Clones the row's contact as private and hands the clone to AddContact, so it is
            // treated as a new contact.
            CommandBindings.Add(new CommandBinding(WPFCommands.CreatePrivateCopy,
                                    new ExecutedRoutedEventHandler(DoOnCreatePrivateCopy)));

            // Toolbar group command for the Peldavex style, bound like the others to an Executed
            // handler only.
            CommandBindings.Add(new CommandBinding(PeldavexAddDeleteGroupToToolbar,
                                    new ExecutedRoutedEventHandler(DoOnPeldavexAddDeleteGroupToToolbar)));
        }


        /// <summary>
        /// Starts a message conversation. If a contact row is selected, it defers to
        /// PerformMsgButtonClick. Otherwise, when the search text passes IsPhoneNumber, it builds a
        /// throwaway Contact whose Comment is the number and whose only phone is that number, and
        /// calls TalkWith with it. If neither condition holds, nothing happens.
        /// </summary>
        public void SendMessageAction()
        {
            Phone phone = new Phone() { Number = this.SearchBoxText };
            if (SelectedFirstItem != null && SelectedFirstItem.ItemType == ContactsListItemType.CONTACT)
            {
                PerformMsgButtonClick();
            }
            else if (phone.Number.IsPhoneNumber())
            {
                TalkWith(new Contact()
                             {
                                 Comment = phone.Number,
                                 Phones = new ObservableCollection<Phone>() { phone }
                             }, phone);
            }
        }

        /// <summary>
        /// Enter in the search box, with non-empty text, sends a message when Ctrl is held and
        /// places a call through CallAction otherwise. The event is always forwarded to
        /// PART_SearchBox_PreviewKeyDown subscribers afterwards, including for every other key.
        /// </summary>
        private void PART_SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            Phone phone = new Phone() { Number = this.SearchBoxText };

            if (!string.IsNullOrEmpty(phone.Number) && (e.Key == Key.Return || e.Key == Key.Return))
            {
                // Either Ctrl key switches Enter from calling to messaging.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // A selected contact row takes priority over the typed text, just as in
                    // SendMessageAction.
                    if (SelectedFirstItem != null && SelectedFirstItem.ItemType == ContactsListItemType.CONTACT)
                    {
                        PerformMsgButtonClick();
                    }
                    else
                    {
                        // Unlike SendMessageAction, the text is not checked with IsPhoneNumber
                        // here, so any non-empty text becomes the phone number of the ad-hoc
                        // contact.
                        TalkWith(new Contact()
                                     {
                                         Comment = phone.Number,
                                         Phones = new ObservableCollection<Phone>() { phone }
                                     }, phone);
                    }
                }
                else
                {
                    CallAction();
                }
            }

            // Forwarding happens after the call or message action has already run.
            if (this.PART_SearchBox_PreviewKeyDown != null)
                this.PART_SearchBox_PreviewKeyDown(this, e);
        }


        /// <summary>
        /// Calls the selected contact row if there is one. Otherwise it dials the search text
        /// through DoOnContactClick, wrapped in a one-phone contact marked Default, but only when
        /// that text passes IsPhoneNumber. This reads PART_SearchBox.Text directly, while the other
        /// methods use SearchBoxText.
        /// </summary>
        public void CallAction()
        {
            Phone phone = new Phone()
                              {
                                  Number = PART_SearchBox.Text,
                                  Default = true
                              };

            if (SelectedFirstItem != null && SelectedFirstItem.ItemType == ContactsListItemType.CONTACT)
            {
                DoOnContactClick(SelectedFirstItem.Contact);
            }
            else
            {
                if (phone.Number.IsPhoneNumber())
                {
                    // Comment is copied from phone.Comment, which this method never sets, so it
                    // holds whatever default Phone provides.
                    DoOnContactClick(new Contact()
                                         {
                                             Phones = new ObservableCollection<Phone>() { phone },
                                             Comment = phone.Comment
                                         });
                }
            }
        }

        /// <summary>
        /// Redials AppUser.LastDialed by raising DoOnAction directly with MakeCall. This bypasses
        /// DoOnContactClick, its own-number checks and the DoubleClickingAction setting. An empty
        /// LastDialed, or one that fails IsPhoneNumber, does nothing.
        /// </summary>
        public void Redial()
        {
            if (!string.IsNullOrEmpty(AppUser.LastDialed))
            {
                Phone phone = new Phone()
                                  {
                                      Number = AppUser.LastDialed,
                                      Default = true
                                  };

                if (phone.Number.IsPhoneNumber())
                {
                    DoOnAction(this, new DataEventMultiArgs<DoubleClickAction?, Contact>(DoubleClickAction.MakeCall,
                                                                                   new Contact()
                                                                                       {
                                                                                           Phones =
                                                                                               new ObservableCollection
                                                                                               <Phone>()
                                                                                                   {phone},
                                                                                           Comment = phone.Comment
                                                                                       }));
                }
            }
        }

        /// <summary>
        /// Raises DoOnSaveExpandStatus with a null payload, whereas OnExpandCollapseGroup passes
        /// AppUser.
        /// </summary>
        private void DoOnExitClik(object sender, ExecutedRoutedEventArgs e)
        {
            if (DoOnSaveExpandStatus != null)
            {
                DoOnSaveExpandStatus(sender, new DataEventArgs<object>(null));
            }
        }


        /// <summary>
        /// The command parameter is cast to Group, so a parameter that is not a Group reaches
        /// subscribers as null. The dropdown is closed whether or not the event was raised.
        /// </summary>
        public void DoOnAddContactsToGroup(object sender, ExecutedRoutedEventArgs e)
        {
            if (DoOnAddContactToGroup != null)
            {
                DoOnAddContactToGroup(sender, new DataEventArgs<Group>(e.Parameter as Group));
            }

            PART_GroupsCombo.IsDropDownOpen = false;
        }

        /// <summary>
        /// Only a ContactsListItem parameter with a non-null Contact is acted on. Any other
        /// parameter is ignored.
        /// </summary>
        public void DoOnCreatePrivateCopy(object sender, ExecutedRoutedEventArgs e)
        {
            Contact contact = e.Parameter is ContactsListItem && (e.Parameter as ContactsListItem).Contact != null
                                  ? (e.Parameter as ContactsListItem).Contact
                                  : null;
            if (contact != null)
            {
                AddContact(contact.CloneAsPrivate());
            }
        }
        /// <summary>
        /// Seeds a new contact from the search text. Text that passes numberValidation becomes its
        /// single phone number and Comment stays null. Any other text goes into Comment and Phones
        /// is left unset. For example, "+49 30 1234" gives Phones=[+49 30 1234], while "Sales desk"
        /// gives Comment="Sales desk" and no phones.
        /// </summary>
        public void DoOnAddContact(object sender, ExecutedRoutedEventArgs e)
        {
            String commentNumber = null;
            String number = null;
            if (numberValidation.Validate(this.PART_SearchBox.Text, null).IsValid)
            {
                number = this.PART_SearchBox.Text;
            }
            else
            {
                commentNumber = this.PART_SearchBox.Text;
            }

            Contact newContact = new Contact { Comment = commentNumber };
            // number is null whenever validation failed. IsEmpty is an extension call, so it still
            // runs on a null string and, in that case, keeps Phones from being created.
            if (!number.IsEmpty())
            {
                newContact.Phones = new ObservableCollection<Phone>();
                newContact.Phones.Add(new Phone { Number = number });
            }

            AddContact(newContact);
        }

        /// <summary>
        /// Follows the same steps as DoOnAddContact, but for a plain Click routed event instead of
        /// a command.
        /// </summary>
        public void DoOnAddContactClick(object sender, RoutedEventArgs e)
        {
            String commentNumber = null;
            String number = null;
            if (numberValidation.Validate(this.PART_SearchBox.Text, null).IsValid)
            {
                number = this.PART_SearchBox.Text;
            }
            else
            {
                commentNumber = this.PART_SearchBox.Text;
            }

            Contact newContact = new Contact { Comment = commentNumber };
            if (!number.IsEmpty())
            {
                newContact.Phones = new ObservableCollection<Phone>();
                newContact.Phones.Add(new Phone { Number = number });
            }

            AddContact(newContact);
        }

        /// <summary>
        /// The command parameter is ignored, and the whole job is left to SynchronizeContacts.
        /// </summary>
        private void DoOnSynchronizeContacts(object sender, ExecutedRoutedEventArgs e)
        {
            SynchronizeContacts();
        }

        /// <summary>
        /// The parameter may be a Group or a Contact, and any other parameter raises nothing. For
        /// either type, DoOnActionWithGroup gets the item, the inverse of its current IsFavourite
        /// and true. For example, a contact that is a favourite is sent as (contact, false, true),
        /// which asks to unmark it.
        /// </summary>
        private void DoOnMarkUnMarkFavorite(object sender, ExecutedRoutedEventArgs e)
        {

            // The Peldavex popup is closed before the favourite state changes.
            if (Properties.GalroliaSettings.Default.IsPeldavexStyle && PART_PeldavexInformationPopup != null && PART_PeldavexInformationPopup.IsOpen) PART_PeldavexInformationPopup.IsOpen = false;
            Group group = e.Parameter as Group;
            Contact contact = e.Parameter as Contact;
            CheckBox chkb = sender as CheckBox;

            // Whether the combo currently shows the Favourites header picks the branch below, and
            // both branches build their arguments from the item's IsFavourite.
            GroupsListItem selectedItem = PART_GroupsCombo.SelectedItem as GroupsListItem;

            if (group != null)
            {
                if (selectedItem != null && selectedItem.ItemType == GroupsListItemType.HEADER &&
                    selectedItem.Header.Type == GroupsListItem.HeaderItem.HeaderType.Favourite &&
                    (group.IsFavourite))
                {
                    DoOnActionWithGroup(this, new DataEventMultiArgs<object, bool, bool>(group, !group.IsFavourite, true));
                }
                else
                {
                    DoOnActionWithGroup(this, new DataEventMultiArgs<object, bool, bool>(group, !group.IsFavourite, true));
                }
            }
            else if (contact != null)
            {
                if (selectedItem != null && selectedItem.ItemType == GroupsListItemType.HEADER &&
                    selectedItem.Header.Type == GroupsListItem.HeaderItem.HeaderType.Favourite &&
                    (contact.IsFavourite))
                {
                    DoOnActionWithGroup(this, new DataEventMultiArgs<object, bool, bool>(contact, !contact.IsFavourite, true));
                }
                else
                {
                    DoOnActionWithGroup(this, new DataEventMultiArgs<object, bool, bool>(contact, !contact.IsFavourite, true));
                }

            }
        }

        #endregion
        #region AdditionalServices

        public void ActiveService(ContactService service)
        {
            if (service != null && service.IsOn)
            {
            }
            else
            {

            }
        }

        #endregion

        #region Contact Event handlers

        /// <summary>
        /// Proceeds only when the parameter is a Contact and DoOnContactWebInfoChanged has a
        /// subscriber. Marking the command handled stops it from routing further; otherwise it
        /// keeps bubbling to ancestor bindings.
        /// </summary>
        private void DoOnCallConntact(object sender, ExecutedRoutedEventArgs e)
        {
            Contact contact = e.Parameter as Contact;
            if (contact != null && DoOnContactWebInfoChanged != null)
            {
                DoOnContactClick(contact);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Expects a List&lt;object&gt; of exactly two entries: the Contact first and the number
        /// second. The number may be any object and is compared through ToString. The message is
        /// skipped when there is no app user contact or when the number equals the user's own
        /// number, so users cannot message themselves. The command is marked handled only when
        /// TalkWith runs.
        /// </summary>
        private void DoOnSMSConntact(object sender, ExecutedRoutedEventArgs e)
        {
            List<object> list = e.Parameter as List<object>;
            Contact contact = null;
            object numberToSMS = null;
            if (list != null && list.Count == 2)
            {
                contact = list[0] as Contact;
                numberToSMS = list[1];
            }
            if (contact != null && numberToSMS != null && AppUser.GetAppUserContact != null && numberToSMS.ToString() != AppUser.GetAppUserContact.Number)
            {
                TalkWith(contact, numberToSMS);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Chat uses TalkWith with no number, unlike the SMS path, which passes the chosen number.
        /// </summary>
        private void DoOnChatConntact(object sender, ExecutedRoutedEventArgs e)
        {
            Contact contact = e.Parameter as Contact;
            if (contact != null)
            {
                TalkWith(contact, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns true as soon as DoOnDeleteContact has been raised. True therefore means the
        /// deletion was requested, not confirmed, and the caller uses it as e.Handled.
        /// </summary>
        private bool RemoveContact(Contact contact)
        {
            bool isSuccessfull = false;
            if (DoOnDeleteContact != null && contact != null)
            {
                DoOnDeleteContact(this, new DataEventArgs<Contact>(contact));
                isSuccessfull = true;
            }
            return isSuccessfull;
        }

        #endregion

        #region Contact Event handlers

        private void DoOnRemoveConntact(object sender, ExecutedRoutedEventArgs e)
        {
            // As with favourites, the open Peldavex popup is closed before the item changes.
            if (Properties.GalroliaSettings.Default.IsPeldavexStyle && PART_PeldavexInformationPopup != null && PART_PeldavexInformationPopup.IsOpen) PART_PeldavexInformationPopup.IsOpen = false;
            // Handled mirrors whether a delete request was raised, so an unhandled removal keeps
            // routing.
            e.Handled = RemoveContact((e.Parameter as ContactsListItem).Contact);
        }

        #endregion

        #region Group Event Handlers

        /// <summary>
        /// Raises DoOnAddGroupInContacts with the localized text for "Add Group", then closes the
        /// groups dropdown whether or not anyone listened.
        /// </summary>
        public void DoOnAddGroup(object sender, ExecutedRoutedEventArgs e)
        {
            if (DoOnAddGroupInContacts != null)
            {
                DoOnAddGroupInContacts(this, new DataEventArgs<string>(I18N._("Add Group")));
            }
            PART_GroupsCombo.IsDropDownOpen = false;
        }
        /// <summary>
        /// Marked handled only when a Group parameter was actually passed to DoOnDeleteGroup.
        /// </summary>
        private void DoOnRemoveGroup(object sender, ExecutedRoutedEventArgs e)
        {
            Group group = e.Parameter as Group;
            if (DoOnDeleteGroup != null && group != null)
            {
                DoOnDeleteGroup(this, new DataEventArgs<Group>(group));
                e.Handled = true;
            }
        }

        #endregion

        #region Edit

        /// <summary>
        /// Passes the row's contact, the group of the row it was picked from, and all of
        /// AppUser.Groups.
        /// </summary>
        private void DoOnEditConntact(object sender, ExecutedRoutedEventArgs e)
        {
            if (Properties.GalroliaSettings.Default.IsPeldavexStyle && PART_PeldavexInformationPopup != null && PART_PeldavexInformationPopup.IsOpen) PART_PeldavexInformationPopup.IsOpen = false;
           ContactsListItem contactItem = e.Parameter as ContactsListItem;
            if (DoOnEditContact != null && contactItem!=null)
                {
                DoOnEditContact(this, new DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>(contactItem.Contact, contactItem.Group, AppUser.Groups));
            }
            // Set even when nothing was raised, so the edit command never routes past this
            // control.
            e.Handled = true;
        }

        /// <summary>
        /// Mirrors DoOnEditConntact for groups. It always marks the command handled and closes the
        /// groups dropdown afterwards.
        /// </summary>
        private void DoOnEditGroup(object sender, ExecutedRoutedEventArgs e)
        {
            Group group = e.Parameter as Group;
            if (DoOnEditGroupInContacts != null && group != null)
            {
                DoOnEditGroupInContacts(this, new DataEventArgs<Group>(group));
            }
            e.Handled = true;
            PART_GroupsCombo.IsDropDownOpen = false;
        }
        #endregion

        /// <summary>
        /// Forwards to RollupAllNodesClick with null event arguments, so that handler has to cope
        /// with a null e.
        /// </summary>
        private void DoOnExpandGroups(object sender, ExecutedRoutedEventArgs e)
        {
            RollupAllNodesClick(sender, null);
        }

        /// <summary>
        /// Besides reporting, this collapses any expanded group that has no contacts, so empty
        /// groups never count as expanded. It returns false when AppUser is null or has no groups.
        /// For example, group A (0 contacts, expanded) and group B (3 contacts, collapsed) leave A
        /// collapsed and return false.
        /// </summary>
        private bool CheckIsAnyNodeExpanded()
        {
            bool isAnyNodeExpanded = false;

            if (AppUser != null)
            {
                foreach (Group group in AppUser.Groups)
                {
                    if (group.Contacts.Count == 0 && group.IsExpanded)
                    {
                        group.IsExpanded = false;
                    }
                    if (group.IsExpanded)
                    {
                        isAnyNodeExpanded = true;
                    }
                }
            }

            return isAnyNodeExpanded;
        }


        #region Expand/Collapse Actions
        
        /// <summary>
        /// The sender is either the row's Border from the item template, reached through its
        /// TemplatedParent ListViewItem, or the ListViewItem itself. Contact rows and rows without
        /// children are ignored. A GROUP row toggles its Group. Other header rows toggle
        /// OtherContactsGroup when present, and Group otherwise.
        /// </summary>
        private void OnExpandCollapseGroup(object sender, MouseButtonEventArgs e)
        {
            ContactsListItem contactsListItem =null;
            if ((sender as Border) != null)
            {
                contactsListItem = ((sender as Border).TemplatedParent as ListViewItem).Content as ContactsListItem;
            }
            else if ((sender as ListViewItem) != null)
            {
                contactsListItem = (sender as ListViewItem).Content as ContactsListItem;
            }

            if (contactsListItem != null)
            {
                if (contactsListItem.ItemType != ContactsListItemType.CONTACT && contactsListItem.HasItems)
                {
                    if (contactsListItem.ItemType == ContactsListItemType.GROUP)
                    {
                        contactsListItem.Group.IsExpanded = !contactsListItem.Group.IsExpanded;
                        String searchText = SearchBoxText;
                        // A group expanded while the search box is empty is recorded in
                        // expandedGroupList. Collapsing does not remove it here, and expanding
                        // during a search is not recorded.
                        if (contactsListItem.Group.IsExpanded && SearchBoxText.Length==0)
                        {
                            expandedGroupList.Add(contactsListItem.Group);
                        }
                    }
                    else
                    {
                        if (contactsListItem.OtherContactsGroup != null)
                        {
                            contactsListItem.OtherContactsGroup.IsExpanded = !contactsListItem.OtherContactsGroup.IsExpanded;
                        }
                        else if (contactsListItem.Group != null)
                        {
                            contactsListItem.Group.IsExpanded = !contactsListItem.Group.IsExpanded;
                        }
                    }

                    // The list is rebuilt so the toggled group's children appear or disappear.
                    RefreshContactsList();
                }
            }
            // Raised on every call with AppUser as the payload, even when the click toggled
            // nothing.
            if (DoOnSaveExpandStatus != null)
            {
                DoOnSaveExpandStatus(sender, new DataEventArgs<object>(AppUser));
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies bindings that the named property changed. Nothing happens when there are no
        /// listeners.
        /// </summary>
        private void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region ButtonUI
        /// <summary>
        /// Closes the standard info popup and raises DoOnAction with the DoubleClickingAction
        /// setting, unless that would target the user's own number. With non-empty search text that
        /// differs from the user's number, or with no user contact at all, it is raised. Otherwise
        /// it is raised only when a user contact exists and its number differs from
        /// contact.DefaultNumberText. For example, with empty text and own number 100, a contact
        /// defaulting to 200 is acted on, but one defaulting to 100 is not.
        /// </summary>
        private void DoOnContactClick(Contact contact)
        {
            if (DoOnAction != null && contact != null)
            {
                if (PART_InformationPopup.IsOpen)
                {
                    PART_InformationPopup.IsOpen = false;
                }

                    if (!string.IsNullOrEmpty(this.SearchBoxText) &&
                        (AppUser.GetAppUserContact == null ||
                         (AppUser.GetAppUserContact != null &&
                          AppUser.GetAppUserContact.Number != this.SearchBoxText)))
                        DoOnAction(this,
                            new DataEventMultiArgs<DoubleClickAction?, Contact>(
                                QualaZo.Properties.GalroliaSettings.Default.DoubleClickingAction, contact));
                    else if (AppUser.GetAppUserContact != null &&
                             ((AppUser.GetAppUserContact == null ||
                               AppUser.GetAppUserContact.Number != contact.DefaultNumberText)))
                        DoOnAction(this,
                            new DataEventMultiArgs<DoubleClickAction?, Contact>(
                                QualaZo.Properties.GalroliaSettings.Default.DoubleClickingAction, contact));
            }
        }

        /// <summary>
        /// Raises DoOnAction with a null action and a bare contact that carries only Comment and
        /// SelectedNumber.
        /// </summary>
        private void CallNumber(string comment, string number)
        {
            if (DoOnAction != null)
            {
                DoOnAction(this,
                    new DataEventMultiArgs<DoubleClickAction?, Contact>(null,
                                                                        new Contact()
                                                                            {
                                                                                Comment = comment,
                                                                                SelectedNumber = number
                                                                            }));
            }
        }

        #endregion
        
        /// <summary>
        /// Passes ConferenceContacts and the sender's Tag text to DoOnBeginConference. The sender
        /// must be a FrameworkElement whose Tag is set.
        /// </summary>
        public void ConfBegin(object sender, RoutedEventArgs e)
        {
            if (DoOnBeginConference != null)
            {
                DoOnBeginConference(this, new DataEventMultiArgs<ObservableCollection<ContactsListItem>, string>(ConferenceContacts, (sender as FrameworkElement).Tag.ToString()));
            }
            // Scrolling is queued at ApplicationIdle so the popup content is laid out first. The
            // last ScrollViewer found under the Peldavex popup is then scrolled to its right end.
            // This happens only when the stack panel holds ContactsListItem children.
            this.Dispatcher.BeginInvoke(new Action(
                                                delegate
                                                    {
                                                        // The guard reads PopUpPopupStackPanel, while the
                                                        // scroll acts on the Peldavex popup's content.
                                                        if(PopUpPopupStackPanel.Children.OfType<ContactsListItem>().Any())
                                                        {
                                                            IEnumerable<object> b = PART_PeldavexInformationPopup.Child.FindDescendantsAndSelf(typeof(ScrollViewer));
                                                            ScrollViewer s = b.Last() as ScrollViewer;
                                                            s.ScrollToRightEnd();

                                                        }

                                                    }
                                                ), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Closes only the popup that belongs to the current style, and leaves the other one as it
        /// is.
        /// </summary>
        private void CloseInfoClick(object sender, RoutedEventArgs e)
        {
            if (Properties.GalroliaSettings.Default.IsPeldavexStyle)
            {
                if (PART_PeldavexInformationPopup.IsOpen)
                {
                    PART_PeldavexInformationPopup.IsOpen = false;
                }
            }
            else
            {
                if (PART_InformationPopup.IsOpen)
                {
                    PART_InformationPopup.IsOpen = false;
                }
            }
        }
        /// <summary>
        /// Like CloseInfoClick, but in standard style it also aborts a pending ClickThread, so a
        /// delayed open started by InfoClick cannot reopen the popup just closed.
        /// </summary>
        private void CloseInfoClick2(object sender, RoutedEventArgs e)
        {
            if (Properties.GalroliaSettings.Default.IsPeldavexStyle)
            {
                if (PART_PeldavexInformationPopup.IsOpen)
                {
                    PART_PeldavexInformationPopup.IsOpen = false;
                }
            }
            else
            {
                if (PART_InformationPopup.IsOpen)
                {
                    PART_InformationPopup.IsOpen = false;
                }

                if (ClickThread != null && ClickThread.IsAlive)
                {
                    ClickThread.Abort();
                    ClickThread = null;
                }
            }
        }

        /// <summary>
        /// Opening a context menu closes the info popup and cancels any pending delayed open, in
        /// either style.
        /// </summary>
        private void ContextMenuOpens(object sender, RoutedEventArgs e)
        {
            CloseInfoClick(sender, e);
            if (ClickThread != null && ClickThread.IsAlive)
            {
                ClickThread.Abort();
                ClickThread = null;
            }
        }

        /// <summary>
        /// Scrolling the mouse wheel does the same as opening a context menu: close the popup and
        /// cancel the delayed open.
        /// </summary>
        private void CloseInfo(object sender, MouseWheelEventArgs e)
        {
            CloseInfoClick(sender, e);
            if (ClickThread != null && ClickThread.IsAlive)
            {
                ClickThread.Abort();
                ClickThread = null;
            }
        }

        /// <summary>
        /// Closes the Peldavex popup and unchecks the toggle that opened it, so the toggle state
        /// stays in step with the popup.
        /// </summary>
        private void InfoClick2(object sender, RoutedEventArgs e)
        {
            if (PART_PeldavexInformationPopup.IsOpen)
            {
                PART_PeldavexInformationPopup.IsOpen = false;
            }
            if (lastSelectedToggleButton != null) lastSelectedToggleButton.IsChecked = false;
        }

        /// <summary>
        /// If the Peldavex popup is open, it is closed and its toggle unchecked first. The popup is
        /// then reopened for the row under the nearest Grid ancestor of the sender.
        /// </summary>
        private void OpenContactsInfo(object sender, MouseButtonEventArgs e)
        {
            if (PART_PeldavexInformationPopup.IsOpen)
            {
                PART_PeldavexInformationPopup.IsOpen = false;
                if (lastSelectedToggleButton != null) lastSelectedToggleButton.IsChecked = false;

                var popContact = PART_PeldavexInformationPopup.DataContext as ContactsListItem;
                var senderContact = ((FrameworkElement)sender).DataContext as ContactsListItem;
                // Clicking the contact whose Peldavex popup is already open only closes it, so the
                // click toggles. Contacts are compared by Id, not by list item instance.
                if (popContact != null && senderContact != null && popContact.Contact.Id == senderContact.Contact.Id)
                    return;
            }

            // The Grid's DataContext, not the sender's, becomes the popup's data.
            var grid = FindAnchestor<Grid>((DependencyObject)sender);
            OpenContactsInfoBox(grid.DataContext, e);
        }

        /// <summary>
        /// The popup is closed, given the new data and anchor, then opened again, so it shows the
        /// new row's data. It anchors to the nearest Border above the clicked element.
        /// </summary>
        private void OpenContactsInfoBox(object dataContext, RoutedEventArgs e)
        {
            Popup popup = PART_PeldavexInformationPopup;
            popup.IsOpen = false;
            popup.DataContext = dataContext;
            Border parent = FindAnchestor<Border>((DependencyObject)e.OriginalSource);//Border
            popup.PlacementTarget = parent;
            // Stored so later closes can uncheck it. This is null when the click did not come from
            // a ToggleButton.
            lastSelectedToggleButton = e.OriginalSource as System.Windows.Controls.Primitives.ToggleButton;
            popup.IsOpen = true;
        }

        /// <summary>
        /// Leaves conference mode and clears the conference id. ConferenceContacts is not touched
        /// here.
        /// </summary>
        public void CloseConferenceClick(object sender, RoutedEventArgs e)
        {
            IsConference = false;
            IDOfCreatedConference = null;
        }
        /// <summary>
        /// In standard style, the popup is placed at the toggle and its open state follows
        /// IsChecked, with null meaning closed. If the window's Left is at least the popup body
        /// width, the popup is shifted left by that width; otherwise it is shifted right by the
        /// window width minus 20. For example, a 300-wide body with Left 500 gives -300, while Left
        /// 100 and Width 400 give 380.
        /// </summary>
        private void InfoClick(object sender, RoutedEventArgs e)
        {
            ToggleButton buttton = sender as ToggleButton;
            if (buttton != null)
            {
                // In Peldavex style the info toggle places a MakeCall action for the row's contact
                // instead of showing a popup.
                if (Properties.GalroliaSettings.Default.IsPeldavexStyle)
                {
                    bool show = true;
                    var contactsListItem = ((FrameworkElement)sender).DataContext as ContactsListItem;
                    if (contactsListItem != null)
                        {
                            Contact contact = contactsListItem.Contact;
                            if (this.DoOnAction != null && contact != null)
                            {
                                if (PART_InformationPopup.IsOpen)
                                {
                                    PART_InformationPopup.IsOpen = false;
                                }
                                this.DoOnAction(this, new DataEventMultiArgs<DoubleClickAction?, Contact>(DoubleClickAction.MakeCall, contact));
                            }
                        }
                }
                else
                {
                    Popup popup = PART_InformationPopup;
                    popup.DataContext = buttton.DataContext;
                    popup.PlacementTarget = sender as UIElement;
                    Window window = Window.GetWindow(sender as DependencyObject);
                    popup.IsOpen = buttton.IsChecked.HasValue ? buttton.IsChecked.Value : false;
                    double wid = Part_PopupBody.ActualWidth;
                    if (window != null)
                    {
                        if (window.Left >= wid)
                        {
                            popup.HorizontalOffset = -wid;
                        }
                        else
                        {
                            popup.HorizontalOffset = window.Width - 20;
                        }
                    }
                    popup.IsOpen = buttton.IsChecked.HasValue ? buttton.IsChecked.Value : false;
                }
            }
        }

        /// <summary>
        /// Tells single clicks from double clicks on a row's Border in standard style. In
        /// conference mode it first runs CheckConferenceClick, and in Peldavex style that is the
        /// only thing it does. A single click shows the info popup after a short delay. A double
        /// click performs the contact action instead.
        /// </summary>
        private void InfoClick(object sender, MouseButtonEventArgs e)
        {
            if (IsConference)
            {
                CheckConferenceClick(sender, null);
            }
            if (Properties.GalroliaSettings.Default.IsPeldavexStyle)
            {
            }
            else
            {

                Border parent = sender as Border;
                // A click counts as a double click when it comes within 450 ms of the recorded
                // click on the same row (same DataContext and anchor as the popup). ClikedTime is
                // not reset in this branch. So with a first click at 0 ms, clicks at 300 ms and
                // 400 ms both fire the action, while a click at 500 ms starts the single-click
                // path again.
                if (ClikedTime.HasValue && (DateTime.Now - ClikedTime.Value).TotalMilliseconds <= 450
                    && ((PART_InformationPopup.DataContext == parent.DataContext && PART_InformationPopup.PlacementTarget == (sender as UIElement))))
                {
                    if (ClickThread != null && ClickThread.IsAlive)
                    {
                        ClickThread.Abort();
                        ClickThread = null;
                    }
                    if (parent != null)
                    {
                        ContactsListItem contactsListItem = parent.DataContext as ContactsListItem;
                        if (contactsListItem != null && contactsListItem.ItemType == ContactsListItemType.CONTACT)
                        {
                            DoOnContactClick(contactsListItem.Contact);
                        }
                    }

                }
                else
                {
                    // Each single click restarts the timer and cancels the delayed open of the
                    // previous click, so only the latest click can open the popup.
                    ClikedTime = DateTime.Now;
                    if (ClickThread != null && ClickThread.IsAlive)
                    {
                        ClickThread.Abort();
                        ClickThread = null;
                    }
                    if (parent != null)
                    {
                        // The popup is pointed at this row now, so that the delayed check and the
                        // double-click test can recognise it.
                        PART_InformationPopup.DataContext = parent.DataContext;
                        PART_InformationPopup.PlacementTarget = sender as UIElement;

                        // The 100 ms wait runs on a separate thread. The popup is only touched
                        // back on the UI thread through the Dispatcher, which WPF requires for its
                        // elements.
                        ClickThread = new Thread(() =>
                        {
                            Thread.Sleep(100);
                            this.Dispatcher.BeginInvoke(new Action(
                                                 delegate
                                                 {

                                                     // If the popup is still aimed at this row and
                                                     // closed, it is opened. If it is open for any row,
                                                     // it is retargeted to this one. If it is closed and
                                                     // aimed elsewhere, nothing happens.
                                                     if ((PART_InformationPopup.DataContext == parent.DataContext && PART_InformationPopup.PlacementTarget == (sender as UIElement)) &&
                                                          (!PART_InformationPopup.IsOpen))
                                                     {
                                                         PART_InformationPopup.DataContext = parent.DataContext;
                                                         PART_InformationPopup.PlacementTarget = sender as UIElement;
                                                         PART_InformationPopup.IsOpen = !PART_InformationPopup.IsOpen;
                                                         // The info content is prepared from
                                                         // SelectedFirstItem, not from the clicked row's
                                                         // item.
                                                         if (SelectedFirstItem != null && SelectedFirstItem.ItemType == ContactsListItemType.CONTACT)
                                                         {
                                                             PrepareInfoPopup(SelectedFirstItem.Contact);
                                                         }
                                                     }
                                                     else if (PART_InformationPopup.IsOpen)
                                                     {

                                                         PART_InformationPopup.PlacementTarget = sender as UIElement;
                                                         PART_InformationPopup.DataContext = parent.DataContext;
                                                         if (SelectedFirstItem != null && SelectedFirstItem.ItemType == ContactsListItemType.CONTACT)
                                                         {
                                                             PrepareInfoPopup(SelectedFirstItem.Contact);
                                                         }
                                                     }
                                                 }),
                                            System.Windows.Threading.DispatcherPriority.Input, null);
                        });
                        ClickThread.Start();
                    }
                }
            }
        }
    }
}
