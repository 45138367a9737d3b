/*
 * Connects a CallWindow view, reached through ICallControl and often cast to CallWindow, to the
 * application's command factories. The constructor subscribes to the view's events and registers
 * observers for call state, SMS, ready mode and XMPP presence, and the handlers turn UI requests
 * into commands for calls, chat and SMS sends, and database saves. Other view events are raised
 * again as this controller's own events. Conference chat membership, renames and messages are sent
 * as internal SMS to each member, each carrying a <Conference> UserData block. Send results come
 * back through cmd_OnResult, which writes the message log through AddToLog and clears the editor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NoticeMeLib;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.XMPPControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Controller.ViewController.PhoneCTI.Commands;
using QualaZo.View.ViewApi;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.Tools.UI;
using SeldaRix.Data;
using SeldaRix.Data.History;
using Galrolia.Localization;
namespace QualaZo.Controller.ViewController.PhoneCTI
{
    class PhoneCTICallController : ICallController, ICallControllerElement, IUIController, IReadyMadeObserver
    {
        #region -   Fields   -

        #region - private -
        /// <summary>
        /// Maps a contact Id to the CommunicatorType last chosen in that contact's tab.
        /// CallWindowItem_PropertyChanged writes it, and Contacts_CollectionChanged reads it to
        /// restore the choice when a contact object is replaced.
        /// </summary>
        private Dictionary<int, CommunicatorType> LastCommunicator;
        /// <summary>
        /// Source of every command this controller executes; assigned only in the constructor.
        /// </summary>
        private CommandFactory cmdFactory = null;
        #endregion

        #region - public -

        /// <summary>
        /// The view this controller drives. Most members cast it to CallWindow and use it at once,
        /// so it must be a CallWindow instance.
        /// </summary>
        public ICallControl ctrl = null;

        #endregion

        #endregion

        #region -   Constructors   -

        /// <summary>
        /// Both arguments are required; if either is null nothing is wired and
        /// ArgumentNullException is thrown. The window starts fully transparent and hidden from the
        /// taskbar, with a placeholder tab that ctrl_OnSetVisibility later checks for.
        /// </summary>
        public PhoneCTICallController(ICallControl ctrl, CommandFactory fctr)
        {
            if (ctrl != null && fctr != null)
            {
                cmdFactory = fctr;
                this.ctrl = ctrl;
                // View events are wired before any observer is registered, so handlers exist
                // before the first notification can arrive.
                InitEvents();

                // DoOnCallStateChanged receives every call/route state change and pushes it into
                // the window.
                AddCallStateObserver cmd = cmdFactory.AppCommandFactory.GetAddCallStateObserverCmd();
                cmd.StateChangeHandler = DoOnCallStateChanged;
                cmd.Execute();

                // Incoming SMS and acknowledgements both feed the window: receipts may flash it or
                // send a read notice, and acknowledgements refresh the message log.
                AddSMSObserverCmd smsObserverCmd = cmdFactory.Ctip2ControllerCommandsFactory.GetAddSMSObserverCmd();
                smsObserverCmd.OnSMSReceive += new EventHandler<DataEventArgs<SMSReceive>>(smsObserverCmd_OnSMSReceive);
                smsObserverCmd.OnSMSAcknowledge += new EventHandler<DataEventArgs<SMSAck>>(smsObserverCmd_OnSMSAcknowledge);
                smsObserverCmd.Execute();

                // Registers this instance as IReadyMadeObserver, so DoOnReadyForCooperation can
                // close the window after a fresh login.
                AddReadyModeObserverCmd readyModeObserverCmd = cmdFactory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
                readyModeObserverCmd.ReadyMadeObserver = this;
                readyModeObserverCmd.Execute();

                (this.ctrl as CallWindow).Opacity = 0.0;
                (this.ctrl as CallWindow).ShowInTaskbar = false;

                // Placeholder tab keyed by the number "Galrolia". ctrl_OnSetVisibility relies on it
                // being the first item.
                this.ctrl.Add(new Contact { Number = "Galrolia" }, EMsgWndRequestType.Message, "", true, null, "");

                // Presence updates from XMPP change contact IM state and the online flag of their
                // XMPP communicator.
                XMPPUserStateChangedObserverCmd cmdObservXMPPState = cmdFactory.XMPPControllerCommandsFactory.GetXMPPUserStateChangedObserverCmd();
                cmdObservXMPPState.OnXMPPUserStateChanged += OnXMPPUserStateChanged;
                cmdObservXMPPState.Execute();

                // Hooked after the placeholder tab was added, so only tabs added from now on get
                // CallWindowItem_PropertyChanged attached.
                ctrl.OnAddCallWindowItem += new EventHandler<DataEventArgs<CallWindowItem>>(ctrl_OnAddCallWindowItem);

                // Created last; it is only read and written from tab property changes and
                // contact-list changes, which happen after construction.
                LastCommunicator = new Dictionary<int, CommunicatorType>();
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Attaches the communicator tracker to each new tab so its later communicator selections
        /// are remembered by contact Id.
        /// </summary>
        void ctrl_OnAddCallWindowItem(object sender, DataEventArgs<CallWindowItem> e)
        {
            e.Data.PropertyChanged += CallWindowItem_PropertyChanged;
        }

        /// <summary>
        /// Only SelectedCommunicator changes are recorded. The tab's Item is read as a Contact and
        /// its Typ is stored under the contact Id, adding or overwriting the entry; a null
        /// selection leaves any earlier entry unchanged.
        /// </summary>
        void CallWindowItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SelectedCommunicator"))
            {
                Contact c = (sender as CallWindowItem).Item as Contact;
                if (LastCommunicator.ContainsKey(c.Id))
                {
                    if ((sender as CallWindowItem).SelectedCommunicator != null)
                        LastCommunicator[c.Id] = (sender as CallWindowItem).SelectedCommunicator.Typ;
                }
                else
                {
                    if ((sender as CallWindowItem).SelectedCommunicator != null)
                        LastCommunicator.Add(c.Id, (sender as CallWindowItem).SelectedCommunicator.Typ);
                }
            }
        }

        /// <summary>
        /// Contacts are matched when their IM equals the bare JID after upper-casing both, e.g.
        /// "Ann@Host" matches "ann@host". Each match gets the presence type as its IMState text,
        /// and its first XMPP communicator is marked online only for PresenceType.available; any
        /// other type sets it offline.
        /// </summary>
        private void OnXMPPUserStateChanged(object sender, DataEventArgs<XMPPPresence> e)
        {
            List<Contact> contacts = AppUser.Contacts.Where(p => (!string.IsNullOrEmpty(p.IM) && p.IM.ToUpper().Equals(e.Data.Jid.Bare.ToUpper()))).ToList<Contact>();
            foreach (Contact current in contacts)
            {
                current.IMState = e.Data.Type.ToString();
                current.NotifyStateChanged();
                Communicator item = current.Communicators.Where(p => p.Typ == CommunicatorType.XMPP).FirstOrDefault();
                if (item != null)
                {
                    item.IsOnline = (e.Data.Type == jabber.protocol.client.PresenceType.available) ? true : false;
                    current.NotifyCommunicatorsChanged();
                }
            }
        }

        #endregion

        #region -   Event handlers   -

        /// <summary>
        /// Any acknowledgement just reloads the message log shown in the window.
        /// </summary>
        private void smsObserverCmd_OnSMSAcknowledge(object sender, DataEventArgs<SMSAck> e)
        {
            ctrl.RefreshMessageLog();
        }

        /// <summary>
        /// Ignores null and system messages, read notices whose UserData is exactly
        /// "&lt;Notify&gt;Message displayed&lt;/Notify&gt;" (the text ctrl_OnSendChatNotify sends),
        /// and messages from the user's own number. If the window is inactive and its text box is
        /// unfocused, the window flashes; otherwise a read notice is sent at once, since the user
        /// is looking at it.
        /// </summary>
        private void smsObserverCmd_OnSMSReceive(object sender, DataEventArgs<SMSReceive> e)
        {
            SMSReceive smsReceived = e.Data;
            if (smsReceived != null && !smsReceived.IsSystem && ((string.IsNullOrEmpty(smsReceived.UserData) || smsReceived.UserData != @"<Notify>Message displayed</Notify>") || string.IsNullOrEmpty(smsReceived.UserData)))
            {
                if (this.AppUser != null && e.Data.Number != AppUser.Number)
                {
                    if ((ctrl as CallWindow).NotActive && !(ctrl as CallWindow).FocusedOnTextBox())
                    {
                        (ctrl as CallWindow).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (Action)delegate
                        {
                            // Queued at ApplicationIdle so the flash starts after pending UI work
                            // on the window's dispatcher.
                            FlashWindow.Start(ctrl as System.Windows.Window);
                        }
                        );
                    }
                    else
                    {
                        (ctrl as CallWindow).SendChatReadNotify(false);
                    }
                }
            }
        }

        /// <summary>
        /// Copies both values into the window; Data2 is cast to the concrete RouteState class, so
        /// any other IRouteState implementation would fail the cast.
        /// </summary>
        private void DoOnCallStateChanged(object sender, DataEventMultiArgs<CallState, IRouteState> e)
        {
            (ctrl as CallWindow).CallState = e.Data1;
            (ctrl as CallWindow).RouteState = (QualaZo.Model.CallsState.RouteState)e.Data2;
        }

        #region - ICallControler Members -

        #region - ADD -

        /// <summary>
        /// Adds or selects the tab first, then activates and focuses the window at ApplicationIdle
        /// so this happens after the new tab has been processed by the dispatcher.
        /// </summary>
        public void Handle(Contact obj, EMsgWndRequestType reqType, object phone, bool isSelected, DateTime? date, string messageid)
        {
            ctrl.Add(obj, reqType, phone, isSelected, date, messageid);
            (ctrl as CallWindow).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (Action)delegate
                {
                    (ctrl as CallWindow).Activate();
                    (ctrl as CallWindow).Focus();
                }
            );
        }

        /// <summary>
        /// Group tabs are never selected on creation and carry no date or message id.
        /// </summary>
        public void Handle(Group obj, EMsgWndRequestType reqType, object phone)
        {
            ctrl.Add(obj, reqType, phone, false, null, null);

        }

        /// <summary>
        /// Opens or updates a conference tab. When confID is empty or no conference tab has that
        /// ID, a new tab is added. When such a tab exists but confName is empty, its member list is
        /// replaced by contacts, at most 30. When both exist, the tab's backup membership is
        /// restored and contacts are merged into it without duplicates, again capped at 30.
        /// </summary>
        public void Handle(ObservableCollection<ContactsListItem> contacts, EMsgWndRequestType requestType, bool isSelected, string confName, string createdName, string confID)
        {
            CallWindowItem c;

            if (string.IsNullOrEmpty(confID) || ((ctrl as CallWindow).ObjectsCollection.Where(p => p.IsConference && p.ConferenceID == confID).Count() == 0) || string.IsNullOrEmpty(confName))
            {
                // Repeats the first two tests of the outer condition; if neither holds, reaching
                // here means confName was empty and an existing tab is reused.
                if (string.IsNullOrEmpty(confID) || ((ctrl as CallWindow).ObjectsCollection.Where(p => p.IsConference && p.ConferenceID == confID).Count() == 0))
                {
                    ctrl.Add(contacts, requestType, isSelected, confID, createdName);
                }
                else
                {
                    foreach (var a in (ctrl as CallWindow).ObjectsCollection.Where(p => p.IsConference && p.ConferenceID == confID))
                    {
                        CallWindowItem callItem = a;
                        (callItem.Item as ObservableCollection<ContactsListItem>).Clear();

                        // Example: 35 incoming contacts give one warning and keep the first 30.
                        // contacts is replaced, so later matching tabs receive the already trimmed
                        // list and no second warning.
                        if (contacts.Count > 30)
                        {
                            WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                            cmd.Message = I18N._("Only ") + 30.ToString() + I18N._(" contacts can be added to one conference.");
                            cmd.Execute();
                            contacts = new ObservableCollection<ContactsListItem>(contacts.Take(30).ToList());
                        }

                        foreach (ContactsListItem i in contacts)
                        {
                            // Clearing MessageNotify removes any per-contact message status text
                            // for members shown in the conference.
                            i.Contact.MessageNotify = String.Empty;
                            (callItem.Item as ObservableCollection<ContactsListItem>).Add(i);
                        }
                    }
                }
            }
            else
            {
                foreach (var a in (ctrl as CallWindow).ObjectsCollection.Where(p => p.IsConference && p.ConferenceID == confID))
                {
                    c = a;
                    // Restoring ItemBackup first makes the merge start from the saved membership
                    // rather than from edits made since then.
                    if (c.ItemBackup != null && c.ItemBackup.Any())
                    {
                        (c.Item as ObservableCollection<ContactsListItem>).Clear();
                        foreach (var item in c.ItemBackup)
                        {
                            item.Contact.MessageNotify = String.Empty;
                            (c.Item as ObservableCollection<ContactsListItem>).Add(item);
                        }
                    }

                    foreach (ContactsListItem addpart in contacts)
                    {
                        // Contacts with a positive Id are deduplicated by Id.
                        if (addpart.Contact.Id > 0)
                        {
                            IEnumerable<ContactsListItem> contactOnConferenceList = (c.Item as ObservableCollection<ContactsListItem>).Where(old => old.Contact != null && old.Contact.Id == addpart.Contact.Id);
                            if (contactOnConferenceList != null && !contactOnConferenceList.Any())
                            {
                                // Example: with 30 members already present, 30 + 1 > 30, so the
                                // warning is shown and break stops adding any remaining incoming
                                // contacts to this tab.
                                if ((c.Item as ObservableCollection<ContactsListItem>).Count + 1 > 30)
                                {
                                    WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                                    cmd.Message = I18N._("Only ") + 30.ToString() + I18N._(" contacts can be added to one conference.");
                                    cmd.Execute();
                                    break;
                                }
                                addpart.Contact.MessageNotify = String.Empty;
                                (c.Item as ObservableCollection<ContactsListItem>).Add(addpart);
                            }
                        }
                        else
                        {
                            // Contacts without a positive Id are matched on the Number of their
                            // first phone; the filter also requires addpart.Contact.Id to be
                            // exactly 0 and both contacts to have phones.
                            IEnumerable<ContactsListItem> contactOnConferenceList = (c.Item as ObservableCollection<ContactsListItem>).Where(contact => contact.Contact != null && (addpart.Contact.Id == 0) && addpart.Contact.Phones != null && addpart.Contact.Phones.Any() && contact.Contact.Phones.Any() && contact.Contact.Phones.First().Number == addpart.Contact.Phones.First().Number);
                            if (contactOnConferenceList != null && !contactOnConferenceList.Any())
                            {
                                if ((c.Item as ObservableCollection<ContactsListItem>).Count + 1 > 30)
                                {
                                    WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                                    cmd.Message = I18N._("Only " + 30.ToString() + " contacts can be added to one conference.");
                                    cmd.Execute();
                                    break;
                                }
                                addpart.Contact.MessageNotify = String.Empty;
                                (c.Item as ObservableCollection<ContactsListItem>).Add(addpart);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Double dispatch: the command calls back its own VisitCallController overload with this
        /// controller.
        /// </summary>
        public void ServeCallController(AppCommand cmd)
        {
            cmd.VisitCallController(this);
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// Delegates to the view, which holds the state to restore.
        /// </summary>
        public void RestoreState()
        {
            ctrl.RestoreState();
        }
        #endregion

        #endregion
        #region - private methods -

        #region - Event handlers init -
        /// <summary>
        /// Wires every view event this controller handles. Some events exist only on CallWindow and
        /// are reached through the cast. The subscription to the Ctip2Controller event is on a
        /// static member, which keeps this instance referenced for as long as that subscription
        /// remains.
        /// </summary>
        private void InitEvents()
        {
            ctrl.OnAddContact += DoOnAddContact;
            ctrl.OnShowContacts += ctrl_OnShowContacts;
            ctrl.OnEditContact += DoOnEditContact;
            ctrl.OnMakeConference += ctrl_OnMakeConference;
            ctrl.OnAddContactToGroup += DoOnAddContactToGroup;
            ctrl.OnCallRequest += ctrl_OnCallRequest;
            ctrl.OnSendSmsRequest += ctrl_OnSendSmsRequest;
            ctrl.OnSendChatNotify += ctrl_OnSendChatNotify;
            ctrl.OnSetVisibility += ctrl_OnSetVisibility;
            ctrl.OnConferenceGatheringEnd += ctrl_OnConferenceGatheringEnd;
            ctrl.OnWindowActiveChanged += ctrl_OnWindowActiveChanged;
            ctrl.OnUpdateDatabaseRequest += ctrl_OnUpdateDatabaseRequest;
            ctrl.OnUpdateDatabaseContactsRequest += ctrl_OnUpdateDatabaseContactsRequest;
            ctrl.OnCreateGroup += ctrl_OnCreateGroup;
            ctrl.OnAddToConference += ctrl_OnAddToConference;
            (ctrl as CallWindow).OnCallWindowClose += PhoneCTICallController_OnCallWindowClose;
            (ctrl as CallWindow).OnContactClicking += PhoneCTICallController_OnContactClicking;
            (ctrl as CallWindow).OnContactRemoveFromConference += PhoneCTICallController_OnContactRemoveFromConference;
            (ctrl as CallWindow).NewConferenceName += PhoneCTICallController_NewConferenceName;
            (ctrl as CallWindow).OnConferenceChangeName += PhoneCTICallController_OnConferenceChangeName;
            ctrl.OnUpringConference += ctrl_OnUpringConference;

            Ctip2Controller.OnSMSRegisterInfoAns += new EventHandler<DataEventArgs<object>>(Ctip2Controller_OnSMSRegisterInfoAns);
        }
        #endregion

        #region - Window Events -
        /// <summary>
        /// Finishes editing the selected conference tab. For an existing chat conference, which has
        /// a non-empty ItemBackup, it notifies the previous members about any added members. For a
        /// new conference, without a backup, it makes the current user the leader. In both cases it
        /// finally marks the window and every conference tab complete at ApplicationIdle.
        /// </summary>
        internal void OnConferenceCompleted()
        {
            if ((ctrl as CallWindow).SelectedCallWindowItem != null && (ctrl as CallWindow).SelectedCallWindowItem.IsConference)
            {

                if ((ctrl as CallWindow).SelectedCallWindowItem.ItemBackup != null && (ctrl as CallWindow).SelectedCallWindowItem.ItemBackup.Any())
                {
                    if ((ctrl as CallWindow).SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message)
                    {
                        ObservableCollection<ContactsListItem> d = (ctrl as CallWindow).SelectedCallWindowItem.ItemBackup;
                        bool addContact = false;
                        foreach (ContactsListItem addpart in (ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>)
                        {
                            // A member counts as new when it has a number and no backup member has
                            // the same number. Example: backup {101, 102}, current {101, 102,
                            // 103}: 103 is new, so addContact becomes true and the loop stops.
                            if (!d.Any(old => (old.Contact.HasNumber) && (addpart.Contact.HasNumber) && (old.Contact.Number == addpart.Contact.Number)))
                            {
                                if (addpart.Contact.HasNumber)
                                {
                                    addContact = true;
                                    break;
                                }
                            }
                        }
                        if (addContact)
                        {
                            try
                            {
                                if ((ctrl as CallWindow).SelectedCallWindowItem.IsConference)
                                {
                                    // Unreachable when entered from the outer checks, which
                                    // already require the backup to be non-empty.
                                    if (!d.Any())
                                    {
                                        return;
                                    }

                                    foreach (ContactsListItem item in d)
                                    {
                                        // DefaultPhoneId 0 is the same reset SendSmsByPhoneCTI
                                        // applies when it switches members to internal chat
                                        // numbers, so the notices below go to internal numbers.
                                        item.Contact.DefaultPhoneId = 0;
                                    }

                                    (ctrl as CallWindow).RefreshNumbersList();
                                }
                            }
                            catch { }

                            // One id shared by every notice in this round, sent as their ThreadID.
                            string liniaCinderelloId = null;
                            if ((int)(ctrl as CallWindow).SelectedCallWindowItem.ReqType == (int)EMsgWndRequestType.Message && (ctrl as CallWindow).SelectedCallWindowItem.IsConference
                                    && d != null && d.Any())
                            {
                                liniaCinderelloId = SMSSendReqCmd.GenerateSmsId();
                            }

                            // Notices go only to the backup members, the membership before this
                            // edit, and only to those that have a number.
                            foreach (ContactsListItem messageNotificationDataItem in d)
                            {
                                if (!messageNotificationDataItem.Contact.HasNumber)
                                {
                                }
                                else
                                {
                                    SMSSendReqCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetSMSSendReqCmd();
                                    // cmd_OnResult handles the reply; these notices carry no Text,
                                    // so it never logs them.
                                    cmd.OnResult += new EventHandler<DataEventMultiArgs<ISMSSendReqCmd, ICmdResult>>(cmd_OnResult);
                                    cmd.Param.Number = messageNotificationDataItem.Contact.DefaultNumber.ToString();
                                    cmd.Param.Type = ETypeSMSNumber.Internal;
                                    cmd.Param.ThreadID = liniaCinderelloId;
                                    cmd.Param.SmsContact = messageNotificationDataItem.Contact;
                                    cmd.Param.CallWindowItem = new DataEventArgs<CallWindowItem>((ctrl as CallWindow).SelectedCallWindowItem);

                                    // Always true on this path: the tab is a Message conference
                                    // and the backup is non-empty.
                                    if ((int)(ctrl as CallWindow).SelectedCallWindowItem.ReqType == (int)EMsgWndRequestType.Message && (ctrl as CallWindow).SelectedCallWindowItem.IsConference
                                         && d != null && d.Any())
                                    {
                                        // Example for conference "C1", backup {101, 102}, members
                                        // {101 as leader, 102, 103}:
                                        // "<Conference><Id>C1</Id><SystemMsg>ADD
                                        // 103;</SystemMsg><Parts>l101;102;103;</Parts></Conference>".
                                        // The "l" prefix marks the leader.
                                        cmd.Param.UserData = @"<Conference><Id>" + (ctrl as CallWindow).SelectedCallWindowItem.ConferenceID + @"</Id>";
                                        cmd.Param.UserData += @"<SystemMsg>";
                                        cmd.Param.UserData += "ADD ";
                                        foreach (ContactsListItem addpart in (ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>)
                                        {
                                            if (!d.Any(old => (old.Contact.HasNumber) && (addpart.Contact.HasNumber) && (old.Contact.Number == addpart.Contact.Number)))
                                            {
                                                if (addpart.Contact.HasNumber)
                                                {
                                                    cmd.Param.UserData += addpart.Contact.Number + ";";
                                                }
                                            }
                                        }
                                        cmd.Param.UserData += @"</SystemMsg><Parts>";
                                        foreach (ContactsListItem item in (ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>)
                                        {
                                            if (item.Contact.HasNumber)
                                            {
                                                cmd.Param.UserData += (item.IsLeader ? "l" : "") + item.Contact.Number + ";";
                                            }
                                        }
                                        cmd.Param.UserData += @"</Parts></Conference>";
                                        // The protocol text uses CRLF line ends, so bare LF is
                                        // widened; the same step is applied before every UserData
                                        // send.
                                        cmd.Param.UserData = cmd.Param.UserData.Replace("\n", "\r\n");
                                        cmd.Execute();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No backup means a newly gathered conference; the user is made its leader.
                    ObservableCollection<ContactsListItem> c = (ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>;
                    if (!c.Any(p => p.Contact.HasNumber && p.Contact.Number == AppUser.Number))
                    {
                        // If the user's own contact cannot be found, the conference stays without
                        // a leader entry.
                        Contact tempContact = AppUser.FindContactByNumber(AppUser.Number);
                        if (tempContact != null)
                        {
                            (((ctrl as CallWindow).SelectedCallWindowItem.Item) as ObservableCollection<ContactsListItem>).Add(new ContactsListItem { Contact = tempContact, IsLeader = true });
                        }
                    }
                    else
                    {
                        foreach (ContactsListItem item in (ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>)
                        {
                            if (item.Contact.HasNumber && item.Contact.Number == AppUser.Number)
                            {
                                item.IsLeader = true;
                            }
                        }

                        // Clearing and re-adding the same items makes the ObservableCollection
                        // raise change notifications, so bound views pick up the updated IsLeader
                        // flags.
                        List<ContactsListItem> temp = new List<ContactsListItem>();
                        foreach (var item in (ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>)
                        {
                            temp.Add(item);
                        }
                        ((ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>).Clear();
                        foreach (var item in temp)
                        {
                            ((ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>).Add(item);
                        }
                    }
                }
            }

            if (ctrl != null)
            {
                (ctrl as CallWindow).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (Action)delegate
                {
                    // Deferred to ApplicationIdle so it runs after the membership changes above
                    // have been processed by the UI.
                    if ((ctrl as CallWindow).ObjectsCollection != null)
                    {
                        (ctrl as CallWindow).RefreshNumbersList();
                        (ctrl as CallWindow).IsConferenceCompleted = true;
                        foreach (CallWindowItem cwi in (ctrl as CallWindow).ObjectsCollection)
                        {
                            if (cwi.IsConference)
                            {
                                cwi.IsConferenceComplete = true;
                            }
                        }
                    }
                }
                );
            }
        }

        /// <summary>
        /// Relays the view's gathering-end event to this controller's subscribers with empty args.
        /// </summary>
        private void ctrl_OnConferenceGatheringEnd(object sender, EventArgs e)
        {
            if (OnConferenceGatheringEnd != null)
            {
                OnConferenceGatheringEnd(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Starts a conference from one clicked contact. The user's own contact is added as leader,
        /// or flagged as leader if already present, and a Conference HandleCmd is executed. Then a
        /// one-shot collection listener selects the resulting tab and opens the add-to-conference
        /// dialog.
        /// </summary>
        private void ctrl_OnMakeConference(object sender, DataEventArgs<Contact> e)
        {
            if (this.AppUser != null)
            {
                HandleCmd cmd = cmdFactory.AppCommandFactory.GetHandleCmd();
                cmd.ConferenceContacts = new ObservableCollection<ContactsListItem>();
                cmd.ConferenceContacts.Add(new ContactsListItem { Contact = e.Data });

                try
                {
                    if (!cmd.ConferenceContacts.Any(c => (c.Contact != null) && c.Contact.HasNumber && (c.Contact.Number == this.AppUser.Number)))
                    {
                        // First() throws when no contact matches the user's number; the empty
                        // catch then lets the conference start without a leader entry.
                        Contact tmpContact = this.AppUser.GetMatchingContactsForNumber(this.AppUser.Number).First();
                        cmd.ConferenceContacts.Add(new ContactsListItem { Contact = tmpContact, IsLeader = true });
                    }
                    else
                    {
                        cmd.ConferenceContacts.First(c => (c.Contact != null) && c.Contact.HasNumber && (c.Contact.Number == this.AppUser.Number)).IsLeader = true;
                    }
                }
                catch { }

                cmd.RequestType = EMsgWndRequestType.Conference;
                cmd.Execute();
                (ctrl as CallWindow).ObjectsCollection.CollectionChanged += ObjectsCollection_CollectionChanged;
            }
        }

        /// <summary>
        /// Unsubscribes on the first Add so it reacts to one new tab only. The added CallWindowItem
        /// is selected, and AddToConferenceClick is queued at ApplicationIdle so it runs once the
        /// selection has been applied.
        /// </summary>
        private void ObjectsCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                (ctrl as CallWindow).ObjectsCollection.CollectionChanged -= ObjectsCollection_CollectionChanged;
                foreach (var newItem in e.NewItems)
                {
                    if (newItem is CallWindowItem)
                    {
                        var item = newItem as CallWindowItem;
                        (ctrl as CallWindow).PART_MainTabControl.SelectedItem = item;

                        (ctrl as CallWindow).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (Action)delegate
                        {
                            (ctrl as CallWindow).AddToConferenceClick(this, null);
                        }
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Relays the view's request to show contacts.
        /// </summary>
        private void ctrl_OnShowContacts(object sender, EventArgs e)
        {
            if (OnShowContacts != null)
            {
                OnShowContacts(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sends read receipts for internal chat. It runs only when the user's AppState is
        /// "AVAILABLE" (case-insensitive) or Data2 forces it. For each contact concerned, an
        /// incoming internal message with any content in Read state triggers one
        /// "&lt;Notify&gt;Message displayed&lt;/Notify&gt;" SMS. Then all such contents move from
        /// Read to ReadSent so the same messages are not acknowledged twice, and the history is
        /// saved.
        /// </summary>
        private void ctrl_OnSendChatNotify(object sender, DataEventMultiArgs<CallWindowItem, bool> e)
        {
            if (this.AppUser != null && !string.IsNullOrEmpty(this.AppUser.AppState) && (this.AppUser.AppState.ToUpper() == "AVAILABLE" || e.Data2))
            {
                CallWindowItem callWindowItem = e.Data1;
                Contact contact = callWindowItem != null ? callWindowItem.Item as Contact : null;
                if (contact != null)
                {
                    try
                    {
                        if (contact.SmsLog.Any(s => s.IsIncomming && !s.IsExternalMessage && s.ContentList.Any(c => c.Status == SmsStatus.Read)))
                        {
                            SMSSendReqCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetSMSSendReqCmd();
                            // For a single contact the receipt goes to the tab's CurrentNumber;
                            // conference members use their own Number.
                            cmd.Param.Number = callWindowItem.CurrentNumber;
                            cmd.Param.Type = ETypeSMSNumber.Internal;
                            cmd.Param.UserData = @"<Notify>Message displayed</Notify>";
                            cmd.Param.UserData = cmd.Param.UserData.Replace("\n", "\r\n");
                            cmd.Execute();
                        }

                        // The status text shown on the contact follows the same Read to ReadSent
                        // step as the log entries.
                        if (contact.MessageNotify == SmsStatusToTextConverter.Convert(SmsStatus.Read, true))
                        {
                            contact.MessageNotify = SmsStatusToTextConverter.Convert(SmsStatus.ReadSent, true);
                        }

                        foreach (var smsl in contact.SmsLog)
                        {
                            SmsLogItem smsLogItem = smsl;
                            if (smsLogItem.IsIncomming && !smsLogItem.IsExternalMessage)
                            {
                                foreach (var content in smsLogItem.ContentList)
                                {
                                    SmsLogItem.SmsContentItem contentItem = content;
                                    if (contentItem.Status == SmsStatus.Read)
                                    {
                                        contentItem.Status = SmsStatus.ReadSent;
                                    }
                                }
                            }
                        }
                        // Any exception in the block above lands in the empty catch, which also
                        // skips this save.
                        UpdateDatabase();
                    }
                    catch { }
                }
                else if (callWindowItem.Item is ObservableCollection<ContactsListItem>)
                {
                    // Conference tab: the same receipt logic runs for each member that has a
                    // number, each in its own try so one failing member does not stop the rest.
                    ObservableCollection<ContactsListItem> contactList = callWindowItem.Item as ObservableCollection<ContactsListItem>;
                    foreach (ContactsListItem item in contactList)
                    {
                        if (item.Contact.HasNumber)
                        {
                            try
                            {
                                if (item.Contact.SmsLog.Any(s => s.IsIncomming && !s.IsExternalMessage && s.ContentList.Any(c => c.Status == SmsStatus.Read)))
                                {
                                    SMSSendReqCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetSMSSendReqCmd();
                                    cmd.Param.Number = item.Contact.Number;
                                    cmd.Param.Type = ETypeSMSNumber.Internal;
                                    cmd.Param.UserData = @"<Notify>Message displayed</Notify>";
                                    cmd.Param.UserData = cmd.Param.UserData.Replace("\n", "\r\n");
                                    cmd.Execute();
                                }

                                if (item.Contact.MessageNotify == SmsStatusToTextConverter.Convert(SmsStatus.Read, true))
                                {
                                    item.Contact.MessageNotify = SmsStatusToTextConverter.Convert(SmsStatus.ReadSent, true);
                                }

                                foreach (var smsl in item.Contact.SmsLog)
                                {
                                    SmsLogItem smsLogItem = smsl;
                                    if (smsLogItem.IsIncomming && !smsLogItem.IsExternalMessage)
                                    {
                                        foreach (var content in smsLogItem.ContentList)
                                        {
                                            SmsLogItem.SmsContentItem contentItem = content;
                                            if (contentItem.Status == SmsStatus.Read)
                                            {
                                                contentItem.Status = SmsStatus.ReadSent;
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    UpdateDatabase();
                }
            }
        }

        /// <summary>
        /// Opens the call window for a conference: the members are copied into a new collection and
        /// sent with ShowCallWindow, no single contact, and ModyfingConference false.
        /// OnConferenceComplete is raised even when no member list came in.
        /// </summary>
        void ctrl_OnUpringConference(object sender, DataEventArgs<ObservableCollection<ContactsListItem>> e)
        {
            if (e.Data != null)
            {
                var cmd = cmdFactory.AppCommandFactory.GetServeCallRequestCmd();
                cmd.CallRequest = CallRequest.ShowCallWindow;
                cmd.Contact = null;
                cmd.ConferenceContacts = new ObservableCollection<ContactsListItem>();
                foreach (var i in e.Data)
                {
                    cmd.ConferenceContacts.Add(i);
                }
                cmd.ModyfingConference = false;
                cmd.Execute();
            }
            if (OnConferenceComplete != null)
            {
                OnConferenceComplete(this, new EventArgs());
            }
        }

        /// <summary>
        /// Re-raises with this controller as sender and fresh args wrapping the same tab.
        /// </summary>
        void PhoneCTICallController_NewConferenceName(object sender, DataEventArgs<CallWindowItem> e)
        {
            if (OnNewConferenceName != null)
            {
                OnNewConferenceName(this, new DataEventArgs<CallWindowItem>(e.Data));
            }
        }

        /// <summary>
        /// Removes a member from the selected conference after a Yes/No confirmation, worded as
        /// leaving when the member is the user. A member without a number is just removed from the
        /// tab's list. For a numbered member in a chat conference, every numbered member, the
        /// removed one included, gets a notice; the member is not removed from the list here.
        /// </summary>
        void PhoneCTICallController_OnContactRemoveFromConference(object sender, DataEventArgs<ContactsListItem> e)
        {
            if (e.Data != null)
            {
                IDialogControl dialog = cmdFactory.GuiDialog.GetDialogControl();
                dialog.Type = DialogType.DIALOG_YESNO;
                dialog.Icon = DialogIcon.ICON_WARNING;
                bool result;
                if (this.AppUser != null && e.Data.Contact.HasNumber && e.Data.Contact.Number == this.AppUser.Number)
                {
                    result = dialog.ShowModal(I18N._("Do you really want to abandon this conference?"), string.Empty);
                }
                else
                {
                    result = dialog.ShowModal(I18N._("Do you really want to remove this contact from the conference?"), string.Empty);
                }

                if (result)
                {
                    // Members without a number take part in no notices, so a local removal is
                    // enough.
                    if (!e.Data.Contact.HasNumber)
                    {
                        if ((this.ctrl as CallWindow).SelectedCallWindowItem != null && (this.ctrl as CallWindow).SelectedCallWindowItem.Item is ObservableCollection<ContactsListItem>)
                        {
                            ((this.ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>).Remove(e.Data);
                        }
                    }
                    else
                    {
                        CallWindowItem currentWindow = (this.ctrl as CallWindow).SelectedCallWindowItem;
                        // Only chat (Message) conferences are notified; for other request types a
                        // confirmed removal of a numbered member does nothing further.
                        if (currentWindow.ReqType == EMsgWndRequestType.Message)
                        {
                            ObservableCollection<ContactsListItem> cwi = currentWindow != null ? currentWindow.Item as ObservableCollection<ContactsListItem> : null;
                            try
                            {
                                if (currentWindow.IsConference)
                                {
                                    if (!cwi.Any())
                                    {
                                        return;
                                    }
                                    foreach (ContactsListItem item in cwi)
                                    {
                                        item.Contact.DefaultPhoneId = 0;
                                    }
                                    (this.ctrl as CallWindow).RefreshNumbersList();
                                }
                            }
                            catch { }

                            // One shared ThreadID for all removal notices of this action.
                            string liniaCinderelloId = null;
                            if ((int)currentWindow.ReqType == (int)EMsgWndRequestType.Message && currentWindow.IsConference
                                    && cwi != null && cwi.Any())
                            {
                                liniaCinderelloId = SMSSendReqCmd.GenerateSmsId();
                            }

                            foreach (ContactsListItem messageNotificationDataItem in cwi)
                            {
                                if (!messageNotificationDataItem.Contact.HasNumber)
                                {
                                }
                                else
                                {
                                    SMSSendReqCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetSMSSendReqCmd();
                                    cmd.OnResult += new EventHandler<DataEventMultiArgs<ISMSSendReqCmd, ICmdResult>>(cmd_OnResult);
                                    cmd.Param.Number = messageNotificationDataItem.Contact.DefaultNumber.ToString();
                                    cmd.Param.Type = ETypeSMSNumber.Internal;
                                    cmd.Param.ThreadID = liniaCinderelloId;
                                    cmd.Param.SmsContact = messageNotificationDataItem.Contact;
                                    cmd.Param.CallWindowItem = new DataEventArgs<CallWindowItem>(currentWindow);

                                    if ((int)currentWindow.ReqType == (int)EMsgWndRequestType.Message && currentWindow.IsConference
                                         && cwi != null && cwi.Any())
                                    {
                                        cmd.Param.UserData = @"<Conference><Id>" + currentWindow.ConferenceID + @"</Id>";
                                        cmd.Param.UserData += @"<SystemMsg>";
                                        // "ABB" marks the user leaving, "DEL" another member's
                                        // removal; the number follows with no trailing semicolon.
                                        // Example: user 101 removes 102 from {l101, 102, 103}:
                                        // "<SystemMsg>DEL
                                        // 102</SystemMsg><Parts>l101;103;</Parts>".
                                        if (e.Data.Contact.HasNumber && e.Data.Contact.Number == this.AppUser.Number)
                                        {
                                            cmd.Param.UserData += @"ABB ";
                                        }
                                        else
                                        {
                                            cmd.Param.UserData += @"DEL ";
                                        }
                                        cmd.Param.UserData += e.Data.Contact.Number;
                                        cmd.Param.UserData += @"</SystemMsg><Parts>";
                                        foreach (ContactsListItem item in cwi)
                                        {
                                            // The removed number is left out of Parts, so
                                            // receivers get the membership after removal.
                                            if (item.Contact.Number != e.Data.Contact.Number && item.Contact.HasNumber)
                                            {
                                                cmd.Param.UserData += (item.IsLeader ? "l" : "") + item.Contact.Number + ";";
                                            }
                                        }
                                        cmd.Param.UserData += @"</Parts></Conference>";
                                        cmd.Param.UserData = cmd.Param.UserData.Replace("\n", "\r\n");
                                        cmd.Execute();
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Relays the add-to-conference request with new args wrapping the same tab.
        /// </summary>
        void ctrl_OnAddToConference(object sender, DataEventArgs<CallWindowItem> e)
        {
            if (OnAddToConference != null)
            {
                OnAddToConference(sender, new DataEventArgs<CallWindowItem>(e.Data));
            }
        }

        /// <summary>
        /// Builds an unsaved Group from the listed contacts in their order and hands it to
        /// OnAddAsAGroup subscribers; nothing is stored here.
        /// </summary>
        void ctrl_OnCreateGroup(object sender, DataEventArgs<ObservableCollection<ContactsListItem>> e)
        {
            Group group = new Group();
            foreach (ContactsListItem item in e.Data)
            {
                group.Contacts.Add(item.Contact);
            }
            if (OnAddAsAGroup != null)
            {
                OnAddAsAGroup(this, new DataEventArgs<Group>(group));
            }
        }

        /// <summary>
        /// Handles a contact click. The number to use comes from DefaultNumber: a Phone gives its
        /// Number and copies its CLIR to the contact, and a string is used as is. LastUsed is
        /// stamped. The action then shows the call window, opens a message tab (SMS for a Phone
        /// default, chat otherwise) or places a call. With no action the contact goes straight to
        /// CallOrTransfer.
        /// </summary>
        private void PhoneCTICallController_OnContactClicking(object sender, DataEventMultiArgs<DoubleClickAction?, Contact> e)
        {
            DoubleClickAction? action = e.Data1;
            Contact contact = e.Data2;

            var cmd = cmdFactory.AppCommandFactory.GetServeCallRequestCmd();
            var cmd2 = cmdFactory.AppCommandFactory.GetHandleCmd();
            string selectedPhone = "";
            // Set on every click, though only the ShowMsgWnd case executes cmd2.
            cmd2.ClearSearchCriteria = true;

            if (contact != null)
            {
                if (contact.DefaultNumber is Phone)
                {
                    selectedPhone = (contact.DefaultNumber as Phone).Number;
                    contact.CLIR = (contact.DefaultNumber as Phone).CLIR;
                }
                else if (contact.DefaultNumber is string)
                {
                    selectedPhone = contact.DefaultNumber.ToString();
                }
                contact.LastUsed = DateTime.Now;
            }

            if (action != null)
            {
                switch (action.Value)
                {
                    case DoubleClickAction.ShowCallWnd:
                        cmd.CallRequest = CallRequest.ShowCallWindow;

                        cmd.Contact = contact;
                        contact.SelectedNumber = selectedPhone;
                        cmd.Execute();

                        break;
                    case DoubleClickAction.ShowMsgWnd:
                        cmd2.Contact = contact;
                        cmd2.IsSelected = true;
                        cmd2.Phone = contact.DefaultNumber;
                        cmd2.RequestType = contact.DefaultNumber is Phone ? EMsgWndRequestType.Sms : EMsgWndRequestType.Message;
                        cmd2.Execute();
                        break;
                    case DoubleClickAction.MakeCall:

                        if (contact != null)
                        {
                            if (!selectedPhone.IsEmpty())
                            {
                                // A fresh Contact with just the chosen number and the comment is
                                // passed, so CallOrTransfer sees only those two values.
                                CallOrTransfer(new Contact { SelectedNumber = selectedPhone, Comment = contact.Comment });
                            }
                            else if (!string.IsNullOrEmpty(contact.SelectedNumber))
                            {
                                CallOrTransfer(new Contact { SelectedNumber = contact.SelectedNumber, Comment = contact.Comment });
                            }
                        }

                        break;
                }
            }
            else
            {
                CallOrTransfer(contact);
            }

        }

        /// <summary>
        /// Does nothing unless the contact has a SelectedNumber. The display window always receives
        /// the contact; its CallRequest is CallTo only when the UseDBClickInContacts setting is on,
        /// and otherwise stays null.
        /// </summary>
        public void CallOrTransfer(Contact contact)
        {
            CallRequest? req = null;
            bool ok = false;
            ShowDisplayWindowCmd msgWnd = cmdFactory.AppCommandFactory.GetShowDisplayWindowCmd();
            QueryDialogCmd qd = cmdFactory.GetQueryDialogCmd();
            if (contact != null && !string.IsNullOrEmpty(contact.SelectedNumber))
            {
                ok = true;
                if (GalroliaSettings.Default.UseDBClickInContacts)
                {
                    req = CallRequest.CallTo;
                }

                if (ok)
                {
                    msgWnd.CallRequest = req;
                    msgWnd.Contact = contact;
                    msgWnd.Execute();
                }
            }
        }

        /// <summary>
        /// Relays the window's close as this controller's OnCallWindowClose.
        /// </summary>
        void PhoneCTICallController_OnCallWindowClose(object sender, EventArgs e)
        {
            if (OnCallWindowClose != null)
            {
                OnCallWindowClose(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applies the server's SMS registration answer to the user. LongSMS is copied as is.
        /// ExternalSMS is parsed by its string form, case-insensitively, into ESMSAccess, and any
        /// parse failure falls back to SMS_Disabled. Enum.Parse also accepts a numeric string, even
        /// for a value no member has.
        /// </summary>
        private void Ctip2Controller_OnSMSRegisterInfoAns(object sender, DataEventArgs<object> e)
        {
            if (this.AppUser != null)
            {
                var result = e.Data as SMSRegisterInfoAns;
                if (result != null)
                {
                    this.AppUser.LongSMSAllowed = result.LongSMS;
                    try
                    {
                        this.AppUser.SMSAccess = (ESMSAccess)Enum.Parse(typeof(ESMSAccess), result.ExternalSMS.ToString(), true);
                    }
                    catch
                    {
                        this.AppUser.SMSAccess = ESMSAccess.SMS_Disabled;
                    }
                }
            }
        }

        /// <summary>
        /// Saves only the message history.
        /// </summary>
        private void ctrl_OnUpdateDatabaseRequest(object sender, EventArgs e)
        {
            UpdateDatabaseCmd cmd = cmdFactory.AppCommandFactory.GetUpdateDatabaseCmd();
            cmd.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveHistory;
            cmd.Execute();
        }

        /// <summary>
        /// Contacts are saved before the book refresh, so the refresh reads the stored state.
        /// </summary>
        private void ctrl_OnUpdateDatabaseContactsRequest(object sender, EventArgs e)
        {
            UpdateDatabaseCmd cmd = cmdFactory.AppCommandFactory.GetUpdateDatabaseCmd();
            cmd.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts;
            cmd.Execute();

            RefreshBookCmd cmd2 = cmdFactory.AppCommandFactory.GetRefreshBookCmd();
            cmd2.Execute();
        }

        private void ctrl_OnSetVisibility(object sender, DataEventArgs<bool> e)
        {
            // While the window is still transparent and its first tab is the "Galrolia" item added
            // in the constructor, a visibility change closes the window instead of showing it.
            if ((ctrl as CallWindow).Opacity < 1 && ((ctrl as CallWindow).ObjectsCollection != null && (ctrl as CallWindow).ObjectsCollection.Count > 0 && ((ctrl as CallWindow).ObjectsCollection[0].Item is Contact && ((ctrl as CallWindow).ObjectsCollection[0].Item as Contact).Number == "Galrolia")))
            {
                (ctrl as CallWindow).Close();
            }

            // Raised after the check above, even when the window has just been closed.
            if (OnCallWindowVisibilityChanged != null)
            {
                OnCallWindowVisibilityChanged(this, new DataEventArgs<bool>(e.Data));
            }
        }

        /// <summary>
        /// Relays window activation changes.
        /// </summary>
        private void ctrl_OnWindowActiveChanged(object sender, DataEventArgs<bool> e)
        {
            if (OnCallWindowActivityChanged != null)
            {
                OnCallWindowActivityChanged(this, new DataEventArgs<bool>(e.Data));
            }
        }

        /// <summary>
        /// Routes a send request. A Phone communicator requires a CTIP2 connection; an XMPP
        /// communicator goes to SendSmsByXMPP with no connection check. Without a selected
        /// communicator, only Sms and Message request types are sent, through CTI. When CTI is
        /// offline, a modal warning appears and Sent is reset so the user can retry.
        /// </summary>
        void ctrl_OnSendSmsRequest(object sender, DataEventArgs<CallWindowItem> e)
        {
            CallWindowItem callWindowItem = e.Data;
            Contact contact = callWindowItem != null ? callWindowItem.Item as Contact : null;

            if (e.Data.SelectedCommunicator != null)
            {
                if (e.Data.SelectedCommunicator.Typ == CommunicatorType.Phone)
                {
                    if (CTIController.CTIP2Connected)
                    {
                        SendSmsByPhoneCTI(sender, e);
                    }
                    else
                    {
                        WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                        cmd.Message = I18N._("You have to be connected to perform this operation.");
                        cmd.Modal = true;
                        cmd.Execute();
                        e.Data.Sent = false;
                    }
                }
                else if (e.Data.SelectedCommunicator.Typ == CommunicatorType.XMPP)
                {
                    SendSmsByXMPP(sender, e);
                }
            }
            else
            {
                if (e.Data.ReqType == EMsgWndRequestType.Sms || e.Data.ReqType == EMsgWndRequestType.Message)
                {
                    if (CTIController.CTIP2Connected)
                    {
                        SendSmsByPhoneCTI(sender, e);
                    }
                    else
                    {
                        WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                        cmd.Message = I18N._("You have to be connected to perform this operation.");
                        cmd.Modal = true;
                        cmd.Execute();
                        e.Data.Sent = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the window's SMS or chat text over CTI. A window already marked Sent is skipped,
        /// which blocks duplicate sends until cmd_OnResult resets the flag. Recipients form a list:
        /// a single contact wrapped in a new collection, or the conference tab's own member
        /// collection. Conferences are validated, a pending rename and, if needed, an ADD notice
        /// for the user are sent first, and then one command per recipient.
        /// </summary>
        private void SendSmsByPhoneCTI(object sender, DataEventArgs<CallWindowItem> e)
        {
            bool addUser = false, liniaCinderello = false;
            CallWindowItem currentWindow = e.Data;
            if (!currentWindow.Sent)
            {
                Contact contact = currentWindow != null ? currentWindow.Item as Contact : null;

                // For a conference this is the tab's own collection, not a copy, so the user added
                // below also appears in the tab.
                ObservableCollection<ContactsListItem> cwic = currentWindow != null ? currentWindow.Item as ObservableCollection<ContactsListItem> : null;
                if (contact != null)
                {
                    cwic = new ObservableCollection<ContactsListItem>();
                    cwic.Add(new ContactsListItem { Contact = contact });
                }

                // Only conferences get the user added; addUser triggers the ADD notice further
                // down.
                if (AppUser != null && cwic != null && !cwic.Any(c => (c.Contact != null) && c.Contact.HasNumber && c.Contact.Number == AppUser.Number) && e.Data.IsConference)
                {
                    Contact currentUser = AppUser.FindContactByNumber(AppUser.Number);
                    if (currentUser != null)
                    {
                        cwic.Add(new ContactsListItem { Contact = currentUser });
                        addUser = true;
                    }
                }

                try
                {
                    if (e.Data.IsConference)
                    {
                        if (!cwic.Any())
                        {
                            return;
                        }

                        // External SMS to a conference needs every member to have a phone. If any
                        // default is still an internal (string) number, the user may have the
                        // first phone set as default. The method returns either way, so the
                        // message is sent only on a later attempt.
                        if (e.Data.ReqType == EMsgWndRequestType.Sms)
                        {
                            if (cwic.Where(c => !c.Contact.Phones.Any()).Any())
                            {
                                WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                                cmd.Message = I18N._("Not all conference contacts have\nan external number to send an external message");
                                cmd.Execute();
                                return;
                            }
                            else if (cwic.Where(c => c.Contact.DefaultNumber is string).Any())
                            {
                                IDialogControl dialog = cmdFactory.GuiDialog.GetDialogControl();
                                dialog.Type = DialogType.DIALOG_YESNO;
                                dialog.Icon = DialogIcon.ICON_WARNING;
                                var result = dialog.ShowModal(I18N._("Not all conference contacts have\nan external number set to send an external message.\nWould you like to set it automatically?"), string.Empty);
                                if (result)
                                {
                                    foreach (ContactsListItem item in cwic)
                                    {
                                        item.Contact.DefaultPhoneId = item.Contact.Phones.First().Id;
                                    }
                                    (this.ctrl as CallWindow).RefreshNumbersList();
                                    return;
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                        else if (e.Data.ReqType == EMsgWndRequestType.Message)
                        {
                            if (cwic.Where(c => !c.Contact.HasNumber).Any())
                            {
                                IDialogControl dialog = cmdFactory.GuiDialog.GetDialogControl();
                                dialog.Type = DialogType.DIALOG_YESNO;
                                dialog.Icon = DialogIcon.ICON_WARNING;
                                var result = dialog.ShowModal(I18N._("Not all conference contacts have\nan internal number to send a chat message") + "\n" + I18N._("Would you like to send the message to internal numbers anyway?"), string.Empty);
                                if (!result)
                                {
                                    return;
                                }
                            }
                            if (cwic.Where(c => !(c.Contact.DefaultNumber is string)).Any())
                            {
                                IDialogControl dialog = cmdFactory.GuiDialog.GetDialogControl();
                                dialog.Type = DialogType.DIALOG_YESNO;
                                dialog.Icon = DialogIcon.ICON_WARNING;
                                var result = dialog.ShowModal(I18N._("Not all conference contacts have\nan internal number set to send a chat message.\nWould you like to set it automatically?"), string.Empty);
                                if (result)
                                {
                                    foreach (ContactsListItem item in cwic)
                                    {
                                        item.Contact.DefaultPhoneId = 0;
                                    }
                                    (this.ctrl as CallWindow).RefreshNumbersList();
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                catch { }

                // A rename made while the conference was empty is announced now, before the
                // message, and the pending flag is cleared.
                if (e.Data.IsConference && (ctrl as CallWindow).SelectedCallWindowItem.ChangedName)
                {
                    PhoneCTICallController_OnConferenceChangeName(sender, new DataEventArgs<string>((ctrl as CallWindow).SelectedCallWindowItem.ConferenceName));
                    (ctrl as CallWindow).SelectedCallWindowItem.ChangedName = false;
                }

                // One ThreadID for all chat copies of this message, so recipients can group them.
                string liniaCinderelloId = null;
                if ((int)e.Data.ReqType == (int)EMsgWndRequestType.Message && e.Data.IsConference
                        && cwic != null && cwic.Any())
                {
                    liniaCinderelloId = SMSSendReqCmd.GenerateSmsId();
                }

                // The user was just added to the conference, so every member, the user included,
                // is told "ADD <user number>;" under its own ThreadID, separate from the message
                // thread.
                if (addUser)
                {
                    string userAddedThreadID = SMSSendReqCmd.GenerateSmsId();
                    foreach (ContactsListItem userAddedItem in cwic)
                    {
                        SMSSendReqCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetSMSSendReqCmd();
                        cmd.OnResult += new EventHandler<DataEventMultiArgs<ISMSSendReqCmd, ICmdResult>>(cmd_OnResult);
                        cmd.Param.Number = userAddedItem.Contact.DefaultNumber.ToString();
                        cmd.Param.Type = ETypeSMSNumber.Internal;
                        cmd.Param.ThreadID = userAddedThreadID;
                        cmd.Param.SmsContact = userAddedItem.Contact;
                        cmd.Param.CallWindowItem = new DataEventArgs<CallWindowItem>((ctrl as CallWindow).SelectedCallWindowItem);

                        if ((int)(ctrl as CallWindow).SelectedCallWindowItem.ReqType == (int)EMsgWndRequestType.Message && (ctrl as CallWindow).SelectedCallWindowItem.IsConference
                                 && cwic != null && cwic.Any())
                        {
                            cmd.Param.UserData = @"<Conference><Id>" + (ctrl as CallWindow).SelectedCallWindowItem.ConferenceID + @"</Id>";
                            cmd.Param.UserData += @"<SystemMsg>";
                            cmd.Param.UserData += @"ADD " + AppUser.Number + ";";
                            cmd.Param.UserData += @"</SystemMsg><Parts>";
                            foreach (ContactsListItem item in (ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>)
                            {
                                if (item.Contact.HasNumber)
                                {
                                    cmd.Param.UserData += (item.IsLeader ? "l" : "") + item.Contact.Number + ";";
                                }
                            }
                            cmd.Param.UserData += @"</Parts></Conference>";
                            cmd.Param.UserData = cmd.Param.UserData.Replace("\n", "\r\n");
                            cmd.Execute();
                        }
                    }
                }


                foreach (ContactsListItem messageNotificationDataItem in cwic)
                {
                    // In a conference, a member without a number is skipped, and so is the user's
                    // own number when anyone else is present. Example: members {101 (user,
                    // leader), 102, 103} give sends to 102 and 103 only; a conference containing
                    // only the user still sends to the user.
                    if (e.Data.IsConference && ((messageNotificationDataItem.Contact.HasNumber && messageNotificationDataItem.Contact.Number == AppUser.Number && cwic.Count > 1) || !messageNotificationDataItem.Contact.HasNumber ))
                    {
                        continue;
                    }

                    SMSSendReqCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetSMSSendReqCmd();
                    string message = null;

                    cmd.OnResult += new EventHandler<DataEventMultiArgs<ISMSSendReqCmd, ICmdResult>>(cmd_OnResult);
                    // The tab's CurrentNumber, when set, takes precedence; otherwise a Phone
                    // default gives its Number and any other default its ToString().
                    cmd.Param.Number = String.IsNullOrEmpty(e.Data.CurrentNumber) ? (messageNotificationDataItem.Contact.DefaultNumber is Phone ? (messageNotificationDataItem.Contact.DefaultNumber as Phone).Number : messageNotificationDataItem.Contact.DefaultNumber.ToString()) : e.Data.CurrentNumber;
                    cmd.Param.Type = e.Data.ReqType == EMsgWndRequestType.Message ? ETypeSMSNumber.Internal : ETypeSMSNumber.External;

                    if (cmd.Param.Type == ETypeSMSNumber.External)
                    {
                        message = e.Data.SmsContent;
                        cmd.Param.TypeSMS = e.Data.IsFlash ? ETypeOfSMS.Flash : ETypeOfSMS.Normal;
                        // The validity setting is cast to byte, so it must lie in 0–255 to be sent
                        // unchanged.
                        cmd.Param.Time = (byte)GalroliaSettings.Default.SmsValidity;
                    }
                    else
                    {
                        message = e.Data.MessageContent;
                        cmd.Param.ThreadID = liniaCinderelloId;
                    }
                    // Text goes out with CRLF line ends, while MessageContent keeps the raw text
                    // for the log that AddToLog writes on success.
                    cmd.Param.Text = message.Replace("\n", "\r\n");
                    cmd.Param.SmsContact = messageNotificationDataItem.Contact;
                    cmd.Param.MessageContent = message;
                    // The original event args travel with the command so cmd_OnResult can reset
                    // Sent and clear the right content.
                    cmd.Param.CallWindowItem = e;

                    if ((int)e.Data.ReqType == (int)EMsgWndRequestType.Message && e.Data.IsConference
                            && cwic != null && cwic.Any())
                    {
                        // Example for members {l101, 102}:
                        // "<Conference><Id>C1</Id><Parts>l101;102;</Parts></Conference>". Regular
                        // messages carry no SystemMsg.
                        cmd.Param.UserData = @"<Conference><Id>" + e.Data.ConferenceID + @"</Id>";
                        cmd.Param.UserData += @"<Parts>";
                        foreach (ContactsListItem item in cwic)
                        {
                            if (item.Contact.HasNumber)
                            {
                                cmd.Param.UserData += (item.IsLeader ? "l" : "") + item.Contact.Number + ";";
                            }
                        }
                        cmd.Param.UserData += @"</Parts></Conference>";
                        cmd.Param.UserData = cmd.Param.UserData.Replace("\n", "\r\n");
                    }

                    cmd.Execute();
                    liniaCinderello = true;
                }
                // Sent stays true only if at least one command was executed; cmd_OnResult sets it
                // back to false when a reply with text arrives.
                if (liniaCinderello)
                {
                    currentWindow.Sent = true;
                }
                else
                {
                    currentWindow.Sent = false;
                }
            }
        }

        /// <summary>
        /// Sends internal chat over XMPP to the tab contact's IM address. No result callback is
        /// involved, so the message is logged at once as InProgress under a generated id, and the
        /// chat editor is cleared. Only contact tabs work here, since a conference tab's Item is
        /// not a Contact.
        /// </summary>
        private void SendSmsByXMPP(object sender, DataEventArgs<CallWindowItem> e)
        {
            CallWindowItem callWindowItem = e.Data;
            Contact contact = callWindowItem != null ? callWindowItem.Item as Contact : null;

            string smsId = SMSSendReqCmd.GenerateSmsId();

            XMPPSendMessageCmd cmdXMPPSendMessageCmd = cmdFactory.XMPPControllerCommandsFactory.GetXMPPSendMessageCmd();
            cmdXMPPSendMessageCmd.Message = e.Data.MessageContent;
            cmdXMPPSendMessageCmd.MessageId = smsId;
            cmdXMPPSendMessageCmd.XMPPUserName = contact.IM;
            cmdXMPPSendMessageCmd.Execute();

            AddToLog(contact, e.Data.MessageContent, ETypeSMSNumber.Internal, SmsStatus.InProgress, smsId, null, e);
            if ((ctrl as CallWindow).PART_CustomRTF != null)
            {
                (ctrl as CallWindow).PART_CustomRTF.Text = string.Empty;
            }
        }

        /// <summary>
        /// Records an outgoing message for a contact. The new content is appended to the contact's
        /// last log entry when that entry continues the same conversation; otherwise a new
        /// SmsLogItem is created. In both cases the status text is updated, the window is told of
        /// the new message and the history is saved.
        /// </summary>
        private void AddToLog(Contact contact, string messageContent, ETypeSMSNumber messageType, SmsStatus status, string smsid, string thread, DataEventArgs<CallWindowItem> e)
        {
            SmsLogItem.SmsContentItem externContent = null;
            SmsLogItem.SmsContentItem internalContent = null;
            ObservableCollection<SmsLogItem> meesageFromCurrentWindow = null;

            // For conferences, the history entries with this conference id are collected so their
            // last content can be compared with the contact's last content.
            if (e.Data.IsConference)
            {
                IEnumerable<SmsLogItem> smsExtern = new List<SmsLogItem>(AppUser.MessagesHistory.Where(s => s.ConfId == e.Data.ConferenceID));
                List<SmsLogItem> meesageFromCurrentWindowL = smsExtern.ToList();
                meesageFromCurrentWindowL.Sort(SmsLogDocumentCreationConverter.CompareItemsByDate);
                // The comparison below uses the last item of this collection, in the order of
                // AppUser.MessagesHistory.
                meesageFromCurrentWindow = new ObservableCollection<SmsLogItem>(smsExtern);
            } 

            // Finds the last content of the contact's last internal or external entry, matching
            // the type being logged; the other one stays null.
            if (contact.SmsLog != null && contact.SmsLog.Count > 0)
            {
                IEnumerable<SmsLogItem> smsExtern = contact.SmsLog.Where(m => m.IsExternalMessage);
                IEnumerable<SmsLogItem> smsInterne = contact.SmsLog.Where(m => !m.IsExternalMessage);

                if (messageType == ETypeSMSNumber.Internal)
                {
                    if (smsInterne.Count() > 0)
                    {
                        internalContent = smsInterne.Last().ContentList.Last();
                    }
                }
                else
                {
                    if (smsExtern.Count() > 0)
                    {
                        externContent = smsExtern.Last().ContentList.Last();
                    }
                }
            }

            // True when that last content arrived an hour or more ago. Example: last arrival
            // 09:00, now 10:30, so it is stale and the next message starts a new entry.
            var smsArrivalExtern = externContent != null && externContent.ArrivalTime <= DateTime.Now.AddHours(-1);
            var smsArrivalIntern = internalContent != null && internalContent.ArrivalTime <= DateTime.Now.AddHours(-1);
            bool compare = true;
            // For conferences the message may join the contact's last entry only if that entry's
            // last content is also the conference's last; any exception, such as an empty list,
            // counts as no match.
            if (e.Data.IsConference)
            {
                try
                {
                    if (contact.SmsLog.Last().ContentList.Last() == meesageFromCurrentWindow.Last().ContentList.Last())
                    {
                        compare = true;
                    }
                    else
                    {
                        compare = false;
                    }
                }
                catch
                {
                    compare = false;
                }
            }

            // Reduced, this appends when the log is non-empty, its last content is not Read,
            // ReadSent or system, the conference check passed, the external flag matches an Sms
            // request, the entry is not closed, nothing is stale, and the conference ids agree
            // (both empty or equal). An empty log short-circuits past the Last() calls to a new
            // entry.
            if (!(!(contact.SmsLog.Count > 0 && contact.SmsLog.Last().ContentList.Last().Status != SmsStatus.Read && !contact.SmsLog.Last().ContentList.Last().IsSystem && contact.SmsLog.Last().ContentList.Last().Status != SmsStatus.ReadSent && compare != false && (contact.SmsLog.Last().IsExternalMessage == (e.Data.ReqType == EMsgWndRequestType.Sms)) && !contact.SmsLog.Last().WasClosed && smsArrivalIntern == false && smsArrivalExtern == false) || ((!string.IsNullOrEmpty(contact.SmsLog.Last().ConfId) || !string.IsNullOrEmpty(e.Data.ConferenceID)) && (!(!string.IsNullOrEmpty(contact.SmsLog.Last().ConfId) && !string.IsNullOrEmpty(e.Data.ConferenceID)) || (contact.SmsLog.Last().ConfId != e.Data.ConferenceID)))))
            {
                contact.SmsLog.Last().ContentList.Add(new SmsLogItem.SmsContentItem
                {
                    Content = messageContent,
                    Time = DateTime.Now,
                    Status = status,
                    ArrivalTime = DateTime.Now,
                    SmsId = smsid,
                    ThreadId = thread,
                    ConfId = e.Data.ConferenceID
                });
                contact.MessageNotify = SmsStatusToTextConverter.Convert(status, true);
            }

            else
            {
                // IsNewToday is true when there was no earlier matching content, or when the last
                // entry was closed and its content is an hour old.
                bool newHistory = false;
                if (contact.SmsLog.Count > 0 && (externContent != null || internalContent != null))
                {
                    newHistory = contact.SmsLog.Last().WasClosed && ((internalContent != null && internalContent.ArrivalTime <= DateTime.Now.AddHours(-1)) || (externContent != null && externContent.ArrivalTime <= DateTime.Now.AddHours(-1)));
                }
                else
                {
                    newHistory = true;
                }

                SmsLogItem smsMessage = new SmsLogItem
                {
                    ContentList = new ObservableCollection<SmsLogItem.SmsContentItem> { 
                            new SmsLogItem.SmsContentItem { Content = messageContent, Time = DateTime.Now, Status = status, ArrivalTime = DateTime.Now, SmsId = smsid, ThreadId = thread, ConfId = e.Data.ConferenceID } 
                        },
                    ConfId = e.Data.ConferenceID,
                    ThreadId = thread,
                    XMPP = contact.IM,
                    IsIncomming = false,
                    IsExternalMessage = (e.Data.ReqType == EMsgWndRequestType.Sms),
                    Number = String.IsNullOrEmpty(e.Data.CurrentNumber) ? (contact.DefaultNumber is Phone ? (contact.DefaultNumber as Phone).Number : contact.DefaultNumber.ToString()) : e.Data.CurrentNumber,
                    IsNewToday = newHistory
                };
                contact.MessageNotify = SmsStatusToTextConverter.Convert(status, true);

                // A contact not yet attached to a user gets the entry directly and is attached;
                // otherwise the entry is only handed to AppUser.Add.
                if (contact.AppUser == null)
                {
                    contact.SmsLog.Add(smsMessage);
                    contact.AppUser = AppUser;
                }

                AppUser.Add(smsMessage);
            }
            e.Data.RaiseNewMessageEvent();
            UpdateDatabase();
        }

        /// <summary>
        /// Handles replies to SMSSendReqCmd. Any reply to a command with Text clears the window's
        /// Sent flag so it can send again. A positive reply logs the message as Sent and clears the
        /// SMS or chat content and editor. A negative reply shows an access warning; commands
        /// without Text are conference notices, which are never logged.
        /// </summary>
        private void cmd_OnResult(object sender, DataEventMultiArgs<ISMSSendReqCmd, ICmdResult> e)
        {
            CmdNegativeResult result = e.Data2 as CmdNegativeResult;

            SMSSendReqCmd smsSendReqCmd = null;
            if (e.Data1 != null)
            {
                smsSendReqCmd = e.Data1 as SMSSendReqCmd;
            }
            if (smsSendReqCmd != null && !string.IsNullOrEmpty(e.Data1.Param.Text))
            {
                smsSendReqCmd.Param.CallWindowItem.Data.Sent = false;
            }

            // NoPermission for a text message; a NoPermission reply to a notice without text falls
            // through to the last branch, which shows the same warning.
            if (result != null && result.Code == NACode.NoPermission && !string.IsNullOrEmpty(e.Data1.Param.Text))
            {
                var cmd = cmdFactory.GetWarrningDialogCmd();
                cmd.Message = I18N._("You do not have sufficient access to perform this operation");
                cmd.Execute();

                if (smsSendReqCmd != null)
                {
                    smsSendReqCmd.Param.CallWindowItem.Data.Sent = false;
                }
            }
            else if (e.Data2 is CmdPositiveResult && !string.IsNullOrEmpty(e.Data1.Param.Text))
            {
                if (e.Data1 != null)

                    if (smsSendReqCmd != null)
                    {
                        AddToLog(smsSendReqCmd.Param.SmsContact, smsSendReqCmd.Param.MessageContent, smsSendReqCmd.Param.Type, SmsStatus.Sent, smsSendReqCmd.Param.SMSId, smsSendReqCmd.Param.ThreadID, smsSendReqCmd.Param.CallWindowItem);
                        if (smsSendReqCmd.Param.Type == ETypeSMSNumber.External)
                        {
                            smsSendReqCmd.Param.CallWindowItem.Data.SmsContent = null;
                            if ((ctrl as CallWindow).PART_CustomRTFSMS != null)
                            {
                                (ctrl as CallWindow).PART_CustomRTFSMS.Text = string.Empty;
                            }
                        }
                        else
                        {
                            smsSendReqCmd.Param.CallWindowItem.Data.MessageContent = null;
                            if ((ctrl as CallWindow).PART_CustomRTF != null)
                            {
                                (ctrl as CallWindow).PART_CustomRTF.Text = string.Empty;
                            }
                        }
                    }
            }
            else if (result != null)
            {
                var cmd = cmdFactory.GetWarrningDialogCmd();
                cmd.Message = I18N._("You do not have sufficient access to perform this operation");
                cmd.Execute();

                if (smsSendReqCmd != null)
                {
                    smsSendReqCmd.Param.CallWindowItem.Data.Sent = false;
                }
            }
        }

        /// <summary>
        /// Starts the pause-mode timer before saving the history; the chat-notify and logging paths
        /// use this after changing log states.
        /// </summary>
        private void UpdateDatabase()
        {
            Controller.Model.PhoneStateController.Commands.PauseModeTimerCmd pmcmd = cmdFactory.PhoneStateCtrlCmdsFactory.GetPauseModeTimerCmd();
            pmcmd.TimerOn = true;
            pmcmd.Execute();

            UpdateDatabaseCmd cmd = cmdFactory.AppCommandFactory.GetUpdateDatabaseCmd();
            cmd.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveHistory;
            cmd.Execute();
        }

        /// <summary>
        /// Goes through the AppUser setter, which also hooks the new user's contact list.
        /// </summary>
        public void UpdateAppUser(AppUser appUser)
        {
            this.AppUser = appUser;
        }

        /// <summary>
        /// Uses the contact currently selected in the view as the call target.
        /// </summary>
        void ctrl_OnCallRequest(object sender, DataEventArgs<CallRequest> e)
        {
            var cmd = cmdFactory.AppCommandFactory.GetServeCallRequestCmd();
            cmd.Contact = ctrl.SelectedContact;
            cmd.CallRequest = e.Data;
            cmd.Execute();
        }

        /// <summary>
        /// Forwards non-null edit requests unchanged to OnEditResult subscribers.
        /// </summary>
        private void DoOnEditContact(object sender, DataEventArgs<Contact> e)
        {
            Contact contact = e.Data;
            if (contact != null)
            {
                if (this.OnEditResult != null)
                {
                    this.OnEditResult(sender, e);
                }
            }
        }

        private void DoOnAddContact(object sender, DataEventArgs<Contact> e)
        {
        }

        /// <summary>
        /// Switches the phone state into multi-select mode with a caption for gathering conference
        /// members; the group in the event is not used.
        /// </summary>
        private void DoOnAddContactToGroup(object sender, DataEventArgs<Group> e)
        {
            Controller.Model.PhoneStateController.Commands.MultiSelectCmd cmd = cmdFactory.PhoneStateCtrlCmdsFactory.GetMultiSelectCmd();
            cmd.Comment = I18N._("Gathering conference's");
            cmd.EnterMultiSelect = true;
            cmd.Execute();
        }

        #endregion

        #region - Methods -

        #region - Properties -

        /// <summary>
        /// Stored on the CallWindow, not in this controller. Each non-null assignment subscribes to
        /// that user's Contacts changes so open tabs follow contact updates.
        /// </summary>
        public AppUser AppUser
        {
            get
            {
                return (this.ctrl as CallWindow).AppUser;
            }
            set
            {
                (this.ctrl as CallWindow).AppUser = value;
                if (value != null)
                {
                    value.Contacts.CollectionChanged += Contacts_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Keeps open tabs in step with the contact list. An added contact replaces the Item of any
        /// tab holding a contact with the same Id and restores that tab's last communicator from
        /// LastCommunicator. A removed contact closes its tabs unless a contact with the same Id is
        /// among the added ones. Example: a Replace of Id 5 by a new Id 5 object updates the tab
        /// and leaves it open.
        /// </summary>
        void Contacts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            List<Contact> newItems = e.NewItems != null ? e.NewItems.Cast<Contact>().ToList() : null;
            List<Contact> oldItems = e.OldItems != null ? e.OldItems.Cast<Contact>().ToList() : null;

            if (newItems != null)
            {
                newItems.ForEach((newContact) =>
                {
                    (ctrl as CallWindow).ObjectsCollection.ToList().ForEach((i) =>
                    {
                        Contact t = i.Item as Contact;
                        if (t != null && t.Id == newContact.Id)
                        {
                            i.Item = newContact;
                            // Restores the communicator by matching Typ in the new contact's
                            // Communicators; no match leaves SelectedCommunicator null.
                            var x = LastCommunicator.Where(p => p.Key.Equals(((Contact)i.Item).Id)).Select(p => p.Value).ToList();
                            if (x.Count > 0)
                                i.SelectedCommunicator = ((Contact)i.Item).Communicators.Where(p => p.Typ.Equals(x[0])).FirstOrDefault();
                        }
                    });
                });
            }

            if (oldItems != null)
            {
                oldItems.ForEach((newContact) =>
                {
                    (ctrl as CallWindow).ObjectsCollection.ToList().ForEach((i) =>
                    {
                        Contact t = i.Item as Contact;
                        if (t != null && t.Id == newContact.Id && (newItems == null || !newItems.Any(n => n.Id == t.Id)))
                        {
                            ctrl.CloseTab(i);
                        }
                    });
                });
            }
        }

        /// <summary>
        /// The window's live tab collection, not a copy.
        /// </summary>
        public ObservableCollection<CallWindowItem> VisibleMessageLogItems
        {
            get { return (ctrl as CallWindow).ObjectsCollection; }
        }

        #endregion

        #region - Events -

        #region - Public -

        /// <summary>
        /// Raised with the window's activation state from ctrl_OnWindowActiveChanged.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnCallWindowActivityChanged;

        /// <summary>
        /// Carries the unsaved Group built by ctrl_OnCreateGroup.
        /// </summary>
        public event EventHandler<DataEventArgs<Group>> OnAddAsAGroup;
        public event EventHandler<DataEventArgs<CallWindowItem>> OnAddToConference;
        public event EventHandler<DataEventArgs<CallWindowItem>> OnNewConferenceName;
        public event EventHandler OnCallWindowClose;
        /// <summary>
        /// Raised by ctrl_OnUpringConference after it has requested the conference call window.
        /// </summary>
        public event EventHandler OnConferenceComplete;
        #endregion
        #region - Internal -

        /// <summary>
        /// Raised from ctrl_OnSetVisibility with the visibility value, after the placeholder check.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnCallWindowVisibilityChanged;

        public event EventHandler<DataEventArgs<Contact>> OnEditResult;

        public event EventHandler OnShowContacts;
        public event EventHandler OnConferenceGatheringEnd;
        #endregion

        #endregion

        #region - IReadyMadeObserver Members -

        /// <summary>
        /// Closes the window on a fresh login; a login repeated on the same session keeps it open.
        /// </summary>
        public void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg)
        {
            if (!arg.Data.IsLogInAgain)
            {
                (ctrl as CallWindow).Close();
            }
        }

        public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg)
        {
        }
        #endregion

        /// <summary>
        /// Renames the selected conference. With members present in a chat conference, every
        /// numbered member gets an internal notice carrying the new name, e.g.
        /// "&lt;Conference&gt;&lt;Id&gt;C1&lt;/Id&gt;&lt;Name&gt;Team&lt;/Name&gt;&lt;Parts&gt;l101;102;&lt;/Parts&gt;&lt;/Conference&gt;".
        /// With no members, the name is set on the window title and the tab and marked ChangedName,
        /// so SendSmsByPhoneCTI announces it on the next send by calling this method again.
        /// </summary>
        void PhoneCTICallController_OnConferenceChangeName(object sender, DataEventArgs<string> e)
        {
            if ((this.ctrl as CallWindow).SelectedCallWindowItem != null && (this.ctrl as CallWindow).SelectedCallWindowItem.IsConference)
            {
                if ((this.ctrl as CallWindow).SelectedCallWindowItem.Item is ObservableCollection<ContactsListItem> && ((this.ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>).Any())
                {
                    CallWindowItem currentWindow = (this.ctrl as CallWindow).SelectedCallWindowItem;
                    if (currentWindow.ReqType == EMsgWndRequestType.Message)
                    {
                        ObservableCollection<ContactsListItem> cwi = (this.ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>;
                        try
                        {
                            if (currentWindow.IsConference)
                            {
                                if (!cwi.Any())
                                {
                                    return;
                                }

                                // DefaultPhoneId 0 makes members use internal numbers, as in the
                                // other conference notice paths.
                                foreach (ContactsListItem item in cwi)
                                {
                                    item.Contact.DefaultPhoneId = 0;
                                }
                                (this.ctrl as CallWindow).RefreshNumbersList();
                            }
                        }
                        catch { }

                        // One shared ThreadID for all rename notices of this action.
                        string liniaCinderelloId = null;
                        if ((int)currentWindow.ReqType == (int)EMsgWndRequestType.Message && currentWindow.IsConference
                                && cwi != null && cwi.Any())
                        {
                            liniaCinderelloId = SMSSendReqCmd.GenerateSmsId();
                        }

                        foreach (ContactsListItem messageNotificationDataItem in cwi)
                        {
                            if (!messageNotificationDataItem.Contact.HasNumber)
                            {
                            }
                            else
                            {
                                SMSSendReqCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetSMSSendReqCmd();
                                cmd.OnResult += new EventHandler<DataEventMultiArgs<ISMSSendReqCmd, ICmdResult>>(cmd_OnResult);
                                cmd.Param.Number = messageNotificationDataItem.Contact.DefaultNumber.ToString();
                                cmd.Param.Type = ETypeSMSNumber.Internal;
                                cmd.Param.ThreadID = liniaCinderelloId;
                                cmd.Param.SmsContact = messageNotificationDataItem.Contact;
                                cmd.Param.CallWindowItem = new DataEventArgs<CallWindowItem>((ctrl as CallWindow).SelectedCallWindowItem);

                                if ((int)currentWindow.ReqType == (int)EMsgWndRequestType.Message && currentWindow.IsConference
                                        && cwi != null && cwi.Any())
                                {
                                    cmd.Param.UserData = @"<Conference><Id>" + currentWindow.ConferenceID + @"</Id>";
                                    cmd.Param.UserData += "<Name>" + e.Data + @"</Name>";
                                    cmd.Param.UserData += "<Parts>";
                                    foreach (ContactsListItem item in (ctrl as CallWindow).SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>)
                                    {
                                        if (item.Contact.HasNumber)
                                        {
                                            cmd.Param.UserData += (item.IsLeader ? "l" : "") + item.Contact.Number + ";";
                                        }
                                    }
                                    cmd.Param.UserData += @"</Parts></Conference>";
                                    cmd.Param.UserData = cmd.Param.UserData.Replace("\n", "\r\n");
                                    cmd.Execute();
                                }
                            }
                        }
                    }
                }
                else
                {
                    try
                    {
                        (ctrl as CallWindow).Title = e.Data;
                        (ctrl as CallWindow).SelectedCallWindowItem.ConferenceName = e.Data;
                        (ctrl as CallWindow).SelectedCallWindowItem.ChangedName = true;
                    }
                    catch
                    {

                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
