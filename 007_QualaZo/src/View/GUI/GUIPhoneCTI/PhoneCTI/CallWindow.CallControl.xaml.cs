using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// The call window's event fields, its ICallControl members and the handlers its pages use.
    /// </summary>
    public partial class CallWindow : SpecialWindow, ICallControl
    {
        #region Event fields

        private EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> onCreateGroup;
        private EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> onUpringConference;
        private EventHandler<DataEventArgs<CallWindowItem>> onAddToConference;
        private EventHandler<DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>> onEditContactEvent;
        private EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> onContactClicking;
        private EventHandler<DataEventArgs<CallWindowItem>> onNewConferenceName;
        private EventHandler<DataEventArgs<ContactsListItem>> onContactRemoveFromConference;
        private EventHandler<DataEventArgs<string>> onConferenceChangeName;
        private ObservableCollection<CallWindowItem> objectsCollectionValue;
        private CallWindowItem addedItemValue;
        private EventHandler<DataEventArgs<bool>> onSetVisibility;
        private EventHandler onCallWindowClose;

        // The handlers raise these events under the names below.
        private EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> _onContactClick { get { return onContactClicking; } }
        private EventHandler<DataEventArgs<Contact>> _onEditContact { get { return OnEditContact; } }
        private EventHandler<DataEventArgs<ContactsListItem>> _onAbandonContact { get { return onContactRemoveFromConference; } }
        private EventHandler<DataEventArgs<ObservableCollection<ContactsListItem>>> _onSaveGroup { get { return onCreateGroup; } }
        private EventHandler<DataEventArgs<CallWindowItem>> _onAddToConf { get { return onAddToConference; } }
        private EventHandler<DataEventArgs<CallWindowItem>> _onItemAdd { get { return OnAddCallWindowItem; } }
        private EventHandler<DataEventArgs<CallWindowItem>> OnItemAdded { get { return OnAddCallWindowItem; } }
        private EventHandler<DataEventArgs<CallWindowItem>> OnConferenceTabAdded { get { return onNewConferenceName; } }
        private EventHandler<DataEventArgs<bool>> _onWindowClosing { get { return onSetVisibility; } }
        private EventHandler _onWindowClosed { get { return onCallWindowClose; } }
        private EventHandler<DataEventMultiArgs<CallWindowItem, bool>> OnSendReadNotify { get { return OnSendChatNotify; } }

        /// <summary>
        /// The closures that build the message editor keep the window and the placement grid.
        /// </summary>
        private sealed partial class MessageBoxBuilder
        {
            public CallWindow owner;

            public object sender;
        }

        #endregion

        #region ICallControl events

        /// <summary>
        /// True when the window is shown, false when it is emptied and hidden.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility
        {
            add { onSetVisibility += value; }
            remove { onSetVisibility -= value; }
        }

        public event EventHandler OnCallWindowClose
        {
            add { onCallWindowClose += value; }
            remove { onCallWindowClose -= value; }
        }

        public event EventHandler<DataEventArgs<Contact>> OnAddContact;
        public event EventHandler OnShowContacts;
        public event EventHandler<DataEventArgs<Group>> OnAddContactToGroup;
        public event EventHandler<DataEventArgs<CallWindowItem>> OnAddCallWindowItem;
        public event EventHandler OnUpdateDatabaseRequest;
        public event EventHandler OnUpdateDatabaseContactsRequest;
        public event EventHandler<DataEventArgs<CallRequest>> OnCallRequest;
        public event EventHandler<DataEventArgs<CallWindowItem>> OnSendSmsRequest;
        public event EventHandler<DataEventMultiArgs<CallWindowItem, bool>> OnSendChatNotify;
        public event EventHandler OnConferenceGatheringEnd;
        public event EventHandler<DataEventArgs<bool>> OnWindowActiveChanged;

        #endregion

        #region ICallControl members

        /// <summary>
        /// Tabs are added by AddItem and AddConferenceItem, which give each tab its user, its
        /// communicator and OnAddCallWindowItem, and keep a conference's members in one tab.
        /// </summary>
        void ICallControl.Add(object obj, EMsgWndRequestType reqType, object phone, bool isSelected, DateTime? date, string messageid)
        {
            AddItem(obj, reqType, phone, isSelected, date, messageid);
        }

        void ICallControl.Add(ObservableCollection<ContactsListItem> contacts, EMsgWndRequestType reqType, bool isSelected, string confID, string name)
        {
            AddConferenceItem(contacts, reqType, confID, isSelected);
            if (!string.IsNullOrEmpty(name))
            {
                // Queued after the tab is added, so the tab exists when it is named.
                QualaZo_II.Tools.Tools.EnqueueUiActionAsync((Action)(() =>
                {
                    foreach (CallWindowItem item in ObjectsCollection.Where(c => c.Item == contacts))
                    {
                        item.ConferenceName = name;
                    }
                }));
            }
        }

        /// <summary>
        /// Removes the tab; the window is closed with its last visible tab.
        /// </summary>
        public void CloseTab(CallWindowItem item)
        {
            if (item != null && ObjectsCollection.Contains(item))
            {
                ObjectsCollection.Remove(item);
            }
            if (!ObjectsCollection.Any(i => i.HeaderVisibility == Visibility.Visible))
            {
                Close();
            }
        }

        /// <summary>
        /// Selects the communicator of the given type on every tab of the contact, found by IM
        /// address or number.
        /// </summary>
        public void ChangeCommunicator(string contact, CommunicatorType type)
        {
            foreach (CallWindowItem item in ObjectsCollection)
            {
                Contact c = item.Item as Contact;
                if (c != null && (c.IM == contact || c.Number == contact) && item.Communicators != null)
                {
                    item.SelectedCommunicator = item.Communicators.FirstOrDefault(p => p.Typ == type);
                }
            }
        }

        /// <summary>
        /// A contact's state changed: the number lists and states shown are read again.
        /// </summary>
        public void OnUserStatusUpdate(object sender, DataTransferEventArgs e)
        {
            RefreshNumbersList();
        }

        public Control GetHandle()
        {
            return this;
        }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        #endregion

        #region Commands and requests

        /// <summary>
        /// The window's own commands (the base window binds its caption commands itself).
        /// </summary>
        private void InitCommandsHook()
        {
            CommandBindings.Add(new CommandBinding(CloseTabCommand, (s, e) => CloseTab(e.Parameter as CallWindowItem ?? SelectedCallWindowItem)));
            CommandBindings.Add(new CommandBinding(AddEditCommand, DoOnAddEdit));
            CommandBindings.Add(new CommandBinding(RemoveContact, (s, e) => ConfRemoveClick(e.OriginalSource, null)));
            CommandBindings.Add(new CommandBinding(CallRequestCmd, DoOnCallRequest));
        }

        /// <summary>
        /// A contact not yet stored (Id 0) is added, a stored one edited.
        /// </summary>
        private void DoOnAddEdit(object sender, ExecutedRoutedEventArgs e)
        {
            Contact contact = e.Parameter as Contact ?? SelectedContact;
            if (contact == null)
            {
                return;
            }
            if (contact.Id == 0)
            {
                if (OnAddContact != null)
                {
                    OnAddContact(this, new DataEventArgs<Contact>(contact));
                }
            }
            else if (OnEditContact != null)
            {
                OnEditContact(this, new DataEventArgs<Contact>(contact));
            }
        }

        /// <summary>
        /// The parameter names the CallRequest member (e.g. "CallTo").
        /// </summary>
        private void DoOnCallRequest(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter != null && OnCallRequest != null)
            {
                OnCallRequest(this, new DataEventArgs<CallRequest>((CallRequest)Enum.Parse(typeof(CallRequest), e.Parameter.ToString())));
            }
        }

        /// <summary>
        /// Asks for the tab's text to be sent; nothing while an earlier send is unanswered.
        /// </summary>
        private void SendSMS(CallWindowItem item)
        {
            if (item != null && !item.Sent && OnSendSmsRequest != null)
            {
                OnSendSmsRequest(this, new DataEventArgs<CallWindowItem>(item));
            }
        }

        private void OnShowContactsClick(object sender, RoutedEventArgs e)
        {
            if (OnShowContacts != null)
            {
                OnShowContacts(this, EventArgs.Empty);
            }
        }

        private void UpdateDatabaseContacts()
        {
            if (OnUpdateDatabaseContactsRequest != null)
            {
                OnUpdateDatabaseContactsRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The tab of the given kind now shown: the selected one when it is of that kind, else
        /// the first of that kind, else a new empty one.
        /// </summary>
        private CallWindowItem IsTabPresent(EMsgWndRequestType reqType)
        {
            if (SelectedCallWindowItem != null && SelectedCallWindowItem.ReqType == reqType)
            {
                return SelectedCallWindowItem;
            }
            return ObjectsCollection.FirstOrDefault(i => i.ReqType == reqType) ?? new CallWindowItem { ReqType = reqType };
        }

        private CallWindow Tab
        {
            get { return this; }
        }

        #endregion

        #region Tab handlers

        private CallWindowItem addedItem;

        /// <summary>
        /// Set when the editors' caret was placed after a tab was added.
        /// </summary>
        private int YAxis;

        private void addedItem_OnButtonCloseClick(object sender, EventArgs e)
        {
            CloseTab(sender as CallWindowItem);
        }

        private void addedItem_OnEditNotify(object sender, EventArgs e)
        {
            CallWindowItem item = sender as CallWindowItem;
            if (item != null && item.Item is Contact && OnEditContact != null)
            {
                OnEditContact(this, new DataEventArgs<Contact>(item.Item as Contact));
            }
        }

        private void addedItem_OnAddConfNotify(object sender, EventArgs e)
        {
            AddToConferenceClick(sender, null);
        }

        private void addedItem_OnLoadClicked(object sender, EventArgs e)
        {
            RefreshMessageLog();
        }

        private void item_OnUpadateItems(object sender, EventArgs e)
        {
            RefreshNumbersList();
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedSmsPhone")
            {
                CheckSMSAccess();
            }
        }

        private void ContactPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DateFilter" || e.PropertyName == "MessageIdFilter")
            {
                RefreshMessageLog();
            }
        }

        private void sms_i_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SmsLog" || e.PropertyName == "MessagesDates")
            {
                RefreshMessageLog();
            }
        }

        private void smsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshMessageLog();
        }

        private void callHistory_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshMessageLog();
        }

        #endregion

        #region Overlay placement and handlers

        private void PART_WebBrowserPlacementTarget_Loaded(object sender, RoutedEventArgs e)
        {
            WebBrowserBoxBuilder builder = new WebBrowserBoxBuilder { owner = this, sender = sender };
            Dispatcher.BeginInvoke(new Action(builder.GenerateWebBrowserBox), DispatcherPriority.Loaded);
        }

        private void PART_CustomRTFPlacementTarget_Loaded(object sender, RoutedEventArgs e)
        {
            MessageBoxBuilder builder = new MessageBoxBuilder { owner = this, sender = sender };
            Dispatcher.BeginInvoke(new Action(builder.GenerateMessageBox), DispatcherPriority.Loaded);
        }

        private void PART_CustomRTFPlacementTargetSMS_Loaded(object sender, RoutedEventArgs e)
        {
            SmsBoxBuilder builder = new SmsBoxBuilder { owner = this, sender = sender };
            Dispatcher.BeginInvoke(new Action(builder.GenerateSmsBox), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// The editor's text is the tab's message or SMS text (the Tag tells the two editors apart).
        /// </summary>
        private void PART_CustomRTF_TextChanged(object sender, EventArgs e)
        {
            CustomRTF box = sender as CustomRTF;
            if (box == null || SelectedCallWindowItem == null)
            {
                return;
            }
            if (Equals(box.Tag, "Sms"))
            {
                SelectedCallWindowItem.SmsContent = box.Text;
            }
            else
            {
                SelectedCallWindowItem.MessageContent = box.Text;
            }
        }

        private void PART_CustomRTF_GotFocus(object sender, EventArgs e)
        {
            StopFlash();
        }

        /// <summary>
        /// With "Enter sends", Enter without Shift sends the tab's text; Escape closes the window.
        /// </summary>
        private void PART_CustomRTF_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter && UseEnterToSend && !e.Shift)
            {
                e.SuppressKeyPress = true;
                SendSMS(SelectedCallWindowItem);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Links in the message log open in the system browser, not in the log.
        /// </summary>
        private void PART_WebBrowser_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            if (e.Url != null && (e.Url.Scheme == Uri.UriSchemeHttp || e.Url.Scheme == Uri.UriSchemeHttps))
            {
                e.Cancel = true;
                Process.Start(e.Url.ToString());
            }
        }

        /// <summary>
        /// Puts back the click flag read when the window was built (it is off while a log loads)
        /// and shows the newest messages.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowserOverlay.IsWebClickEnabled = isWebClickEnabled;
            if (PART_WebBrowser.Document != null && PART_WebBrowser.Document.Body != null && PART_WebBrowser.Document.Window != null)
            {
                PART_WebBrowser.Document.Window.ScrollTo(0, PART_WebBrowser.Document.Body.ScrollRectangle.Height);
            }
        }

        private void PART_wbo_Activated(object sender, EventArgs e)
        {
            StopFlash();
        }

        private void PART_WebBrowser_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                Close();
            }
        }

        private void Document_ContextMenuShowing(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
        }

        #endregion
    }
}
