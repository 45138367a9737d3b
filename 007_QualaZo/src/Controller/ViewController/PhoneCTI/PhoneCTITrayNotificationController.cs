using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.Model.XMPPControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.SfxController;
using QualaZo.Controller.Commands;
using QualaZo.View.ViewApi;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using System.Collections.ObjectModel;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data.History;
using System.Windows.Forms;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using jabber;
using System.Windows;
using Galrolia.Localization;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using System.Runtime.InteropServices;
using QualaZo.Properties;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    class PhoneCTITrayNotificationController : ITrayNotificationController, ITrayNotificationControllerElement, IUIController, IReadyMadeObserver
    {
        /// <summary>
        /// Counts consecutive buffered CTI messages. smsObserverCmd_OnSMSReceive increments it for
        /// each buffered message and zeroes it for a live one, and DoOnNoLongerReadyForCooperation
        /// zeroes it as well. Both receive handlers ring the bell only while it is at most 1.
        /// Example: three buffered messages in a row set it to 1, 2 and 3, so only the first of
        /// them rings.
        /// </summary>
        int bufferedMsgCount = 0;
        #region API

        /// <summary>
        /// Raised when an incoming message is handed to the tray instead of an open chat window,
        /// and by CheckUnreadMessages when unread history is replayed into the tray.
        /// </summary>
        public event EventHandler OnSMSReceive;
        /// <summary>
        /// Raised at the very start of control_OnShowCallWindow, before any window is opened,
        /// including when the sender is null.
        /// </summary>
        public event EventHandler OnShowSMSWindow;
        /// <summary>
        /// Raised after a conference add, remove or abandon action has been applied to the member
        /// list of an open conference window, whether or not the list actually changed.
        /// </summary>
        public event EventHandler OnChangeContacts;

        /// <summary>
        /// The tray popup stores the AppUser, receives new log items through Add, and raises the
        /// menu, selection, save and availability events subscribed in InitEvents. Several handlers
        /// cast it to TrayNotificationControl to close or reopen its window.
        /// </summary>
        public ITrayPopup control = null; // reference to TrayNotificationControl
        /// <summary>
        /// Supplies the commands this controller runs: the message observers, the bell, the
        /// database save, settings, closing the application and opening windows.
        /// </summary>
        CommandFactory cFactory = null;

        /// <summary>
        /// Stored on the tray control rather than in this class, so the controller and the popup
        /// read the same user. The setter also replays unread history into the tray through
        /// CheckUnreadMessages, so assigning a user with unread messages raises OnSMSReceive and
        /// can ring the bell.
        /// </summary>
        public AppUser AppUser
        {
            get
            {
                return control.AppUser;
            }
            set
            {
                control.AppUser = value;
                CheckUnreadMessages();
            }
        }


        /// <summary>
        /// The chat and conference windows currently shown, assigned from outside. Items whose Item
        /// is a Contact are one-to-one chats. Other items are treated as conference windows: their
        /// Item is cast to ObservableCollection&lt;ContactsListItem&gt; and they are matched by
        /// ConferenceID. The SMS handler returns early while this is null, whereas the XMPP handler
        /// substitutes an empty collection.
        /// </summary>
        public ObservableCollection<CallWindowItem> VisibleMessageLogItems { get; set; }

        private bool isCallWndVisible = false; // is a call window visible
        /// <summary>
        /// Kept in step with the tray control's IsCallWindVisible. While it is true, incoming
        /// messages do not pop up the tray window.
        /// </summary>
        public bool IsCallWndVisible
        {
            get
            {
                return isCallWndVisible;
            }
            set
            {
                isCallWndVisible = value;
                control.IsCallWindVisible = value;
            }
        }

        public bool CallWindowActive = false; // call window active flag

        /// <summary>
        /// Throws ArgumentNullException if either argument is null, before anything is wired. The
        /// tray events are subscribed in InitEvents first. Only then are the CTI SMS observer
        /// (acknowledgements and received messages) and the XMPP message observer registered and
        /// executed.
        /// </summary>
        public PhoneCTITrayNotificationController(ITrayPopup ctrl, CommandFactory fctr)
        {
            if (ctrl != null && fctr != null)
            {
                cFactory = fctr;
                control = ctrl;
                InitEvents();
            }
            else
            {
                throw new ArgumentNullException();
            }

            AddSMSObserverCmd smsObserverCmd = cFactory.Ctip2ControllerCommandsFactory.GetAddSMSObserverCmd();
            smsObserverCmd.OnSMSAcknowledge += new EventHandler<DataEventArgs<SMSAck>>(smsObserverCmd_OnSMSAcknowledge);
            smsObserverCmd.OnSMSReceive += new EventHandler<DataEventArgs<SMSReceive>>(smsObserverCmd_OnSMSReceive);
            smsObserverCmd.Execute();

            XMPPReciveMessageObserverCmd xMessageObserverCmd = cFactory.XMPPControllerCommandsFactory.GetXMPPReciveMessageObserverCmd();
            xMessageObserverCmd.OnXMPPReciveMessage += new EventHandler<DataEventArgs<XMPPMessage>>(x_OnXMPPReciveMessage);
            xMessageObserverCmd.Execute();
            // Replaces the shared static taskbar instance on every construction; the
            // TaskBarLocation and TaskBarSize properties do not read this field.
            taskbar = new Taskbar();
            bufferedMsgCount = 0;
        }

        static Taskbar taskbar = new Taskbar();
        /// <summary>
        ///  get taskbar location
        /// </summary>
        public static TaskbarPosition TaskBarLocation
        {
            get
            {
                // Constructs a new Taskbar on each read instead of using the static field;
                // TaskBarSize below does the same.
                return new Taskbar().Position;
            }
        }

        /// <summary>
        /// get taskbar size
        /// </summary>
        public static System.Drawing.Size TaskBarSize
        {
            get
            {
                return new Taskbar().Size;
            }
        }

        #endregion

        #region IUIController Members
        ///
        /// <summary>
        /// method called when an XMPP message has come
        /// </summary>
        private void x_OnXMPPReciveMessage(object sender, DataEventArgs<XMPPMessage> e)
        {
            
            // Handles an incoming XMPP message or error stanza. It finds or creates the sending
            // contact, appends the text to the current incoming log item or starts a new one, and
            // sets the unread flag. It then routes the item to an open chat window or to the tray
            // before ringing. Nothing happens while no AppUser is set.
            if (AppUser != null)
            {
                SmsLogItem receivedItem = null; // item in log

                SmsLogItem.SmsContentItem ci = null;

                // Falls back to an empty collection so that the window lookups below simply find
                // nothing when no window list was assigned.
                ObservableCollection<CallWindowItem> visibleItems = VisibleMessageLogItems ?? new ObservableCollection<CallWindowItem>();

                // The selected window decides IsUnread further down: a message for that window's
                // contact counts as already read.
                CallWindowItem wndItem = visibleItems.FirstOrDefault(i => i.IsSelected);

                ObservableCollection<SmsLogItem> messageLog = AppUser.MessagesHistory;

                DirectBellCmd bell = cFactory.GetDirectBellCmd();
                
                if (e.Data != null)
                {
                    // Matches the sender by comparing the contact's IM address with the sender's
                    // bare JID after ToUpper on both, so case differences are ignored. Contacts
                    // without an IM address are skipped.
                    Contact kontakt = AppUser.Contacts.Where(p => !string.IsNullOrEmpty(p.IM) && p.IM.ToUpper().Equals(e.Data.From.Bare.ToUpper())).FirstOrDefault();

                    IEnumerable<SmsLogItem> sli = messageLog.Where(h => h.Number == kontakt.Number);

                    // Looks up history by phone number when the contact is known and has a number;
                    // otherwise it matches the XMPP field of each log item, again ignoring case.
                    // The query is deferred, so each Count and Last call below runs it again
                    // against the current MessagesHistory.
                    if (kontakt != null && !string.IsNullOrEmpty(kontakt.Number))
                        sli = messageLog.Where(h => h.Number == kontakt.Number);
                    else 
                        sli = messageLog.Where(p => (p.XMPP != null && p.XMPP != string.Empty && p.XMPP.ToUpper() == e.Data.From.Bare.ToUpper()));

                    // An unknown sender gets a new contact: the real-name lookup fills Comment,
                    // and a presence check sets the state. Presence true gives "available" with an
                    // online, visible XMPP communicator. False gives "unavailable", visible but
                    // offline. No value gives "unsubscribed" with neither flag set. The contact is
                    // added to AppUser.Contacts with its IM set to the bare JID, so the lookup
                    // above finds it for the next message from that JID.
                    if (kontakt == null)
                    {
                        XMPPCheckRealnameCmd xMessageObserverCmdRealname = cFactory.XMPPControllerCommandsFactory.GetXMPPCheckRealNameCmd();
                        xMessageObserverCmdRealname.XMPPJid = e.Data.From.Bare;
                        xMessageObserverCmdRealname.Execute();
                        kontakt = new Contact();
                        kontakt.Comment = xMessageObserverCmdRealname.XMPPUserName;
                        kontakt.IM = e.Data.From.Bare;


                        bool XMPPCanSeeStatus = false;
                        bool XMPPOnlineStatus = false;

                        XMPPCheckPresenceCmd XMPPPresenceCmd = cFactory.XMPPControllerCommandsFactory.GetXMPPCheckPresenceCmd();
                        XMPPPresenceCmd.XMPPUserName = kontakt.IM;
                        XMPPPresenceCmd.Execute();
                        if (XMPPPresenceCmd.isPresence.HasValue)
                        {
                            if (XMPPPresenceCmd.isPresence.Value)
                            {
                                kontakt.IMState = "available";
                                XMPPOnlineStatus = true;
                                XMPPCanSeeStatus = true;
                            }
                            else
                            {
                                kontakt.IMState = "unavailable";
                                XMPPCanSeeStatus = true;
                            }
                        }
                        else
                        {
                            kontakt.IMState = "unsubscribed";
                        }

                        kontakt.Communicators.Add(
                        new Communicator
                        {
                            CanSeeStatus = XMPPCanSeeStatus,
                            IsOnline = XMPPOnlineStatus,
                            Name = I18N._("Outer") + ": " + e.Data.From.Bare,
                            Typ = CommunicatorType.XMPP,
                        });

                        kontakt.AppUser = AppUser;
                        AppUser.Contacts.Add(kontakt);
                    }

                    // LastUsed is refreshed for both found and newly created contacts.
                    if (kontakt != null)
                    {
                        kontakt.LastUsed = DateTime.Now;
                    }

                    // Only the newest content of the newest non-external log item is examined.
                    // lastExternalMsg is never assigned in this handler, so the time tests below
                    // that mention it are decided by lastInternalMsg alone.
                    SmsLogItem.SmsContentItem lastInternalMsg = null, lastExternalMsg = null;
                    if (sli != null && sli.Count() > 0)
                    {
                        IEnumerable<SmsLogItem> external = sli.Where(m => m.IsExternalMessage);
                        IEnumerable<SmsLogItem> internalMsg = sli.Where(m => !m.IsExternalMessage);
                        if (internalMsg.Count() > 0)
                        {
                            lastInternalMsg = internalMsg.Last().ContentList.Last();
                        }
                    }


                    // Error stanzas become system entries. For a Cancel error, every code (503,
                    // 404 or any other) yields the same localized text, and the earlier content
                    // whose SmsId equals the stanza's Id is set to NotDelivered. Other error types
                    // show the error's own Body text.
                    if (e.Data.Error != null)
                    {
                        if (e.Data.Error.Type == jabber.protocol.client.ErrorType.Cancel)
                        {
                            string body = string.Empty;

                            switch (e.Data.Error.ErrorCode)
                            {
                                case 503:
                                    body = I18N._("Error: Message can't be delivered");
                                    break;
                                case 404:
                                    body = I18N._("Error: Message can't be delivered");
                                    break;
                                default:
                                    body = I18N._("Error: Message can't be delivered");
                                    break;
                            }

                            // mark the message that could not be delivered
                            var failedItem = (from p in sli from pc in p.ContentList select new { p, pc }).Where(a => !String.IsNullOrEmpty(a.pc.SmsId) && a.pc.SmsId.Equals(e.Data.Id)).Select(a => a.pc).FirstOrDefault();
                            if (failedItem != null)
                            {
                                failedItem.Status = SmsStatus.NotDelivered;
                            }
                            ci = new SmsLogItem.SmsContentItem
                            {
                                Content = body,
                                IsSystem = true,
                                Status = SmsStatus.Unknown,
                            };
                        }
                        else
                        {
                            ci = new SmsLogItem.SmsContentItem
                            {
                                Content = e.Data.Error.Body,
                                IsSystem = true,
                                Status = SmsStatus.Unknown,
                            };
                        }
                    }
                    else
                    {
                        // A normal message becomes a non-system entry containing the message body.
                        ci = new SmsLogItem.SmsContentItem
                        {
                            Content = e.Data.Message.Body,
                            IsSystem = false,
                            Status = SmsStatus.Unknown,
                        };
                    }


                    
                    // Time and ArrivalTime both take the local receive time; the one-hour tests
                    // below compare against ArrivalTime.
                    ci.Time = DateTime.Now;
                    ci.ArrivalTime = DateTime.Now;

                    // Appends to the newest log item only when that item is incoming and not
                    // closed, and the last internal message is missing or arrived less than an
                    // hour ago. Example: last internal arrival at 10:20 with the item open; at
                    // 11:00 the text joins that item, but at 11:30 the test fails and a new item
                    // is created.
                    if (sli.Count() > 0 && sli.Last().IsIncomming && !sli.Last().WasClosed && ((lastInternalMsg == null) || !(lastInternalMsg.ArrivalTime <= DateTime.Now.AddHours(-1))))
                    {
                        receivedItem = sli.Last();

                        receivedItem.ContentList.Add(ci);
                        // IsNewToday is forced to true on append. Because the item now holds more
                        // than its first content, the bell below plays MESSAGE unless this turns
                        // out to be its only content.
                        receivedItem.IsNewToday = true;
                    }
                    else
                    {

                        // Decides IsNewToday for a new item. It is true when there is no earlier
                        // history or no earlier internal message, or when the previous item was
                        // closed and its last message is over an hour old. An open item or a
                        // recent message gives false. Example: previous item closed, last internal
                        // message at 09:00, now 11:00: true, so the bell plays FIRST_MESSAGE.
                        bool addNew = false;
                        if (sli.Count() > 0 && ((lastInternalMsg != null) || (lastExternalMsg != null)))
                        {
                            if (sli.Last().WasClosed &&
                                (((lastInternalMsg != null) && (lastInternalMsg.ArrivalTime <= DateTime.Now.AddHours(-1))) ||
                                ((lastExternalMsg != null) && (lastExternalMsg.ArrivalTime <= DateTime.Now.AddHours(-1)))))
                            {
                                addNew = true;
                            }
                            else
                            {
                                addNew = false;
                            }
                        }
                        else
                        {
                            addNew = true;
                        }

                        string number = null;
                        if (kontakt != null) number = kontakt.Number;
                        
                        // The new item is keyed by whatever Number the contact has (possibly none
                        // for a contact created above) and by the sender's bare JID, which is the
                        // value the XMPP-field lookup matches on later.
                        receivedItem = new SmsLogItem
                        {
                            ContentList = new ObservableCollection<SmsLogItem.SmsContentItem>
                                {
                                    ci
                                },
                            IsIncomming = true,
                            IsExternalMessage = false,
                            Number = number,
                            XMPP = e.Data.From.Bare,
                            IsNewToday = addNew
                        };

                        AppUser.Add(receivedItem);
                    }

                    AppUser.RefreshMessagesCalendar(receivedItem);

                    receivedItem.LastMessage = ci.ShortContent;
                    receivedItem.IsLastMessageSystem = ci.IsSystem;
                    // The item stays read only when the selected window shows one of the contacts
                    // that match it; with no selected window, it is unread.
                    receivedItem.IsUnread =
                        wndItem != null ?
                            !AppUser.GetMatchingContacts(receivedItem).Contains((wndItem.Item as Contact)) : true;

                    // An open chat window whose contact's SmsLog already holds this item gets the
                    // new-message event, and its selected communicator is switched to the
                    // contact's XMPP communicator (null if the contact has none).
                    IEnumerable<CallWindowItem> cwl = visibleItems.Where(i => i.Item is Contact && (i.Item as Contact).SmsLog.Contains(receivedItem));

                    if (cwl != null && cwl.Count() > 0)
                    {
                        cwl.First().RaiseNewMessageEvent();

                        Contact cont = cwl.First().Item as Contact;
                        cwl.First().SelectedCommunicator = cont.Communicators.Where(p => p.Typ == CommunicatorType.XMPP).FirstOrDefault();
                    }

                    // The tray is used only when none of the open chat windows belongs to a
                    // contact matching this item. In that case OnSMSReceive is raised and the item
                    // is added to the tray, and if other chat windows are open, the tray window is
                    // closed and reopened through a simulated left click. History is saved
                    // whenever matching contacts resolve, whether or not the tray was used.
                    List<Contact> cList = AppUser.GetMatchingContacts(receivedItem);

                    if (cList != null)
                    {
                        // contacts, for which a call window is opened
                        List<Contact> ctlsList = visibleItems.Where(i => i.Item is Contact).Select(i => i.Item).Cast<Contact>().ToList();
                        // if no contact currently active
                        if (ctlsList.Intersect(cList).Count() == 0)
                        {
                            EventHandler eh = OnSMSReceive;
                            if (eh != null)
                            {
                                eh(this, EventArgs.Empty);
                            }
                            control.Add(receivedItem);
                            if (ctlsList.Count() > 0)
                            {
                                (control as TrayNotificationControl).CloseWindow();
                                (control as TrayNotificationControl).DoOnTrayClick(MouseButtons.Left);
                            }
                        }
                        UpdateDatabase();
                    }
                }

                // Pops up the tray window when the notification-time setting is nonzero and no
                // call window is visible. This step also runs when e.Data was null.
                if (Properties.GalroliaSettings.Default.SmsNotificationTime != 0 && !IsCallWndVisible)
                {
                    control.ShowWindow(true);
                }

                if (receivedItem != null)
                {
                    // Chooses FIRST_MESSAGE for a new item holding a single content, and MESSAGE
                    // otherwise. The bell rings only while bufferedMsgCount is at most 1; this
                    // handler reads that counter, but only the CTI handler changes it.
                    bell.TermState = receivedItem.IsNewToday && receivedItem.ContentList.Count == 1 ? ERingType.FIRST_MESSAGE : ERingType.MESSAGE;
                    if (bufferedMsgCount <= 1)
                        bell.Execute();
                }
            }
        }


        /// <summary>
        /// event called when data from CTIP have come
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        void smsObserverCmd_OnSMSReceive(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.Communication.Protocols.Ctip2.SMSReceive> e)
        {
            // All steps run inside one catch-all, so any exception, including one from parsing
            // UserData, ends the handler silently and keeps whatever updates were already made.
            // The conference ID, the action and the new conference name are parsed from the
            // message's UserData up front and steer the conference handling below.
            try { 
            string id = SmsLogItem.GetConferenceIDFromUserData(e.Data.UserData);
            MsgTypeObject action = SmsLogItem.GetConferenceMessageFromUserData(e.Data.UserData);

            string name = SmsLogItem.GetConferenceNameFromUserData(e.Data.UserData);

            if (AppUser != null)
            {
                SmsLogItem receivedItem = null; // item in log

                SmsLogItem.SmsContentItem ci = null;

                // Without the window list or the factory, the message is dropped completely: it is
                // not logged, not shown and does not ring.
                if (VisibleMessageLogItems == null || cFactory == null)
                    return;

                CallWindowItem wndItem = VisibleMessageLogItems.FirstOrDefault(i => i.IsSelected);

                ObservableCollection<SmsLogItem> messageLog = AppUser.MessagesHistory;

                DirectBellCmd bell = cFactory.GetDirectBellCmd();

                // The inner test amounts to UserData being anything other than the exact
                // display-receipt notification. That one value takes the else branch, which
                // records that the recipient displayed earlier messages; every other value,
                // including empty, is handled as a new message.
                if (e.Data != null)
                {
                    //clear user data from message if exist
                    if (!String.IsNullOrEmpty(e.Data.UserData) && e.Data.UserData != "<Notify>Message displayed</Notify>" || string.IsNullOrEmpty(e.Data.UserData))
                    {

                        IEnumerable<SmsLogItem> sli = messageLog.Where(h => h.Number == e.Data.Number);

                        // A live message resets the run, so the next burst of buffered messages
                        // rings once again.
                        if (e.Data.Buffered)
                        {
                            bufferedMsgCount++;
                        }
                        else
                        {
                            bufferedMsgCount = 0;
                        }

                        SmsLogItem.SmsContentItem lastInternalMsg = null, lastExternalMsg = null;
                        if (sli != null && sli.Count() > 0)
                        {
                            IEnumerable<SmsLogItem> external = sli.Where(m => m.IsExternalMessage);
                            IEnumerable<SmsLogItem> internalMsg = sli.Where(m => !m.IsExternalMessage);
                            // Only log items of the message's own kind are examined. Internal
                            // messages fill lastInternalMsg from the newest non-external item, and
                            // External messages fill lastExternalMsg from the newest external
                            // item.
                            if (e.Data.Type == ETypeSMSNumber.Internal)
                            {
                                if (internalMsg.Count() > 0)
                                {
                                    lastInternalMsg = internalMsg.Last().ContentList.Last();
                                }
                            }
                            else
                            {
                                if (external.Count() > 0)
                                {
                                    lastExternalMsg = external.Last().ContentList.Last();
                                }
                            }
                        }

                        ci = new SmsLogItem.SmsContentItem
                        {
                            Content = e.Data.Text,
                            IsSystem = e.Data.IsSystem,
                            Status = SmsStatus.Unknown,
                            ConfId = id
                        };

                        List<Contact> kontakt = null;

                        // Conference action messages become system entries whose text is rebuilt
                        // from contact names. When the sender (or, for Remove, the removed number)
                        // has no matching contact, the text is emptied and the entry is no longer
                        // marked as system.
                        if (action != null)
                        {
                            ci.IsSystem = true;
                            if (!string.IsNullOrEmpty(action.Number))
                            {
                                switch (action.TypeOfAction)
                                {
                                    // For Add, action.Number holds numbers separated by
                                    // semicolons. Each number with a matching contact increments
                                    // dodano, and its name is followed by ", ", or by a space once
                                    // dodano equals the count of non-empty numbers. Example:
                                    // "111;222;" with both numbers matched gives "User A added B,
                                    // C to the conference" in English. When the conference window
                                    // is open, names already in its member list are left out of
                                    // the text but are still counted.
                                    case ETypeOfChatMsgAction.Add:
                                        kontakt = AppUser.GetMatchingContactsForNumber(e.Data.Number);
                                        int dodano = 0;
                                        if (kontakt != null && kontakt.Any())
                                        {
                                            ci.Content = I18N._("User") + " " + kontakt.First().Comment + " " + I18N._("added") + " ";

                                            List<string> numbers = action.Number.Trim().Split(';').ToList<string>();

                                            IEnumerable<CallWindowItem> wnd = VisibleMessageLogItems.Where(i => !(i.Item is Contact) && i.ConferenceID == id);
                                            if (wnd != null && wnd.Any())
                                            {
                                                foreach (string w in numbers)
                                                {
                                                    if (!string.IsNullOrEmpty(w))
                                                    {
                                                        List<Contact> k = AppUser.GetMatchingContactsForNumber(w);

                                                        if (k != null && k.Any())
                                                        {
                                                            dodano++;
                                                            Contact c = k.First();
                                                            if (c != null)
                                                            {

                                                                var leczglos = (wnd.First().Item as ObservableCollection<ContactsListItem>).Any(
                                                                        w0 => w0.ItemType == ContactsListItemType.CONTACT && w0.Contact.HasNumber && w0.Contact.Number == w);

                                                                if (!leczglos)
                                                                {
                                                                    ci.Content += c.Comment + (dodano == numbers.Where(a => !string.IsNullOrEmpty(a)).Count() ? " " : ", ");
                                                                }
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                foreach (string w in numbers)
                                                {
                                                    if (!string.IsNullOrEmpty(w))
                                                    {
                                                        List<Contact> k = AppUser.GetMatchingContactsForNumber(w);

                                                        if (k != null && k.Any())
                                                        {
                                                            dodano++;
                                                            Contact c = k.First();
                                                            if (c != null)
                                                            {
                                                                ci.Content += c.Comment + (dodano == numbers.Where(a => !string.IsNullOrEmpty(a)).Count() ? " " : ", ");
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                        ci.Content += I18N._("to the conference");
                                        // An Add text in which no number resolved is emptied; this
                                        // includes the case where the sender itself is unknown.
                                        if (dodano == 0)
                                        {
                                            ci.Content = string.Empty;
                                            ci.IsSystem = false;
                                        }
                                        break;
                                    // Remove needs both the sender and the removed number to
                                    // resolve to contacts; the removed number is taken whole, not
                                    // split on semicolons. Abandon needs only the sender to
                                    // resolve.
                                    case ETypeOfChatMsgAction.Remove:
                                        bool ret = false;
                                        kontakt = AppUser.GetMatchingContactsForNumber(e.Data.Number);
                                        if (kontakt != null && kontakt.Any())
                                        {
                                            List<Contact> removedContacts = AppUser.GetMatchingContactsForNumber(action.Number);
                                            if (removedContacts != null && removedContacts.Any())
                                            {
                                                ret = true;
                                                ci.Content = I18N._("User") + " " + kontakt.First().Comment + " " + I18N._("removed") + " " +
                                                            removedContacts.First().Comment + " " + I18N._("from the conference");
                                            }
                                        }
                                        if (!ret)
                                        {
                                            ci.Content = string.Empty;
                                            ci.IsSystem = false;
                                        }
                                        break;
                                    case ETypeOfChatMsgAction.Abandon:
                                        ret = false;
                                        kontakt = AppUser.GetMatchingContactsForNumber(e.Data.Number);
                                        if (kontakt != null && kontakt.Any())
                                        {
                                            ret = true;
                                            ci.Content = I18N._("User") + " " + kontakt.First().Comment + " " + I18N._("abandoned") + " " + I18N._("the conference");
                                        }
                                        if (!ret)
                                        {
                                            ci.Content = string.Empty;
                                            ci.IsSystem = false;
                                        }
                                        break;
                                }
                            }
                        }

                        // A non-empty name marks a rename notice. When the sender resolves, its
                        // text replaces any action text built above. If the conference window is
                        // open, the text shows the old and the new name, and the window's
                        // ConferenceName is updated at once.
                        if (!string.IsNullOrEmpty(name))
                        {
                            ci.IsSystem = true;
                            kontakt = AppUser.GetMatchingContactsForNumber(e.Data.Number);
                            if (kontakt != null && kontakt.Any())
                            {
                                IEnumerable<CallWindowItem> wnd = VisibleMessageLogItems.Where(i => !(i.Item is Contact) && i.ConferenceID == id);

                                if (wnd != null && wnd.Any())
                                {
                                    ci.Content = I18N._("User") + " " + kontakt.First().Comment + " " + I18N._("changed conference name") + ": " +
                                                    wnd.First().ConferenceName + " -> " + name;
                                    (wnd.First()).ConferenceName = name;
                                }
                                else
                                {
                                    ci.Content = I18N._("User") + " " + kontakt.First().Comment + " " + I18N._("changed conference name") + ": " + name;
                                }
                            }
                        }

                        // Buffered messages keep their original RecvTime as the displayed time,
                        // but ArrivalTime is always the current time. Because the one-hour tests
                        // use ArrivalTime, a replayed backlog counts as just arrived.
                        if (e.Data.Buffered)
                        {
                            ci.Time = e.Data.RecvTime;
                        }
                        else
                        {
                            ci.Time = DateTime.Now;
                        }
                        ci.ArrivalTime = DateTime.Now;
                        ci.ConfId = id;

                        // Appends only when all of these hold: the newest log item is incoming and
                        // not closed; the new content is not a system entry; the last internal
                        // message exists, is not a system entry and arrived less than an hour ago.
                        // lastInternalMsg is filled only for Internal messages, so an External
                        // message or any system entry always starts a new log item.
                        if (sli.Count() > 0 && sli.Last().IsIncomming && (ci != null) && !ci.IsSystem && ((lastInternalMsg != null) && (ci.IsSystem == lastInternalMsg.IsSystem))
                            && !(sli.Last().WasClosed
                                || ((lastExternalMsg != null) && (lastExternalMsg.ArrivalTime <= DateTime.Now.AddHours(-1)))
                                || ((lastInternalMsg != null) && (lastInternalMsg.ArrivalTime <= DateTime.Now.AddHours(-1)))))
                        {
                            receivedItem = sli.Last();

                            receivedItem.ContentList.Add(ci);
                            receivedItem.IsNewToday = true;
                            // On append, the item's conference data is overwritten with this
                            // message's values, so it follows the latest ConfId and UserData.
                            receivedItem.ConfId = id;
                            receivedItem.ConfUserData = e.Data.UserData;

                            if (!string.IsNullOrEmpty(name))
                            {
                                receivedItem.ConfName = name;
                            }
                        }
                        else
                        {
                            // Applies the same IsNewToday rule as the XMPP handler: true without
                            // earlier history, or when the previous item is closed and its last
                            // message is over an hour old.
                            bool addNew = false;
                            if (sli.Count() > 0 && ((lastInternalMsg != null) || (lastExternalMsg != null)))
                            {
                                if (sli.Last().WasClosed &&
                                    ((!(lastInternalMsg == null) && (lastInternalMsg.ArrivalTime <= DateTime.Now.AddHours(-1)))
                                    || (!(lastExternalMsg == null) && (lastExternalMsg.ArrivalTime <= DateTime.Now.AddHours(-1)))))
                                {
                                    addNew = true;
                                }
                                else
                                {
                                    addNew = false;
                                }
                            }
                            else
                            {
                                addNew = true;
                            }

                            // IsExternalMessage comes from the message type. The item carries the
                            // raw UserData so that control_OnShowCallWindow can later recover the
                            // conference ID and members from it.
                            receivedItem = new SmsLogItem
                            {
                                ContentList = new ObservableCollection<SmsLogItem.SmsContentItem>
                                    {
                                        ci
                                    },
                                IsIncomming = true,
                                IsExternalMessage = (e.Data.Type == ETypeSMSNumber.External),
                                Number = e.Data.Number,
                                IsNewToday = addNew,
                                ConfId = id,
                                ConfUserData = e.Data.UserData
                            };

                            if (!string.IsNullOrEmpty(name))
                            {
                                receivedItem.ConfName = name;
                            }

                            AppUser.Add(receivedItem);
                        }
                        
                        AppUser.RefreshMessagesCalendar(receivedItem);

                        receivedItem.LastMessage = ci.ShortContent;
                        receivedItem.IsLastMessageSystem = ci.IsSystem;
                        receivedItem.IsUnread = wndItem != null ? !AppUser.GetMatchingContacts(receivedItem).Contains((wndItem.Item as Contact)) : true;

                        // For a direct chat, the matching open window is told about the message
                        // and switched to the contact's Sipaxx communicator. Otherwise, for a
                        // conference message, the open conference window with the same ID gets the
                        // action applied to its member list.
                        IEnumerable<CallWindowItem> cwl = VisibleMessageLogItems.Where(i => i.Item is Contact && (i.Item as Contact).SmsLog.Contains(receivedItem));

                        if (cwl != null && cwl.Count() > 0)
                        {
                            cwl.First().RaiseNewMessageEvent();
                            Contact c = cwl.First().Item as Contact;
                            cwl.First().SelectedCommunicator = 
                                c.Communicators.Where(p => p.Typ == CommunicatorType.Sipaxx).FirstOrDefault();
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(id))
                            {
                                cwl = VisibleMessageLogItems.Where(i => !(i.Item is Contact) && i.ConferenceID == id);

                                if (cwl != null && cwl.Any())
                                {
                                    if (cwl != null && cwl.Any())
                                    {
                                        if (action != null && !string.IsNullOrEmpty(action.Number))
                                        {
                                            switch (action.TypeOfAction)
                                            {
                                                case ETypeOfChatMsgAction.Add:
                                                    // An Add sent from the user's own number changes
                                                    // nothing here. Otherwise, each resolved number not
                                                    // yet listed as a member becomes a new
                                                    // ContactsListItem.
                                                    if (AppUser != null && AppUser.Number != e.Data.Number)
                                                    {
                                                        List<string> numbers = action.Number.Trim().Split(';').ToList<string>();
                                                        foreach (string w in numbers)
                                                        {
                                                            if (!string.IsNullOrEmpty(w))
                                                            {
                                                                List<Contact> k = AppUser.GetMatchingContactsForNumber(w);

                                                                if (k != null && k.Any())
                                                                {
                                                                    Contact c = k.First();
                                                                    if (c != null)
                                                                    {
                                                                        if (!((cwl.First().Item as ObservableCollection<ContactsListItem>).Any(
                                                                                 w0 => w0.ItemType == ContactsListItemType.CONTACT && w0.Contact.HasNumber && w0.Contact.Number == w)))
                                                                        {
                                                                            (cwl.First().Item as ObservableCollection<ContactsListItem>).Add(new ContactsListItem { Contact = c });
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case ETypeOfChatMsgAction.Remove:
                                                    // Remove drops the first member whose number equals
                                                    // action.Number as a whole; Abandon below does the
                                                    // same.
                                                    ContactsListItem co = (cwl.First().Item as ObservableCollection<ContactsListItem>).
                                                                            Where(
                                                                              w => w.ItemType == ContactsListItemType.CONTACT && w.Contact.HasNumber && w.Contact.Number == action.Number
                                                                            ).FirstOrDefault();
                                                    if (co != null)
                                                    {
                                                        (cwl.First().Item as ObservableCollection<ContactsListItem>).Remove(co);
                                                    }
                                                    break;
                                                case ETypeOfChatMsgAction.Abandon:
                                                    ContactsListItem col = (cwl.First().Item as ObservableCollection<ContactsListItem>).
                                                                            Where(
                                                                              w => w.ItemType == ContactsListItemType.CONTACT && w.Contact.HasNumber && w.Contact.Number == action.Number
                                                                            ).FirstOrDefault();
                                                    if (col != null)
                                                    {
                                                        (cwl.First().Item as ObservableCollection<ContactsListItem>).Remove(col);
                                                    }
                                                    break;
                                            }

                                            EventHandler eventChangeHandler = OnChangeContacts;
                                            if (eventChangeHandler != null)
                                            {
                                                eventChangeHandler(this, EventArgs.Empty);
                                            }
                                        }
                                        // The conference window's new-message event fires only for
                                        // messages from other numbers, not for those sent from the
                                        // user's own number.
                                        if (AppUser != null && e.Data.Number != AppUser.Number)
                                        {
                                            cwl.First().RaiseNewMessageEvent();
                                        }
                                    }
                                }
                            }
                        }

                        List<Contact> cList = AppUser.GetMatchingContacts(receivedItem);

                        // A one-to-one message reaches the tray only if no open chat window
                        // matches the item's contacts and none has the sender's number as its
                        // Comment, which is how control_OnShowCallWindow names placeholder
                        // contacts for unknown numbers. History is saved only on this one-to-one
                        // path.
                        if (string.IsNullOrEmpty(id))
                        {
                            if (cList != null)
                            {
                                // contacts, for which a call window is opened
                                List<Contact> ctlsList = VisibleMessageLogItems.Where(i => i.Item is Contact).Select(i => i.Item).Cast<Contact>().ToList();
                                // if no contact currently active
                                if (ctlsList.Intersect(cList).Count() == 0)
                                {
                                    if (!ctlsList.Any(c => c.Comment == e.Data.Number))
                                    {
                                        EventHandler eh = OnSMSReceive;
                                        if (eh != null)
                                        {
                                            eh(this, EventArgs.Empty);
                                        }
                                        control.Add(receivedItem);
                                        if (ctlsList.Count() > 0)
                                        {
                                            (control as TrayNotificationControl).CloseWindow();
                                            (control as TrayNotificationControl).DoOnTrayClick(MouseButtons.Left);
                                        }
                                    }
                                }
                                UpdateDatabase();
                            }
                        }
                        else if (!string.IsNullOrEmpty(id))
                        {
                            // A conference message goes to the tray only while its conference
                            // window is closed. In that case, any visible window, chat or
                            // conference, causes the tray window to be closed and reopened.
                            cwl = VisibleMessageLogItems.Where(i => !(i.Item is Contact) && !string.IsNullOrEmpty(i.ConferenceID) && i.ConferenceID == id);
                            if (cwl == null || !cwl.Any())
                            {
                                EventHandler eh = OnSMSReceive;
                                if (eh != null)
                                {
                                    eh(this, EventArgs.Empty);
                                }
                                control.Add(receivedItem);
                                if (VisibleMessageLogItems != null && VisibleMessageLogItems.Any())
                                {
                                    (control as TrayNotificationControl).CloseWindow();
                                    (control as TrayNotificationControl).DoOnTrayClick(MouseButtons.Left);
                                }
                            }
                        }
                        // Rings for message entries only and never for display receipts; within a
                        // buffered run, only its first message rings.
                        bell.TermState = receivedItem.IsNewToday && receivedItem.ContentList.Count == 1 ? ERingType.FIRST_MESSAGE : ERingType.MESSAGE;
                        if (bufferedMsgCount <= 1)
                            bell.Execute();
                    }
                    else
                    {
                        // the recipient has displayed the message
                        if (e.Data.Type == ETypeSMSNumber.Internal)
                        {
                            // Display receipts are handled only for Internal numbers. The two try
                            // blocks are independent, so a failure while marking statuses does not
                            // stop the window update that follows.
                            try
                            {
                                IEnumerable<SmsLogItem> sentItems = messageLog.Where(h => h.Number == e.Data.Number);

                                if (AppUser != null)
                                {
                                    // Every contact matching the number shows the Displayed status
                                    // text. Every content of every outgoing internal log item for
                                    // that number becomes Displayed with the receipt's RecvTime,
                                    // not just the newest message.
                                    List<Contact> notifiedContacts = AppUser.GetMatchingContactsForNumber(e.Data.Number);
                                    foreach (Contact nc in notifiedContacts)
                                    {
                                        nc.MessageNotify = QualaZo_II.Tools.SmsStatusToTextConverter.Convert(SmsStatus.Displayed, true);
                                    }
                                }

                                foreach (SmsLogItem item in sentItems)
                                {
                                    if (!item.IsIncomming && !item.IsExternalMessage)
                                    {
                                        foreach (SmsLogItem.SmsContentItem content in item.ContentList)
                                        {
                                            content.Status = SmsStatus.Displayed;
                                            content.NotifyArrivaltime = e.Data.RecvTime;
                                        }
                                    }
                                }
                            }
                            catch { }

                            try
                            {
                                // An open chat window for the number gets the notify event.
                                // Otherwise, a conference window with the message's ID gets the
                                // same member-list update a message would cause, with Remove and
                                // Abandon handled alike, plus the notify event when the sender is
                                // someone else.
                                IEnumerable<CallWindowItem> notifyWnd = VisibleMessageLogItems.Where(i => i.Item is Contact && (i.Item as Contact).Number == e.Data.Number);

                                if (notifyWnd != null && notifyWnd.Count() > 0)
                                {
                                    notifyWnd.First().RaiseNotifyEvent();
                                }
                                else if (!string.IsNullOrEmpty(id))
                                {
                                    notifyWnd = VisibleMessageLogItems.Where(i => !(i.Item is Contact) && i.ConferenceID == id);

                                    if (notifyWnd != null && notifyWnd.Any())
                                    {
                                        if (action != null && !string.IsNullOrEmpty(action.Number))
                                        {
                                            ObservableCollection<ContactsListItem> members = notifyWnd.First().Item as ObservableCollection<ContactsListItem>;

                                            switch (action.TypeOfAction)
                                            {
                                                case ETypeOfChatMsgAction.Add:
                                                    if (AppUser != null && AppUser.Number != e.Data.Number)
                                                    {
                                                        List<string> numbers = action.Number.Trim().Split(';').ToList<string>();
                                                        foreach (string w in numbers)
                                                        {
                                                            if (!string.IsNullOrEmpty(w))
                                                            {
                                                                List<Contact> k = AppUser.GetMatchingContactsForNumber(w);

                                                                if (k != null && k.Any())
                                                                {
                                                                    Contact c = k.First();
                                                                    if (c != null)
                                                                    {
                                                                        if (!members.Any(
                                                                                 w0 => w0.ItemType == ContactsListItemType.CONTACT && w0.Contact.HasNumber && w0.Contact.Number == w))
                                                                        {
                                                                            members.Add(new ContactsListItem { Contact = c });
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case ETypeOfChatMsgAction.Remove:
                                                case ETypeOfChatMsgAction.Abandon:
                                                    ContactsListItem member = members.
                                                                            Where(
                                                                              w => w.ItemType == ContactsListItemType.CONTACT && w.Contact.HasNumber && w.Contact.Number == action.Number
                                                                            ).FirstOrDefault();
                                                    if (member != null)
                                                    {
                                                        members.Remove(member);
                                                    }
                                                    break;
                                            }

                                            EventHandler eventChangeHandler = OnChangeContacts;
                                            if (eventChangeHandler != null)
                                            {
                                                eventChangeHandler(this, EventArgs.Empty);
                                            }
                                        }
                                        if (AppUser != null && e.Data.Number != AppUser.Number)
                                        {
                                            notifyWnd.First().RaiseNotifyEvent();
                                        }
                                    }
                                }
                                // History is saved after a receipt whether or not a window was
                                // found; the save is skipped only when an exception occurs earlier
                                // in this block.
                                UpdateDatabase();
                            }
                            catch { }
                        }
                    }

                    // The popup is suppressed for buffered messages, so replaying a backlog does
                    // not open it. This check also runs for display receipts.
                    if (Properties.GalroliaSettings.Default.SmsNotificationTime != 0 && !IsCallWndVisible && !e.Data.Buffered)
                    {
                        control.ShowWindow(true);
                    }
                }
            }
            }
            catch { }
        }

        /// <summary>
        /// Calls RaiseSendNotification on every visible window; exceptions are swallowed.
        /// </summary>
        void control_OnBRBAvailable(object sender, EventArgs e)
        {
            try
            {
                if (VisibleMessageLogItems != null && VisibleMessageLogItems.Any())
                {
                    foreach (CallWindowItem cwl in VisibleMessageLogItems)
                    {
                        cwl.RaiseSendNotification();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Saves the message history through the factory's update command. Failures are swallowed,
        /// so callers cannot tell whether the save worked.
        /// </summary>
        private void UpdateDatabase()
        {
            try
            {
                UpdateDatabaseCmd save = cFactory.AppCommandFactory.GetUpdateDatabaseCmd();
                save.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveHistory;
                save.Execute();
            }
            catch { }
        }

        /// <summary>
        /// Matches an acknowledgement to a sent content by SmsId. The contacts' logs are searched
        /// first. On a match, the content gets the receipt time and the mapped status, the
        /// contact's MessageNotify text is set, and the loop stops. Status values not listed in the
        /// switch leave the old status but still set the time.
        /// </summary>
        void smsObserverCmd_OnSMSAcknowledge(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.Communication.Protocols.Ctip2.SMSAck> e)
        {
            List<SmsLogItem> smsList = new List<SmsLogItem>();
            List<SmsLogItem.SmsContentItem> smsListContent = new List<SmsLogItem.SmsContentItem>();
            bool content_found = false;

            foreach (var c in AppUser.Contacts)
            {
                // Per contact, only the first log item holding a matching SmsId is used, and only
                // the first matching content inside it.
                smsList = c.SmsLog.Where(sli => sli.ContentList.Where(cli => cli.SmsId == e.Data.SMSId).Count() > 0).ToList();


                if (smsList.Count > 0 && smsList[0].ContentList.Count > 0)
                {
                    content_found = true;
                    smsListContent = smsList.First().ContentList.Where(cli => cli.SmsId == e.Data.SMSId).ToList();
                    if (smsListContent.Count > 0)
                    {
                        smsListContent.First().NotifyArrivaltime = e.Data.RecvTime;
                        switch (e.Data.Status)
                        {
                            case SMSAcknowledgeStatus.NoSent:
                                smsListContent.First().Status = SmsStatus.NotSent;
                                c.MessageNotify = QualaZo_II.Tools.SmsStatusToTextConverter.Convert(SmsStatus.NotSent, true);
                                break;
                            case SMSAcknowledgeStatus.Reject:
                                smsListContent.First().Status = SmsStatus.Rejected;
                                c.MessageNotify = QualaZo_II.Tools.SmsStatusToTextConverter.Convert(SmsStatus.Rejected, true);
                                break;
                            case SMSAcknowledgeStatus.Sent:
                                smsListContent.First().Status = SmsStatus.Sent;
                                c.MessageNotify = QualaZo_II.Tools.SmsStatusToTextConverter.Convert(SmsStatus.Sent, true);
                                break;
                            case SMSAcknowledgeStatus.Delivered:
                                smsListContent.First().Status = SmsStatus.Delivered;                               
                                c.MessageNotify = QualaZo_II.Tools.SmsStatusToTextConverter.Convert(SmsStatus.Delivered, true);
                                break;
                            case SMSAcknowledgeStatus.NoDelivered:
                                smsListContent.First().Status = SmsStatus.NotDelivered;
                                c.MessageNotify = QualaZo_II.Tools.SmsStatusToTextConverter.Convert(SmsStatus.NotDelivered, true);
                                break;
                        }

                        break;
                    }
                }

                // Runs after each contact scanned without a match; a match leaves the loop through
                // the break above before this call is reached.
                UpdateDatabase();

            }

            // Without a contact match, the global MessagesHistory is searched with the same rules.
            // Only the content's status and time are updated there, since no contact is at hand to
            // show a notify text, followed by one save.
            if (!content_found)
            {
                try
                {
                    smsList = AppUser.MessagesHistory.Where(sli => sli.ContentList.Where(cli => cli.SmsId == e.Data.SMSId).Count() > 0).ToList();
                }
                catch { };

                if (smsList.Count > 0 && smsList[0].ContentList.Count > 0)
                {
                    content_found = true;
                    smsListContent = smsList.First().ContentList.Where(cli => cli.SmsId == e.Data.SMSId).ToList();
                    if (smsListContent.Count > 0)
                    {
                        smsListContent.First().NotifyArrivaltime = e.Data.RecvTime;

                        switch (e.Data.Status)
                        {
                            case SMSAcknowledgeStatus.NoSent:
                                smsListContent.First().Status = SmsStatus.NotSent;
                                break;
                            case SMSAcknowledgeStatus.Reject:
                                smsListContent.First().Status = SmsStatus.Rejected;
                                break;
                            case SMSAcknowledgeStatus.Sent:
                                smsListContent.First().Status = SmsStatus.Sent;
                                break;
                            case SMSAcknowledgeStatus.Delivered:
                                smsListContent.First().Status = SmsStatus.Delivered;
                                break;
                            case SMSAcknowledgeStatus.NoDelivered:
                                smsListContent.First().Status = SmsStatus.NotDelivered;
                                break;
                        }
                    }
                }

                UpdateDatabase();
            }
        }

        /// <summary>
        /// Maps menu keys to actions, and unknown keys do nothing. The settings and close commands
        /// are fetched on every click, whichever item was chosen. "settings" opens the login
        /// configuration as a dialog. "conference" and "conferencev" open the conference view in
        /// Text and Voice mode respectively.
        /// </summary>
        void control_OnMenuItemClick(object sender, DataEventArgs<string> e)
        {

            ShowSettingsCmd showSettingsCmd = cFactory.AppCommandFactory.GetShowSettings();
            CloseApplicationCmd closecmd = cFactory.AppCommandFactory.GetCloseApplication();

            switch (e.Data)
            {
                case "settings":
                    showSettingsCmd.DialogMode = true;
                    showSettingsCmd.SettingsType = SettingsType.LoginConfiguration;
                    showSettingsCmd.Execute();
                    break;

                case "history":
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).ShowHistory();
                    break;

                case "phone":
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).ShowPhone();
                    break;

                case "contacts":
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).ShowContacts();
                    break;

                case "book":
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).ShowBook();
                    break;

                case "lines":
                    cFactory.AppCommandFactory.GetLinesWindowCmd().Execute();
                    break;
                case "conference":
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).ShowConference("Text");
                    break;
                case "conferencev":
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).ShowConference("Voice");
                    break;
                case "help":
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).ShowHelp();
                    break;

                case "about":
                    (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).ShowAbout();
                    break;
                case "exit":
                    closecmd.Execute();
                    break;
            }
        }

        


        /// <summary>
        /// Opens windows for the log items chosen in the tray, then closes the tray window; a null
        /// sender only raises OnShowSMSWindow. One HandleCmd instance serves all items, so a value
        /// such as Date or MessageId set for one item remains for the next unless it is
        /// overwritten.
        /// </summary>
        void control_OnShowCallWindow(object sender, DataEventMultiArgs<ObservableCollection<SmsLogItem>, int> e)
        {
            EventHandler handler = OnShowSMSWindow;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            if (sender == null)
            {
                // something emtpy or no reply
            }
            else
            {
                // set up the data handover to the frame instance based on selection in list box 
                HandleCmd handleCmd = cFactory.AppCommandFactory.GetHandleCmd();

                foreach (SmsLogItem sli in e.Data1)
                {
                    string id = SmsLogItem.GetConferenceIDFromUserData(sli.ConfUserData);
                    // Items without a conference ID are one-to-one chats. A known contact's window
                    // opens as ExtChat or Chat. It opens as History instead when the item's first
                    // content arrived on an earlier day; that content's Time becomes Date and its
                    // SmsId becomes MessageId.
                    if (string.IsNullOrEmpty(id))
                    {
                        Contact contact = AppUser.GetMatchingContact(sli);
                        if (contact != null)
                        {
                            // change last used var for correct thumbnail sorting
                            contact.LastUsed = DateTime.Now;

                            handleCmd.Contact = contact;

                            handleCmd.ClearSearchCriteria = false;
                            handleCmd.RequestType = sli.IsExternalMessage ? EMsgWndRequestType.ExtChat : EMsgWndRequestType.Chat;

                            //send history
                            if (sli.ContentList.First() != null && sli.ContentList.First().ArrivalTime.Date != DateTime.Now.Date)
                            {
                                handleCmd.RequestType = EMsgWndRequestType.History;
                                handleCmd.Date = sli.ContentList.First().Time;
                                handleCmd.MessageId = sli.ContentList.First().SmsId;
                                
                            }

                            // For external items, Phone is the contact's Phone entry with the
                            // item's number; internal items pass the plain number string.
                            handleCmd.Phone = 
                                sli.IsExternalMessage ? 
                                    (object)contact.Phones.Where(p => p.Number == sli.Number).First() : sli.Number;
                            handleCmd.IsSelected = false;
                            handleCmd.Execute();
                        }
                        else
                        {
                            // An unknown number gets a placeholder contact whose Comment is the
                            // number. The number is stored as a Phone for external items or as
                            // Number for internal ones. The contact is added to AppUser and given
                            // every history item with that number. Unlike the known-contact path,
                            // this window opens selected, and its History request carries no Date.
                            handleCmd.Contact = new Contact();
                            handleCmd.Contact.Comment = sli.Number;

                            handleCmd.ClearSearchCriteria = false;
                            handleCmd.RequestType = sli.IsExternalMessage ? EMsgWndRequestType.ExtChat : EMsgWndRequestType.Chat;

                            if (sli.ContentList.First() != null && sli.ContentList.First().ArrivalTime.Date != DateTime.Now.Date)
                            {
                                handleCmd.RequestType = EMsgWndRequestType.History;
                                handleCmd.MessageId = sli.ContentList.First().SmsId;
                            }

                            if (sli.IsExternalMessage)
                            {
                                handleCmd.Phone = new Phone() { Number = sli.Number };
                                (handleCmd.Contact as Contact).Phones.Add(handleCmd.Phone as Phone);
                            }
                            else
                            {
                                handleCmd.Phone = sli.Number;
                                handleCmd.Contact.Number = sli.Number;
                            }

                            AppUser.Add(handleCmd.Contact, true);

                            if (AppUser != null)
                            {
                                var mess = from p in AppUser.MessagesHistory where p.Number == sli.Number select p;
                                if (mess != null && mess.Count() > 0)
                                {
                                    foreach (var m in mess)
                                    {
                                        (handleCmd.Contact as Contact).SmsLog.Add(m);
                                    }
                                }

                            }
                            handleCmd.IsSelected = true;
                            handleCmd.Execute();
                        }
                    }
                    else
                    {
                        // Conference items rebuild the member list from UserData. An entry
                        // starting with 'l' marks the leader: "l123" becomes number 123 with
                        // IsLeader true, while "456" stays a plain member. Numbers without a
                        // matching contact are left out, and with no parts at all, nothing opens
                        // for that item.
                        List<string> numbers = SmsLogItem.GetConferencePartsFromUserData(sli.ConfUserData);

                        if (numbers != null && numbers.Any())
                        {
                            handleCmd.ConferenceContacts = new ObservableCollection<ContactsListItem>();

                            handleCmd.ConferenceID = id;

                            handleCmd.RequestType = EMsgWndRequestType.Message;

                            handleCmd.Phone = sli.Number;

                            //send history
                            if (sli.ContentList.First() != null && sli.ContentList.First().ArrivalTime.Date != DateTime.Now.Date)
                            {
                                handleCmd.RequestType = EMsgWndRequestType.History;
                                handleCmd.Date = sli.ContentList.First().Time;
                                handleCmd.MessageId = sli.ContentList.First().SmsId;
                            }

                            foreach (string n in numbers)
                            {
                                if (!string.IsNullOrEmpty(n))
                                {
                                    string nn = n;

                                    if (n[0] == 'l')
                                    {
                                        nn = n.Remove(0, 1);
                                    }

                                    List<Contact> contact = AppUser.GetMatchingContactsForNumber(nn);
                                    if (contact != null && contact.Any())
                                    {
                                        Contact c = contact.First();
                                        if (c != null)
                                        {
                                            handleCmd.ConferenceContacts.Add(new ContactsListItem { Contact = c, IsLeader = n[0] == 'l' });
                                        }
                                    }
                                }
                            }

                            handleCmd.IsSelected = true;
                            handleCmd.Execute();
                        }

                    }
                }

                // Closes the tray window once all selected items have been processed.
                control.CloseWindow();
            }
        }

        #endregion

        #region ITrayNotificationControllerElement Members

        /// <summary>
        /// initialize events
        /// </summary>
        private void InitEvents()
        {

            // Called once from the constructor; nothing in this class unsubscribes these handlers.
            control.OnMenuItemClick += new EventHandler<DataEventArgs<string>>(control_OnMenuItemClick);
            control.OnShowCallWindow += new EventHandler<DataEventMultiArgs<ObservableCollection<SmsLogItem>, int>>(control_OnShowCallWindow);
            control.OnSaveDatabase += new EventHandler(control_OnSaveDatabase);
            control.OnBRBAvailable += new EventHandler(control_OnBRBAvailable);
        }

        void control_OnSaveDatabase(object sender, EventArgs e)
        {
            UpdateDatabase();
        }

        #endregion

        #region ISMSReceiverController Members


        public void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg)
        {
        }

        public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg)
        {
            // Resets the buffered run when cooperation ends, so the first message after that rings
            // again.
            bufferedMsgCount = 0;
        }

        #endregion

        #region ITrayNotificationController Members

        public void UpdateAppUser(SeldaRix.Data.AppUser appUser)
        {
            // Goes through the AppUser setter, which also replays unread messages into the tray.
            AppUser = appUser;
        }

        #endregion



        #region ITrayNotificationController Members

        /// <summary>
        /// checks unread messages
        /// </summary>
        private void CheckUnreadMessages()
        {
            // Replays each unread history item into the tray and marks every one of its contents
            // as a last message. OnSMSReceive and a single bell, whose type is taken from the
            // first unread item, follow only when something was unread and OnSMSReceive has a
            // subscriber.
            DirectBellCmd bell = cFactory.GetDirectBellCmd();
            if (AppUser != null && AppUser.MessagesHistory != null)
            {
                List<SmsLogItem> list = AppUser.MessagesHistory.Where(i => i.IsUnread).ToList();

                list.ForEach(
                    i =>
                    {
                        i.IsUnread = true;
                        i.ContentList.ToList().ForEach(c => { c.IsLastMessage = true; });
                        control.Add(i);
                    }
                );

                EventHandler eh = OnSMSReceive;
                if (eh != null && list.Count > 0)
                {
                    eh(this, EventArgs.Empty);
                    bell.TermState = list.First().IsNewToday && list.First().ContentList.Count == 1 ? ERingType.FIRST_MESSAGE : ERingType.MESSAGE;
                    bell.Execute();
                }
            }
        }

        #endregion

        public void ShowWindowFormTray()
        {
            control.ShowCallWindowFromTray();
        }

        public void RestoreState()
        {
            control.RestoreState();
        }

        public void ServeTrayNotificationController(AppCommand cmd)
        {
            // Hands this controller to the command's VisitSmsReceiverController, so the command
            // chooses how to act on it.
            cmd.VisitSmsReceiverController(this);
        }
    }
}
