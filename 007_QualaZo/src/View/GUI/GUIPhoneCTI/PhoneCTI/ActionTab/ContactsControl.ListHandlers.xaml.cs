/// <summary>Plik reprezentuje kontrolkę, która służy do przechowywania listy kontaktów w folderze.</summary>

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Diagnostics;
using System.ComponentModel;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Properties;
using System.Windows.Media.Animation;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Model.ModelApi.Storage.Book;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public partial class ContactsControl : UserControl, IContactsControlPhone, IWPFControl, IUIControl, INotifyPropertyChanged
    {

        #region IWPFControl Members

        /// <summary>
        /// Zmiana wyświetlania wszystkich gałęzi - roziniecie lub schwnięcie.
        /// </summary>
        public event EventHandler<DataEventArgs<Boolean>> OnChangeExpandEvent;

        /// <summary>
        /// SMSContacts click event
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> OnSMSRecord;

        /// <summary>Akcja przypisania/odpisania użytkownika do konferencji.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        public void CheckConferenceClick(object sender, RoutedEventArgs e)
        {
            
            // The first conference click on a contact or group switches the control into
            // conference mode. EnableConference is raised only on that switch; later clicks skip
            // this block and only toggle membership.
            if (!IsConference)
            {
                IsConference = true;
                if (EnableConference != null)
                {
                    EnableConference(this, EventArgs.Empty);
                }
            }

            // This replaces ConferenceContacts with a new collection holding only items whose
            // Contact.InConference is true. Code that kept a reference to the previous instance
            // does not see changes made after this line. The same filter runs again at the end of
            // the method.
            if ( ConferenceContacts != null && ConferenceContacts.Count > 0)
            {
                ConferenceContacts = new ObservableCollection<ContactsListItem>(ConferenceContacts.Where(c => c.Contact.InConference == true));
            }

            //po naciśnięciu na konferencje
            FrameworkElement fe = sender as FrameworkElement;

            // The clicked element's DataContext decides the path. A ContactsListItem of type
            // CONTACT toggles one contact. A GROUP item or a GroupsListItem toggles every contact
            // of its group. Any other DataContext changes nothing, and the method only re-filters
            // and raises the event.
            if (fe != null)
            {
                if (fe.DataContext is ContactsListItem || fe.DataContext is GroupsListItem)
                {
                    ContactsListItem con = fe.DataContext as ContactsListItem;
                    if(con == null)
                        con = fe.DataContext as GroupsListItem;
                    if (con != null && con is ContactsListItem && (con as ContactsListItem).ItemType == ContactsListItemType.CONTACT)
                    {
                        // A contact with Id 0 that has phones is toggled by phone-number matches
                        // in ConferenceContacts, not by its own InConference flag. If no entry
                        // matches all its numbers, the item is added and flagged. Otherwise every
                        // matching entry is unflagged and removed.
                        if ((con as ContactsListItem).Contact.Id == 0 && (con as ContactsListItem).Contact.Phones != null)
                        {
                            var findFirstOrDefault = ConferenceContacts.Where(c => c.Contact.CompareByAllPhoneNumber((con as ContactsListItem).Contact));
                            if (findFirstOrDefault.Count() == 0)
                            {
                                ConferenceContacts.Add(con as ContactsListItem);
                                (con as ContactsListItem).Contact.InConference = true;

                                if (AppUser != null)
                                    AppUser.SwitchInConferenceFlag((con as ContactsListItem).Contact, true);
                            }
                            else
                            {

                                // findFirstOrDefault is a deferred query over ConferenceContacts.
                                // Removing entries while enumerating it would raise an
                                // InvalidOperationException for a modified collection, so the
                                // matches are copied to a separate collection first.
                                var cons = new ObservableCollection<ContactsListItem>();

                                foreach (var item in findFirstOrDefault)
                                {
                                    var conList = item;

                                    cons.Add(conList);
                                }

                                foreach (var conList in cons)
                                {
                                    var consEl = conList;

                                    consEl.Contact.InConference = false;

                                    ConferenceContacts.Remove(consEl);
                                }

                                if (AppUser != null)
                                    AppUser.SwitchInConferenceFlag((con as ContactsListItem).Contact, false);
                            }
                        }
                        else
                        {
                            // A stored contact (non-zero Id, or no phone list) is toggled by its
                            // InConference flag. A contact not yet in the conference is flagged
                            // and reported to AppUser. It is then added only if no existing entry
                            // matches all its phone numbers.
                            if (!(con as ContactsListItem).Contact.InConference)
                            {
                                (con as ContactsListItem).Contact.InConference = true;

                                if (AppUser != null)
                                    AppUser.SwitchInConferenceFlag((con as ContactsListItem).Contact, true);

                                // This guard prevents duplicates. A contact already present
                                // through a group, even as a different ContactsListItem instance,
                                // is matched by phone numbers and not added a second time.
                                var countOfConferenceMembers = ConferenceContacts.Where(c => c.Contact.CompareByAllPhoneNumber((con as ContactsListItem).Contact));

                                if (countOfConferenceMembers.Count() == 0)
                                {
                                    ConferenceContacts.Add(con as ContactsListItem);
                                }
                            }
                            else
                            {
                                (con as ContactsListItem).Contact.InConference = false;

                                // Removing a contact clears its flag and removes every entry that
                                // matches its phone numbers. That includes copies added through a
                                // group.
                                var conEl = (con as ContactsListItem);

                                if (AppUser != null)
                                    AppUser.SwitchInConferenceFlag(conEl.Contact, false);

                                var cons = new ObservableCollection<ContactsListItem>();

                                // The matches are buffered before removal for the same reason as
                                // above: the Where query enumerates the collection being changed.
                                foreach (var item in ConferenceContacts.Where(c => c.Contact.CompareByAllPhoneNumber((con as ContactsListItem).Contact)))
                                {
                                    var conList = item;

                                    cons.Add(conList);
                                }

                                foreach (var conList in cons)
                                {
                                    var consEl = conList;

                                    ConferenceContacts.Remove(consEl);
                                }

                                // A group marked InConference is unmarked once none of its
                                // contacts is still in the conference. For example, removing the
                                // last flagged member of a group clears that group's flag. The
                                // list is rebuilt only when at least one group changed.
                                var refreshGroups = false;

                                foreach (var group in AppUser.Groups)
                                {
                                    if (group.InConference)
                                    {
                                        if (group.Contacts.Where(cont => cont.InConference == true).Count() == 0)
                                        {
                                            group.InConference = false;
                                            refreshGroups = true;
                                        }
                                    }
                                }

                                if (refreshGroups)
                                {
                                    RefreshContactsList();
                                }
                            }
                        }
                    }
                    else if (con is ContactsListItem && (con as ContactsListItem).ItemType == ContactsListItemType.GROUP || con is GroupsListItem)
                    {
                        // The group is taken from whichever item type was clicked. A null group
                        // makes the click a no-op apart from the final filtering.
                        var group = con is ContactsListItem ? (con as ContactsListItem).Group : con is GroupsListItem ? (con as GroupsListItem).Group : null;
                        if (group != null)
                        {
                            // Enabling a group builds a fresh ContactsListItem for each member,
                            // with no group and a zero Peldavex position. A member is added and
                            // flagged only when no existing entry matches all its phone numbers.
                            // SwitchInConferenceFlag is still called for every member.
                            if (!group.InConference)
                            {
                                group.InConference = true;

                                foreach (var contact in group.Contacts)
                                {
                                    var con2 = new ContactsListItem()
                                    {
                                        Group = null,
                                        Contact = contact,
                                        PeldavexPosition = new PeldavexContactPosition()
                                        {
                                            Y = 0,
                                            X = 0,
                                            IdContact = contact.Id
                                        }
                                    };

                                    if (AppUser != null)
                                        AppUser.SwitchInConferenceFlag(contact, true);

                                    if (ConferenceContacts.Where(cc => cc.Contact.CompareByAllPhoneNumber(con2.Contact)).Count() == 0)
                                    {
                                        contact.InConference = true;

                                        ConferenceContacts.Add(con2);
                                    }
                                }

                                RefreshContactsList();
                            }
                            else
                            {
                                // Disabling a group clears the flag of every member and removes
                                // all entries matching each member's phone numbers. This happens
                                // whether a member was added through the group or individually.
                                group.InConference = false;

                                foreach (var contact in group.Contacts)
                                {
                                    var con2 = new ContactsListItem()
                                    {
                                        Group = null,
                                        Contact = contact,
                                        PeldavexPosition = new PeldavexContactPosition()
                                        {
                                            Y = 0,
                                            X = 0,
                                            IdContact = contact.Id
                                        }
                                    };
                                    con2.Contact.InConference = false;

                                    // This buffer is needed because the Where query below
                                    // enumerates ConferenceContacts, which is modified in the next
                                    // loop.
                                    var bufferList = new ObservableCollection<ContactsListItem>();

                                    if (AppUser != null)
                                        AppUser.SwitchInConferenceFlag(con2.Contact, false);

                                    foreach (var c in ConferenceContacts.Where(cc => cc.Contact.CompareByAllPhoneNumber(con2.Contact)))
                                    {
                                        bufferList.Add(c);
                                    }

                                    foreach (var c in bufferList)
                                    {
                                        var conLst = c;

                                        ConferenceContacts.Remove(conLst);
                                    }
                                }

                                RefreshContactsList();
                            }
                        }
                    }
                }
            }
            
            // The second filter drops every entry whose contact flag was cleared during this
            // click. ConferenceContactsChange then receives the resulting collection together with
            // TypeOfConference.
            if (ConferenceContacts != null && ConferenceContacts.Count > 0)
            {
                ConferenceContacts = new ObservableCollection<ContactsListItem>(ConferenceContacts.Where(c => c.Contact.InConference == true));
            }

            if (ConferenceContactsChange != null)
                ConferenceContactsChange(this, new DataEventMultiArgs<ObservableCollection<ContactsListItem>,string>(ConferenceContacts, TypeOfConference));
        }

        private void PART_ConfMoreButton_Checked(object sender, RoutedEventArgs e)
        {
            
            ToggleButton tog = sender as ToggleButton;

            if (tog != null)
            {
            }
        }

       /// <summary>
        /// на событие закрытия попап-меню
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void PART_ConfPopup_Closed(object sender, EventArgs e)
        {
            // When the conference popup closes, the ToggleButton it is placed on is unchecked.
            // This keeps the button's state in step with the popup.
            ToggleButton toggle = ((sender as Popup).PlacementTarget as ToggleButton);
            if (toggle != null)
            {
                toggle.IsChecked = false;
            }
        }

        #region Records functionality

        /// <summary>
        /// A mouse-down on a group row is treated as a conference click, but only while conference
        /// mode is already on. The event args are passed as null, which CheckConferenceClick does
        /// not read. That method resolves the group from the item's DataContext.
        /// </summary>
        private void OnMouseOnRecordDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;

            if (item != null && item.Content != null && item.Content is ContactsListItem && (item.Content as ContactsListItem).ItemType == ContactsListItemType.GROUP)
            {
                if (IsConference)
                {
                    CheckConferenceClick(sender, null);
                }
            }
        }

        #endregion

        /// <summary>Akcja zwijania i rozwijania gałęzi.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        public void RollupAllNodesClick(Object sender, RoutedEventArgs e)
        {
            // The expansion state is inverted for all nodes. If any node is expanded the tree
            // collapses, otherwise it expands.
            ExpandTree(!IsAnyNodeExpanded, false, true);
        }

        /// <summary>Akcja edycji kontaktu.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        public void EditContactClick(Object sender, RoutedEventArgs e)
        {
            // Only a Label whose DataContext is a ContactsListItem triggers editing. EditContact
            // receives the contact, the group the row belongs to, and all of AppUser's groups.
            if (sender is System.Windows.Controls.Label && (sender as System.Windows.Controls.Label).DataContext is ContactsListItem)
            {
                ContactsListItem selectedObj = (sender as System.Windows.Controls.Label).DataContext as ContactsListItem;
                if (EditContact != null && selectedObj != null)
                {
                    EditContact(this, new DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>(selectedObj.Contact, selectedObj.Group, AppUser.Groups));
                }
            }
        }

        /// <summary>Akcja zapisywania wybranych kontaktów do grupy.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        public void SaveAsAGroupClick(Object sender, RoutedEventArgs e)
        {

            // SaveAsGroup carries no data. Its handler has to determine which contacts to group.
            if (SaveAsGroup != null)
            {
                SaveAsGroup(this, EventArgs.Empty);
            }
        }

        /// <summary>Akcja Quick SMS dla numeru ustawionego na kontakcie.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        public void SendSMSToDefaultNumber(Object sender, RoutedEventArgs e)
        {
            // When the information popup is open, ContextMenuOpens is called with the same sender
            // and args before the target is resolved.
            if (PART_InformationPopup.IsOpen)
            {
                ContextMenuOpens(sender, e);
            }
            ContactsListItem selectedObj = null;
            string tag = string.Empty;
            // The sender's Tag chooses the channel ("SMS", "IM" or anything else). A Button or a
            // Label can start the action. For any other sender the row stays null and nothing is
            // sent.
            if (sender is Button)
            {
                selectedObj = (sender as Button).DataContext as ContactsListItem;
                tag = (sender as Button).Tag.ToString();
            }
            else if (sender is Label)
            {
                selectedObj = (sender as Label).DataContext as ContactsListItem;
                tag = (sender as Label).Tag.ToString();
            }

            if (selectedObj != null)
            {
                Object phone = null;
                // For "SMS" the target starts as the first Phone object and is replaced by the
                // contact's Number string when that is non-empty. For example, phones [p1] with
                // Number "123" sends to "123". For "IM" the target is the IM string. Every other
                // case uses Number, which may be empty.
                if (tag == "SMS" && selectedObj.Contact.Phones.Count > 0)
                {
                    phone = selectedObj.Contact.Phones.First();

                    if (!String.IsNullOrEmpty(selectedObj.Contact.Number))
                        phone = selectedObj.Contact.Number;
                }
                else if (tag == "IM" && !String.IsNullOrEmpty(selectedObj.Contact.IM))
                {
                    phone = selectedObj.Contact.IM;
                }
                else
                {
                    phone = selectedObj.Contact.Number;
                }
                // The target passed on is either a Phone object or a string, and SendSMS forwards
                // it unchanged.
                SendSMS(selectedObj.Contact, phone);
            }
        }

        /// <summary>Akcja wysłania wiadomości SMS.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        public void SendMessageClick(Object sender, RoutedEventArgs e)
        {
            // The Peldavex popup is closed before opening another window, so it does not remain on
            // top.
            if (GalroliaSettings.Default.IsPeldavexStyle && PART_PeldavexInformationPopup != null && PART_PeldavexInformationPopup.IsOpen)
                PART_PeldavexInformationPopup.IsOpen = false;
            // In this menu the DataContext is the Contact itself, not a ContactsListItem. The
            // message always goes to the contact's Number.
            Contact sms = (sender as MenuItem).DataContext as Contact;
            if (sms != null)
            {
                SendSMS(sms, sms.Number);
            }
        }

        /// <summary>Akcja wyświetlenia historii wiadomości SMS.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        private void OnHistory(Object sender, EventArgs e)
        {
            // The Peldavex information popup is closed first, as in the other menu actions.
            // OnSMSRecord then receives the contact whose message history is requested.
            if (GalroliaSettings.Default.IsPeldavexStyle && PART_PeldavexInformationPopup != null && PART_PeldavexInformationPopup.IsOpen)
                PART_PeldavexInformationPopup.IsOpen = false;
            Contact contact = (sender as MenuItem).DataContext as Contact;
            if (contact != null)
            {
                OnSMSRecord(this, new DataEventArgs<Contact>(contact));
            }
        }

        /// <summary>
        /// Dodawanie, lub usuwanie numeru telefonu z historii wiadomości.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWatch(object sender, EventArgs e)
        {
            if (GalroliaSettings.Default.IsPeldavexStyle && PART_PeldavexInformationPopup != null && PART_PeldavexInformationPopup.IsOpen)
                PART_PeldavexInformationPopup.IsOpen = false;
            // The contact is read either directly from the DataContext or from a ContactsListItem
            // DataContext. WatchEvents is toggled: any non-null value becomes null, and null
            // becomes 0.
            var info = sender as FrameworkElement;
            Contact c = null;

            if (info != null)
            {
                c = info.DataContext as Contact;

                if (c == null)
                {
                    if (info.DataContext is ContactsListItem)
                    {
                        c = (info.DataContext as ContactsListItem).Contact;
                    }
                }
            }

            if (c != null)
            {
                if (c.WatchEvents != null)
                    c.WatchEvents = null;
                else
                    c.WatchEvents = 0;
            }
        }

        /// <summary>
        /// Wysyłanie żądań omogliwiających dodawanie użytkowników do subskrypcji i powiadomienia na socialbook
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnXMPPSubscribeChangeRequest(object sender, EventArgs e)
        {
            // SubscribeChangeRequest receives the original MenuItem as sender. The contact it
            // carries is null when the DataContext is not a Contact.
            if (sender as MenuItem != null)
            {
                var contact = (sender as MenuItem).DataContext as Contact;

                if (SubscribeChangeRequest != null)
                    SubscribeChangeRequest(sender, new DataEventArgs<Contact>(contact));
            }
        }

        /// <summary>Akcja połączenia.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        private void OnCallToNumberClick(object sender, RoutedEventArgs e)
        {
            
            // The call uses the phone item's comment and number. A menu item without a PhoneItem
            // DataContext does nothing.
            PhoneItem item = (sender as MenuItem).DataContext as PhoneItem;
            if (item != null)
            {
                CallNumber(item.ContactComment, item.Number);
            }
        }

        #region FindPopup And SubPopup closers

        /// <summary>Akcja kliknięcia w listę numerów telefonu.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        private void OnPhonesListClick(object sender, MouseButtonEventArgs e)
        {
            if (GalroliaSettings.Default.IsPeldavexStyle && PART_PeldavexInformationPopup != null && PART_PeldavexInformationPopup.IsOpen)
                PART_PeldavexInformationPopup.IsOpen = false;

            // The number comes from the clicked Phone when the row holds one. Otherwise it falls
            // back to the main number of the contact owning the list, wrapped in an internal
            // PhoneItem with index 0. Only that fallback sets contactComment, so a call made from
            // a Phone row passes a null comment.
            ListViewItem selItem = sender as ListViewItem;
            Phone phone = selItem != null ? selItem.Content as Phone : null;

            var phoneItem = default(PhoneItem);

            string phoneNumber = null;

            ListView context = null;
            string contactComment = null;
            Contact contact = null;
            System.Windows.Controls.Primitives.Popup fatherPopup = null;

            // Locating the parent ListView and Popup is wrapped in a catch-all. A failed lookup
            // leaves them null, and the click then performs no action.
            try
            {
                // Context from Common list
                context = VisualParent.FindParent<ListView>(selItem);

                contact = context != null && context.DataContext is ContactsListItem ? (context.DataContext as ContactsListItem).Contact : null;

                fatherPopup = VisualParent.FindParent<Popup>(context);
            }
            catch { }

            if (phone != null)
            {
                phoneNumber = phone.Number;
            }

            else if (context != null && context.DataContext is ContactsListItem)
            {
                phoneNumber = (context.DataContext as ContactsListItem).Contact.Number;
                contactComment = (context.DataContext as ContactsListItem).Contact.Comment;

                phoneItem = new PhoneItem()
                {
                    ContactComment = contactComment,
                    Index = 0,
                    Number = phoneNumber,
                    PhoneType = ContactPhoneType.Internal
                };
            }

            string execute = string.Empty;
            // The action is the lower-cased Tag of the ToggleButton that hosts the popup, so "SMS"
            // and "sms" both select messaging. Without such a button the action defaults to
            // "call".
            if (fatherPopup != null && fatherPopup.PlacementTarget is ToggleButton)
            {
                execute = (fatherPopup.PlacementTarget as ToggleButton).Tag.ToString().ToLower();
            }
            else //dwuklik
            {
                execute = "call";
            }

            // Nothing runs unless the ListView, its popup and the owning contact were all found. A
            // tag other than "sms" or "call" only closes the popup and clears the selection.
            if (context != null && fatherPopup != null && contact != null)
            {
                if (execute == "sms")
                    SendSMS(contact, phone != null ? (Object)phone : phoneItem);
                else if (execute == "call")
                    CallNumber(contactComment, phoneNumber);

                // После совершения вызова или отправки СМС окно закрывается
                if (fatherPopup.PlacementTarget is ToggleButton)
                {
                    fatherPopup.IsOpen = false;
                }

                // The selection in the phone list is cleared after the action.
                context.SelectedIndex = -1;
            }

        }

        /// <summary>Uniwersalny handler wysyłający wiadomość SMS.</summary>
        /// <param name="contact">Kontakt.</param>
        /// <param name="phone">Telefon.</param>
        private void SendSMS(Contact contact, Object phone)
        {
            // The contact and the target are packed into one list as the parameter of the
            // SMSContact command, executed with this control as target. The target may be a Phone,
            // a PhoneItem, a string or null. A null contact sends nothing.
            if (contact != null)
            {
                var item = new List<Object>()
                {
                    contact,
                    phone
                };

                WPFCommands.SMSContact.Execute(item, this);
            }

        }

        /// <summary>Akcja kliknięcia w listę numerów telefonu contact grid.</summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Parametry.</param>
        private void OnMobilePhonesListClick(object sender, RoutedEventArgs e)
        {

            // A contact is used only when exactly one tree item is selected. Otherwise it is null
            // and SendSMS does nothing.
            Contact contact = PART_ContactsTree.SelectedItems.Count == 1 ? (PART_ContactsTree.SelectedItems[0] as ContactsListItem).Contact : null;

            var phoneItem = (sender as MenuItem).DataContext as PhoneItem;

            SendSMS(contact, phoneItem);

        }

        #endregion

        #region IContactsControl Members

        /// <summary>
        /// Ustawienie widoczności
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetVisibility(Boolean isVisible)
        {
        }

        /// <summary>
        /// Okreslenie aktualnego stanu moduły Contact
        /// </summary>
        /// <param name="currentState"></param>
        public void AppCurrentState(IBaseStateElement currentState) { }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        #endregion

        #endregion

        public void AssignDataSource(IPageableDataSource<IBookItem> bookDataSource)
        {
            // Each call adds another subscription. Assigning the same source twice makes the
            // handler run twice per change.
            bookDataSource.DataList.CollectionChanged += new NotifyCollectionChangedEventHandler(DataList_CollectionChanged);
        }

        private void DataList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Contact cont = new Contact();
        }

        #region PeldavexActions

        /// <summary>
        /// This is the width in pixels that each column of the Peldavex grid is sized against.
        /// </summary>
        public int MIN_ITEM_WIDTH = 257;
        public int CountOfColumns = 3;
        public int CountOfRows = 50;
            

        /// <summary>
        /// Adaptuje Grid do bieżącego rozmiaru okna
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AwizoGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // isUpdating keeps the handler from re-entering while it edits the grid's definitions.
            // i counts the processed resizes for the debug output. The grid is kept in a field,
            // and the drag handlers compute positions against it.
            if(!isUpdating)
            {
                i++;
                isUpdating = true;
                grid = sender as Grid;
              
                int numbOfColumns;
                if (e.NewSize.Width > e.PreviousSize.Width)
                {
                    // The column count is the number of whole 257-pixel units in the new width.
                    // For example, 800 gives (800 − 29) / 257 = 3. Columns are only added when the
                    // control widens and only removed when it narrows, so an unchanged width
                    // leaves them as they are.
                    numbOfColumns = (int)(e.NewSize.Width - e.NewSize.Width % 257) / MIN_ITEM_WIDTH;
                    if (numbOfColumns > grid.ColumnDefinitions.Count)
                        for (int j = grid.ColumnDefinitions.Count; j < numbOfColumns; j++)
                            grid.ColumnDefinitions.Add(new ColumnDefinition());
                }
                if (e.NewSize.Width < e.PreviousSize.Width)
                {
                    // Narrowing to 500 gives (500 − 243) / 257 = 1, so columns are removed from
                    // the end until one remains.
                    numbOfColumns = (int)(e.NewSize.Width - e.NewSize.Width % 257) / MIN_ITEM_WIDTH;
                    if (numbOfColumns < grid.ColumnDefinitions.Count)
                        for (int j = grid.ColumnDefinitions.Count; j > numbOfColumns; j--)
                        grid.ColumnDefinitions.RemoveAt(grid.ColumnDefinitions.Count - 1);
                }
                // The grid is padded up to 50 fixed rows of 40 pixels. Rows are never removed
                // here.
                if(grid.RowDefinitions.Count < 50)
                        for (int j = grid.RowDefinitions.Count; j < 50; j++)
                            grid.RowDefinitions.Add(new RowDefinition()
                            {
                                Height = new GridLength(40),
                                MinHeight = 40,
                                MaxHeight = 40,
                            });

                Debug.WriteLine(string.Format("Ilość zmian wielkosci: {0}", i));
                isUpdating = false;
            }
        }

        /// <summary>
        /// Обработчик события входа перетаскивания
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_DragEnter(object sender, DragEventArgs e)
        {
            // A drag is refused when it carries no "myFormat" data or when the sender is itself
            // the source of the event.
            if (!e.Data.GetDataPresent("myFormat") ||
                sender == e.Source)
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Обработчик события перетаскивания мыши
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("myFormat"))
            {
                // The dragged Contact is read from the "myFormat" data. It is null when that data
                // is not a Contact.
                Contact text = e.Data.GetData("myFormat") as Contact;

                // Номер ячейки в которую нужно поместить элемент
                int columnNo = 0;
                // The column index assumes every column is as wide as the first one. For example,
                // X = 600 with 257-pixel columns gives column 2.
                int rowNo = 0;

                // Вычисление на какую ячайку перетащили контрол
                Point p = e.GetPosition(grid);
                
                // Это номер колонки
                int numOfCols = (int)(p.X / grid.ColumnDefinitions[0].ActualWidth);
                
                // Всегда заполняем первую ячейку в строке
                columnNo = numOfCols;

                // Это номер строки
                double rowSum = 0;
                // Row heights are summed until the sum reaches the pointer's Y. With 40-pixel
                // rows, Y = 95 passes 40 and 80 and stops at 120, giving row 2. A Y below every
                // row leaves the row at 0.
                for (int r = 0; r < grid.RowDefinitions.Count; r++)
                {
                    rowSum += grid.RowDefinitions[r].ActualHeight;
                    if (rowSum >= p.Y)
                    {
                        rowNo = r;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Обработчик события перетаскивания мыши
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_DragOver(object sender, DragEventArgs e)
        {
            // Номер ячейки в которую нужно поместить элемент
            int columnNo = 0;
            // The same cell calculation as on drop is done here. The method returns as soon as the
            // row containing the pointer is found.
            int rowNo = 0;
            
            // Вычисление на какую ячайку перетащили контрол
            Point p = e.GetPosition(grid);
            
            // Это номер колонки
            int numOfCols = (int)(p.X / grid.ColumnDefinitions[0].ActualWidth);

            // Всегда заполняем первую ячейку в строке
            columnNo = numOfCols;

            // Это номер строки
            double rowSum = 0;
            for (int r = 0; r < grid.RowDefinitions.Count; r++)
            {
                rowSum += grid.RowDefinitions[r].ActualHeight;
                if (rowSum >= p.Y)
                {
                    rowNo = r;
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// The current ConferenceContacts and TypeOfConference are re-sent only while conference
        /// mode is on. Unlike CheckConferenceClick, no filtering is done first.
        /// </summary>
        internal void BeginCompletingConference()
        {
            if (IsConference && ConferenceContactsChange != null)
            {
                ConferenceContactsChange(this, new DataEventMultiArgs<ObservableCollection<ContactsListItem>, string>(ConferenceContacts, TypeOfConference));
            }
        }

        /// <summary>
        /// Only contact rows react. The information popup is closed before
        /// DoubleClickOnContactAction asks for the call window for that contact.
        /// </summary>
        private void PhoneClick(object sender, RoutedEventArgs e)
        {
            Button but = sender as Button;

            if (but != null)
            {
                ContactsListItem data = but.DataContext as ContactsListItem;
                if (data != null)
                {
                    if (data.ItemType == ContactsListItemType.CONTACT)
                    {
                        if (DoubleClickOnContactAction != null && data != null)
                        {
                            if (PART_InformationPopup.IsOpen)
                            {
                                PART_InformationPopup.IsOpen = false;
                            }
                            DoubleClickOnContactAction(this, new DataEventMultiArgs<DoubleClickAction?, Contact>(DoubleClickAction.ShowCallWnd, data.Contact));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Automatyczna wielkość kolumny informacji o użytkowniku wraz ze skalowaniem okna.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCommentSizeChanged2(object sender, SizeChangedEventArgs e)
        {
            // CommentWidth2 follows the element's new width, with no offset.
            CommentWidth2 = e.NewSize.Width;
        }

        /// <summary>
        /// Automatyczna wielkość kolumny informacji o użytkowniku wraz ze skalowaniem okna.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCommentSizeChanged3(object sender, SizeChangedEventArgs e)
        {
            // Two widths are derived from the same element, 5 and 15 pixels narrower. For example,
            // a width of 200 gives 195 and 185.
            CommentWidth3 = e.NewSize.Width-5;
            CommentWidth4 = e.NewSize.Width - 15;
        }

        /// <summary>
        /// Automatyczna wielkość kolumny informacji o użytkowniku wraz ze skalowaniem okna.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCommentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CommentWidth = e.NewSize.Width;
        }

        /// <summary>
        /// Automatyczna wielkość kolumny informacji o użytkowniku wraz ze skalowaniem okna.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGroupGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The width is recalculated only while the search box is unfocused and empty. With
            // null args, the width of PART_FilterTabs is used instead of the new size.
            if (!PART_SearchBox.IsFocused && string.IsNullOrEmpty(PART_SearchBox.Text))
            {
                double avg = 0;

                if (e != null)
                {
                    avg = e.NewSize.Width;
                }
                else
                {
                    avg = PART_FilterTabs.ActualWidth;
                }

                // The result is three and a half fifths of the width, minus the filter gap's left
                // margin, minus 0.5. For example, 500 with a margin of 10 gives 350 − 10 − 1 + 0.5
                // = 339.5.
                CommentWidth5 = (avg / 5) * 3.5 - PART_FilterGap.Margin.Left - 1 + 0.5;
            }
        }

        /// <summary>
        /// Otwarcie dostępu w VoIP i SIP
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_AppStateImageBA_Checked(object sender, RoutedEventArgs e)
        {
            // The toggled element is passed both as the sender and as the event data.
            if (ControlVoipModeChanged != null)
            {
                ControlVoipModeChanged(sender, new DataEventArgs<object>(sender));
            }
        }

        /// <summary>
        /// Zmiana komenntarza innego kontaktu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommentChange(object sender, RoutedEventArgs e)
        {
            // As with the VoIP toggle, the element that raised the event is forwarded both as the
            // sender and as the data.
            if (CommentChangeCommandInvoking != null)
            {
                CommentChangeCommandInvoking(sender, new DataEventArgs<object>(sender));
            }
        }
    }
}
