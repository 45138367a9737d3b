/*
 * Handles the call window's contact actions: closing the window, clicks on contacts with the
 * information popup, editing, calling, SMS and IM sending, conference changes, picking a default
 * phone and saving a conference as a group. Closing is cancelled, and the real teardown is queued
 * on the dispatcher. That teardown saves settings, flags SMS logs as closed, removes tabs, hides
 * heavy controls, raises the closing and closed events and detaches handlers. Most actions raise
 * one of the window's events with the clicked contact or the selected tab, so a listener does the
 * work. Conference actions need a selected tab whose Item is an
 * ObservableCollection<ContactsListItem> and whose IsConferenceComplete is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.Controller.ViewController.Commands;
using WinForms = System.Windows.Forms;
using System.Windows.Interop;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using SeldaRix.Data;
using SeldaRix.Data.History;
using QualaZo.QualaZo_II.log4net;
using AppDatabase = SeldaRix;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public partial class CallWindow : SpecialWindow, ICallControl
    {
        #region Properties

        /// <summary>
        /// Takes over the window's Closing event and hides the window instead of letting it close.
        /// </summary>
        private void CallWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window instance alive; the queued callback below makes it
            // invisible instead.
            e.Cancel = true;     
     
            // Closes the information popup and aborts any pending single-click thread before
            // teardown, so the popup cannot open on a hidden window.
            CloseInfoClick(sender, null);

            // BeginInvoke only queues the callback, so the teardown runs after this handler has
            // returned and the dispatcher processes its queue again.
            using (Dispatcher.DisableProcessing())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() =>
                {
                    //save window size and position                
                    SaveWindowPos();                   
                    
                    // Set to Normal only after SaveWindowPos has stored the current size and
                    // position.
                    WindowState = System.Windows.WindowState.Normal;

                        // Tab items are either a single Contact or a conference list of
                        // ContactsListItem; other Item types are skipped. For a conference tab
                        // with three contacts that have logs, each of the three newest log entries
                        // is flagged.
                        foreach (var _callWindowItem in ObjectsCollection)
                        {
                            if (_callWindowItem.Item is AppDatabase.Data.Contact)
                            {
                                if ((_callWindowItem.Item as AppDatabase.Data.Contact).SmsLog.Count > 0)
                                    (_callWindowItem.Item as AppDatabase.Data.Contact).SmsLog.Last().WasClosed = true;
                            }
                            else if (_callWindowItem.Item is ObservableCollection<ContactsListItem>)
                            {
                                if ((_callWindowItem.Item as ObservableCollection<ContactsListItem>).Count > 0)
                                {
                                    foreach (var _item in (_callWindowItem.Item as ObservableCollection<ContactsListItem>))
                                    {
                                        // Only contacts with at least one log entry are touched,
                                        // since Last() throws on an empty log.
                                        if (_item.Contact.SmsLog.Count > 0)
                                            _item.Contact.SmsLog.Last().WasClosed = true;
                                    }
                                }
                            }
                        }

                        // Runs after the SMS flags are set, because it removes items from
                        // ObjectsCollection, which the loop above reads.
                        CloseAllTabs();

                    // This makes it instandly dissapear
                    Opacity = 0;
                    // Together with Opacity 0, this hides the window that the cancelled close left
                    // open.
                    ShowInTaskbar = false;

                    // Each control's teardown has its own try block, so a failure is logged and
                    // does not skip the later controls or the closing events.
                    try
                    {
                        // wbo control has to be closed, because its heavy
                        if (PART_wbo != null)
                        {
                            PART_wbo.UnloadTarget();
                            PART_wbo.Hide();
                        }
                    }
                    catch (Exception exc)
                    {
                        CLogger.WriteLog(ELogLevel.ERROR, "Error in CallWindow (WBO closing):" + exc.Message);
                    }

          
                    try
                    {
                        // webBrowser control has to be closed, because its heavy
                        if (PART_WebBrowser != null)
                        {
                            PART_WebBrowser.Hide();
                        }
                    }
                    catch (Exception exc)
                    {
                        CLogger.WriteLog(ELogLevel.ERROR, "Error in CallWindow (WebBrowser hiding):" + exc.Message);
                    }

                    try
                    {
                        // The field is set to null after Close, so a later close skips this block.
                        if (PART_crtf != null)
                        {
                            PART_crtf.Hide();
                            PART_crtf.Close();
                            PART_crtf = null;
                        }
                    }
                    catch (Exception exc)
                    {
                        CLogger.WriteLog(ELogLevel.ERROR, "Error in CallWindow (textbox closing):" + exc.Message);
                    }

                    try
                    {
                        if (PART_crtfsms != null)
                        {
                            PART_crtfsms.Hide();
                            PART_crtfsms.Close();
                            PART_crtfsms = null;
                        }
                    }
                    catch (Exception exc)
                    {
                        CLogger.WriteLog(ELogLevel.ERROR, "Error in CallWindow (smstextbox closing):" + exc.Message);
                    }

                    // The closing event gets false and is followed by the closed event; both are
                    // raised even though the close itself was cancelled.
                    if (_onWindowClosing != null)
                        _onWindowClosing(this, new DataEventArgs<bool>(false));
                    if (_onWindowClosed != null)
                        _onWindowClosed(this, EventArgs.Empty);

                    
                    // Remove all eventhandles on this object
                    this.KeyDown -= new KeyEventHandler(CallWindow_KeyDown);
                    // Removing with a new delegate works because delegate equality compares the
                    // target and the method, which detaches the handler added earlier.
                    this.PART_MainTabControl.MouseDown -= new System.Windows.Input.MouseButtonEventHandler(this.PART_MainTabControl_MouseDown);
                    this.SizeChanged -= new System.Windows.SizeChangedEventHandler(this.CallWindow_SizeChanged);
                    this.Activated -= new EventHandler(this.CallWindow_Activated);
                    this.Deactivated -= new EventHandler(this.CallWindow_Deactivated);
                }));
            }
        }

        /// <summary>
        /// Persists the window size, position and splitter height to the application settings.
        /// </summary>
        private void SaveWindowPos()
        {
            GalroliaSettings.Default.CallWindowSizeX = Width;
            GalroliaSettings.Default.CallWindowSizeY = Height;
            GalroliaSettings.Default.CallWindowPosX = Left;
            GalroliaSettings.Default.CallWindowPosY = Top;
            // While the SMS editor is visible on an SMS tab, the splitter is stored 10 units
            // higher; with GridHeight 200 it stores 210, otherwise 200.
            if (this.PART_CustomRTFSMS != null && this.PART_CustomRTFSMS.Visible == true && this.SelectedCallWindowItem != null && this.SelectedCallWindowItem.ReqType == EMsgWndRequestType.Sms)
            {
                GalroliaSettings.Default.CallWindowSplitterLocation = new GridLength(GridHeight.Value + 10);
            }
            else
            {
                GalroliaSettings.Default.CallWindowSplitterLocation = new GridLength(GridHeight.Value);
            }            
            // Without Save the values would only live in memory for this session.
            GalroliaSettings.Default.Save();
        }

        /// <summary>
        /// Closes all tabs.
        /// </summary>
        public void CloseAllTabs()
        {
            // ToList takes a snapshot, so removing from ObjectsCollection does not break the
            // enumeration; tabs whose header is not Visible stay open.
            ObjectsCollection.ToList().ForEach(i => { if ((i as CallWindowItem).HeaderVisibility == Visibility.Visible) { ObjectsCollection.Remove((i as CallWindowItem)); } });
        }

        #region Focused on TextBox



        /// <summary>
        /// Returns true only when the visible editor for the selected tab's request type has focus:
        /// PART_CustomRTF for Message, PART_CustomRTFSMS for Sms. It returns false when no tab is
        /// selected or for other request types.
        /// </summary>
        internal bool FocusedOnTextBox()
        {
            bool ret = false;

            if (PART_CustomRTF != null && PART_CustomRTF.Visible == true && this.SelectedCallWindowItem != null && this.SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message)
            {
                if (PART_CustomRTF.Focused)
                {
                    ret = true;
                }
            }

            if (PART_CustomRTFSMS != null && PART_CustomRTFSMS.Visible == true && this.SelectedCallWindowItem != null && this.SelectedCallWindowItem.ReqType == EMsgWndRequestType.Sms)
            {
                if (PART_CustomRTFSMS.Focused)
                {
                    ret = true;
                }
            }
            return ret;
        }

        #endregion
        
        #region Contact Button Events
        
        /// <summary>
        /// Event fires when the context menu expands over the move button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextMenuOpens(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opening a context menu cancels the popup and any pending open, so the popup does not
            // appear under the menu.
            CloseInfoClick(sender, e);
            if (ClickThread != null && ClickThread.IsAlive == true)
            {
                ClickThread.Abort();
                ClickThread = null;
            }
        }

        /// <summary>
        /// Displays the information popup.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InfoClick(object sender, MouseButtonEventArgs e)
        {
            // Tells a single click, which opens the popup, from a double click, which runs the
            // contact action, using ClikedTime and the popup's current target.
            Border _border = sender as Border;

            // A second click within 450 ms on the same border (same DataContext and same placement
            // target) counts as a double click. Clicks at 0 and 300 ms double-click; a click at
            // 500 ms starts a new single click.
            if (ClikedTime != null && ((DateTime.Now - ClikedTime.Value).TotalMilliseconds <= 450 && PART_InformationPopup.DataContext == _border.DataContext && PART_InformationPopup.PlacementTarget == (sender as UIElement)))
            {
                // Aborting the thread stops the popup that the first click queued.
                if (ClickThread != null && ClickThread.IsAlive == true)
                {
                    ClickThread.Abort();
                    ClickThread = null;
                }
                // double clic!!
                if (_border != null)
                {
                    ContactsListItem _item = _border.DataContext as ContactsListItem;
                    if (_item != null && _item.ItemType == ContactsListItemType.CONTACT)
                    {
                        // Only CONTACT items trigger the contact action; other list entries ignore
                        // double clicks.
                        DoOnContactClick(_item.Contact);
                    }
                }
            }
            else
            {
                // Stored so that the next click can be measured against this one.
                ClikedTime = DateTime.Now;

                if (ClickThread != null && ClickThread.IsAlive == true)
                {
                    ClickThread.Abort();
                    ClickThread = null;
                }
                if(_border != null)
                {
                    // Binding and anchoring the popup to the clicked border also gives the next
                    // click its same-border check.
                    PART_InformationPopup.DataContext = _border.DataContext;
                    PART_InformationPopup.PlacementTarget = sender as UIElement;
                    // The worker thread only posts IsOpen = true back to the UI thread through
                    // BeginInvoke, because the popup belongs to the dispatcher's thread. A later
                    // click, a close or a context menu aborts the thread if it is still alive.
                    ClickThread = new System.Threading.Thread(delegate()
                    {
                                       Dispatcher.BeginInvoke((Action)(() => PART_InformationPopup.IsOpen = true));
                    });

                    ClickThread.Start();
                }
            }
        }

        /// <summary>
        /// Closes the information popup.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseInfoClick(object sender, RoutedEventArgs e)
        {        
            // Closes the popup and aborts a pending open, so a single click already queued cannot
            // reopen it.
            if (PART_InformationPopup.IsOpen == true)
            {
                PART_InformationPopup.IsOpen = false;
            }
            if (ClickThread != null && ClickThread.IsAlive == true)
            {
                ClickThread.Abort();
                ClickThread = null;
            }
        }

        /// <summary>
        /// Raises _onContactClick with the DoubleClickingAction from settings and closes the popup
        /// first; nothing happens when no handler is set or the contact is null.
        /// </summary>
        private void DoOnContactClick(AppDatabase.Data.Contact contact)
        {
            if (_onContactClick != null && contact != null)
            {
                if (PART_InformationPopup.IsOpen == true)
                {
                    PART_InformationPopup.IsOpen = false;
                }
                _onContactClick(this, new DataEventMultiArgs<DoubleClickAction?, AppDatabase.Data.Contact>(GalroliaSettings.Default.DoubleClickingAction, contact));
            }
        }

        /// <summary>
        /// Accepts a Label or MenuItem whose DataContext is a ContactsListItem; only CONTACT items
        /// raise _onEditContact, and the popup is closed afterwards.
        /// </summary>
        public void EditContactClick(Object sender, RoutedEventArgs e)
        {
            ContactsListItem _item;
            if (sender is Label && (sender as Label).DataContext is ContactsListItem)
            {
                _item = (sender as Label).DataContext as ContactsListItem;
                if (_onEditContact != null && _item != null && _item.ItemType == ContactsListItemType.CONTACT)
                {
                    _onEditContact(this, new DataEventArgs<AppDatabase.Data.Contact>(_item.Contact));
                    if (PART_InformationPopup.IsOpen == true)
                    {
                        PART_InformationPopup.IsOpen = false;
                    }
                }
            }
            if (sender is MenuItem && (sender as MenuItem).DataContext is ContactsListItem)
            {
                _item = (sender as MenuItem).DataContext as ContactsListItem;
                if (_onEditContact != null && _item != null && _item.ItemType == ContactsListItemType.CONTACT)
                {
                    _onEditContact(this, new DataEventArgs<AppDatabase.Data.Contact>(_item.Contact));
                    if (PART_InformationPopup.IsOpen == true)
                    {
                        PART_InformationPopup.IsOpen = false;
                    }
                }
            }
        }

        /// <summary>
        /// Calls to the selected phone number.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCallToNumberClick(object sender, RoutedEventArgs e)
        {
            // The menu item's PhoneItem supplies both the comment and the number for the call.
            PhoneItem _phoneItem = ((sender as MenuItem).DataContext as PhoneItem);
            if (_phoneItem != null)
            {
                CallNumber(_phoneItem.ContactComment, _phoneItem.Number);
            }
        }

        /// <summary>
        /// Sends an SMS to the selected cell phone number.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMobilePhonesListClick(object sender, RoutedEventArgs e)
        {
            // Looks up a stored contact for the chosen mobile number and sends an SMS to it.
            PhoneItem _phoneItem = ((sender as MenuItem).DataContext as PhoneItem);
            AppDatabase.Data.Contact _contact = null;
            if (_phoneItem != null)
            {
                // Try to find the contact.
                try
                {
                    // Any exception from the lookup is swallowed and leaves _contact null, so
                    // nothing is sent.
                    _contact = AppUser.FindContactByNumberAndName(_phoneItem.Number, _phoneItem.ContactComment);
                }
                catch
                {
                }
                if (_contact != null)
                {
                    // A PhoneItem is not a string, so SendSMS opens this as an Sms request.
                    SendSMS(_contact, _phoneItem);
                }
            }
        }

        /// <summary>
        /// Sends an SMS to a selected contact.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SendMessageClick(Object sender, RoutedEventArgs e)
        {
            MenuItem _contextMenuItem;
            _contextMenuItem = sender as MenuItem;
            AppDatabase.Data.Contact _contact = _contextMenuItem.DataContext as AppDatabase.Data.Contact;
            if (_contact != null)
            {
                // SendSMS picks Im or Sms from the runtime type of the Number value.
                SendSMS(_contact, _contact.Number);
            }
        }

        #endregion

        #region Call Method

        private void CallNumber(string comment, string number)
        {
            if (_onContactClick != null)
            {
                // Wraps the number in a temporary Contact that only has Comment and SelectedNumber
                // set. It passes null instead of the configured double-click action that
                // DoOnContactClick uses.
                _onContactClick(this, new DataEventMultiArgs<DoubleClickAction?, AppDatabase.Data.Contact>(null, new AppDatabase.Data.Contact { Comment = comment, SelectedNumber = number }));
            }
        }

        #endregion 

        #region Conference Related

        #region Conference Removal

        /// <summary>
        /// Takes the participant from a Button or MenuItem and raises _onAbandonContact with the
        /// control as sender, not the window.
        /// </summary>
        public void ConfRemoveClick(object sender, RoutedEventArgs e)
        {
            ContactsListItem _item = null;
            if (sender is Button)
            {
                _item = (sender as Button).DataContext as ContactsListItem;
            }
            if (sender is MenuItem)
            {
                _item = (sender as MenuItem).DataContext as ContactsListItem;
            }
            // Only acts on a complete conference tab; while AddToConferenceClick has marked it
            // incomplete, removal is ignored.
            if (_item != null && SelectedCallWindowItem.Item is ObservableCollection<ContactsListItem> && _onAbandonContact != null && SelectedCallWindowItem.IsConferenceComplete == true)
            {
                _onAbandonContact(sender, new DataEventArgs<ContactsListItem>(_item));
            }
        }

        #endregion

        #region Abandon Conference Method

        /// <summary>
        /// Leaves the conference by raising _onAbandonContact for the participant whose number
        /// equals AppUser.Number.
        /// </summary>
        public void AbandonConferenceClick(object sender, RoutedEventArgs e)
        {
            if (SelectedCallWindowItem != null && SelectedCallWindowItem.IsConferenceComplete == true)
            {
                if (SelectedCallWindowItem.Item is ObservableCollection<ContactsListItem>)
                {
                    ObservableCollection<ContactsListItem> _list = SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>;
                    if (_list != null && _list.Any() == true)
                    {
                        try
                        {
                            // First throws when no participant has the user's number; the catch
                            // below turns that into doing nothing.
                            ContactsListItem _item = _list.First(c => c.Contact != null && c.Contact.HasNumber == true && c.Contact.Number == AppUser.Number);
                            if (_item != null)
                            {
                                if (_onAbandonContact != null)
                                {
                                    _onAbandonContact(sender, new DataEventArgs<ContactsListItem>(_item));
                                }
                            }                        
                        }
                        catch
                        { 
                            // Do nothing
                        }
                    }
                }
            }
        }

        #endregion

        #region Remove From Conference

        /// <summary>
        /// Removes one participant, and any duplicates of it, from the selected conference and
        /// clears their InConference flags.
        /// </summary>
        public void RemoveFromConference(ContactsListItem contact)
        {
            if (SelectedCallWindowItem != null && SelectedCallWindowItem.IsConferenceComplete == true)
            {
                if (contact != null)
                {
                    // Matches are gathered first and removed afterwards, because removing from the
                    // collection while Where enumerates it would throw.
                    ObservableCollection<ContactsListItem> _removeList = new ObservableCollection<ContactsListItem>();
                    if (contact.Contact.Id > 0)
                    {
                        // Stored contacts (Id > 0) match by Id, so a contact with Id 7 listed
                        // twice loses both entries.
                        foreach (var _item in (SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>).Where(c => c.Contact != null && c.Contact.Id == contact.Contact.Id))
                        {
                            _removeList.Add(_item);
                        }
                        if (AppUser != null && AppUser.Contacts != null)
                        {
                            // The user's own contact objects with the same Id may be separate
                            // instances, so their flag is reset as well.
                            foreach (var _item in AppUser.Contacts.Where(i => i.Id == contact.Contact.Id))
                            {
                                _item.InConference = false;
                            }
                        }
                    }
                    else
                    {
                        // Unsaved contacts (Id 0) match by number instead, and only against other
                        // Id 0 entries.
                        foreach (var _item in (SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>).Where(c => c.Contact != null && c.Contact.Id == 0 && c.Contact.Number == contact.Contact.Number))
                        {
                            _removeList.Add(_item);
                        }
                    }

                    foreach (var _item in _removeList)
                    {
                        // The flag is cleared before the entry leaves the list.
                        _item.Contact.InConference = false;
                        (SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>).Remove(_item);
                    }

                    if (AppUser != null)
                    {
                        // Also tells AppUser that the contact left the conference, after the local
                        // list has been updated.
                        AppUser.SwitchInConferenceFlag(contact.Contact, false);
                    }
                }
            }
        }

        #endregion

        #region Change Number Stuff

        /// <summary>
        /// Handle opening of ChangeNum popup.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPhonesListClick2(object sender, MouseButtonEventArgs e)
        {
            // Sets the clicked phone as the contact's default phone, or clears the default for any
            // other entry.
            ListView _itemz = null;
            AppDatabase.Data.Contact _contact = null;

            try
            {
                // The contact comes from the ListView that holds the clicked item; any failure is
                // swallowed and leaves _contact null, so only the refresh below runs.
                _itemz = VisualParent.FindParent<ListView>(sender as ListViewItem);
                if (_itemz != null)
                {
                    _contact = (_itemz.DataContext as ContactsListItem).Contact;
                    _itemz.SelectedIndex = -1;
                }
            }
            catch
            { 
            }

            if (_contact != null)
            {
                // For a Phone entry, the old defaults are cleared, DefaultPhoneId gets the phone's
                // Id and the phone is marked default; any other content resets DefaultPhoneId to
                // 0.
                if (sender is ListViewItem && (sender as ListViewItem).Content is AppDatabase.Data.Phone)
                {
                    _contact.ClearDefaultPhones();
                    _contact.DefaultPhoneId = ((sender as ListViewItem).Content as AppDatabase.Data.Phone).Id;
                    ((sender as ListViewItem).Content as AppDatabase.Data.Phone).Default = true;
                }
                else
                {
                    _contact.ClearDefaultPhones();
                    _contact.DefaultPhoneId = 0;
                }
                // Persists the change before the popup closes.
                UpdateDatabaseContacts();
                NumbersPopup.IsOpen = false;
            }
            // Runs on every click, even when no contact was found.
            RefreshNumbersList();
        }
        /// <summary>
        /// Causes the numbers list to be refreshed.
        /// </summary>
        public void RefreshNumbersList()
        {
            // The value itself carries no meaning; flipping it on each call lets whatever watches
            // it see a change every time.
            RefreshNumListEnabled = !RefreshNumListEnabled;
        }
        
        /// <summary>
        /// Opens the numbers popup below the toggle button, bound to the button's data, whenever
        /// the button is checked.
        /// </summary>
        private void PART_ConfChangeNumButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton _button = sender as ToggleButton;
            if (_button != null)
            {
                NumbersPopup.DataContext = _button.DataContext;
                NumbersPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                NumbersPopup.PlacementTarget = _button;
                NumbersPopup.IsOpen = (_button.IsChecked == true ? true : false);
                // Subscribed on each check; PART_ConfPopup_Closed removes it again when the popup
                // closes.
                NumbersPopup.Closed += PART_ConfPopup_Closed;
            }
        }

        private void PART_ConfPopup_Closed(object sender, EventArgs e)
        {
            // Unchecks the button when the popup closes, for example by clicking outside, so the
            // next click checks it and reopens the popup.
            ToggleButton _button = (sender as System.Windows.Controls.Primitives.Popup).PlacementTarget as ToggleButton;
            if (_button != null)
            {
                _button.IsChecked = false;
                NumbersPopup.Closed -= PART_ConfPopup_Closed;
            }
        }
        #endregion

        #region Change "More" Related Stuff
        /// <summary>
        /// Chooses where to send based on the control's Tag. "SMS" uses the contact's first Phone;
        /// "IM" uses the IM address when it is non-empty; every other case, including "IM" with an
        /// empty address, falls back to Contact.Number.
        /// </summary>
        public void SendSMSToDefaultNumber(Object sender, RoutedEventArgs e)
        {
            ContactsListItem _item = null;
            string _tag = string.Empty;
            if (sender is Button)
            {
                _item = (sender as Button).DataContext as ContactsListItem;
                _tag = (sender as Button).Tag.ToString();
            }
            else if (sender is Label)
            {
                _item = (sender as Label).DataContext as ContactsListItem;
                _tag = (sender as Label).Tag.ToString();
            }

            if (_item != null)
            {
                object _phoneNumber = null;
                if (_tag == "SMS" && _item.Contact.Phones.Count > 0)
                {
                    _phoneNumber = _item.Contact.Phones.First();
                }
                else if(_tag == "IM" && string.IsNullOrEmpty(_item.Contact.IM) == false)
                {
                    _phoneNumber = _item.Contact.IM;
                }
                else
                {
                    _phoneNumber = _item.Contact.Number;
                }

                SendSMS(_item.Contact, _phoneNumber);
            }
        }

        /// <summary>
        /// Opens a message item for the contact through AddItem and closes the information popup.
        /// </summary>
        private void SendSMS(AppDatabase.Data.Contact contact, object phone)
        {
            if (contact != null)
            {
                // The type follows the runtime type of phone: a string, such as an IM address,
                // gives Im, while a Phone or PhoneItem gives Sms.
                AddItem(contact, (phone is string) == true ? EMsgWndRequestType.Im : EMsgWndRequestType.Sms, phone);
                if (PART_InformationPopup.IsOpen == true)
                {
                    PART_InformationPopup.IsOpen = false;
                }
            }
        }

        private void PART_ConfMoreButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton _button = sender as ToggleButton;
            if (_button != null)
            {
               
            }
        }

        /// <summary>
        /// Unchecks the anchoring toggle button when its popup closes.
        /// </summary>
        private void PART_ConfPopupo_Closed(object sender, EventArgs e)
        {
            ToggleButton _button = (sender as System.Windows.Controls.Primitives.Popup).PlacementTarget as ToggleButton;
            if (_button != null)
            {
                _button.IsChecked = false;
            }
        }

        #endregion
        #region Save as a Group Method

        /// <summary>
        /// Saves the current conference as a group.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SaveAsAGroupClick(Object sender, RoutedEventArgs e)
        {
            // Passes the live conference list itself, not a copy, to _onSaveGroup.
            if (_onSaveGroup != null && SelectedCallWindowItem != null && SelectedCallWindowItem.Item is ObservableCollection<ContactsListItem>)
            {
                _onSaveGroup(this, new DataEventArgs<ObservableCollection<ContactsListItem>>(SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>));
            }
        }
        #endregion

        #region Add To Conference Related

        /// <summary>
        /// Starts adding people to the selected tab. A conference tab is first backed up and marked
        /// incomplete, then _onItemAdd (if set) and _onAddToConf are raised; other tabs only raise
        /// the events.
        /// </summary>
        public void AddToConferenceClick(object sender, RoutedEventArgs e)
        {
            if (_onAddToConf != null && SelectedCallWindowItem != null)
            {
                if (SelectedCallWindowItem.Item is ObservableCollection<ContactsListItem>)
                {
                    // Backup current conference, in case user wants to abort new conference generation.
                    if (SelectedCallWindowItem.ItemBackup == null)
                    {
                        // ItemBackup is created once and cleared on later calls.
                        SelectedCallWindowItem.ItemBackup = new ObservableCollection<ContactsListItem>();
                    }
                    else
                    {
                        SelectedCallWindowItem.ItemBackup.Clear();
                    }
                    foreach (var _item in (SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>))
                    {
                        // The backup holds the same ContactsListItem objects, not copies, so it
                        // records who was in the conference so that it can be restored if the user
                        // aborts.
                        SelectedCallWindowItem.ItemBackup.Add(_item);
                    }
                    // While this is false, ConfRemoveClick, AbandonConferenceClick and
                    // RemoveFromConference ignore the tab until it is set true again.
                    SelectedCallWindowItem.IsConferenceComplete = false;
                    IsConferenceCompleted = false;
                }
                if (_onItemAdd != null)
                {
                    _onItemAdd(this, new DataEventArgs<CallWindowItem>(SelectedCallWindowItem));
                }
                _onAddToConf(this, new DataEventArgs<CallWindowItem>(SelectedCallWindowItem));
            }
        }
        #endregion

        #endregion
        #endregion
    }
}
