using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using Galrolia.Localization;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Controller.ViewController.PhoneCTI.Commands;
using QualaZo.Main;
using QualaZo.Model;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Storage.Book;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.XMPPControllerCommands;
using QualaZo.Model.Connections.TCPIP;
using InterThreadstringParam = QualaZo.Model.Connections.TCPIP.InterThreadstringParam;
using Timer = System.Timers.Timer;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    /// <summary>
    /// Controller kontrolki z listą kontaktów
    /// </summary>
    internal partial class PhoneCTIContactsController : WpfGuiController, IBookBoardControllerPhone, IContactsControllerPhone, IKeyPressObserver
    {
        public bool IsConnectedToServer = false;

        /// <summary>
        /// A full book sync fed through cmd_OnRecordsFeedback is running; the records it could not
        /// take are counted in errorNumberOfSyncRecords.
        /// </summary>
        private bool IsSynchronizing = false;
        private int errorNumberOfSyncRecords = 0;

        private MainThreadInvoker<InterThreadstringParam> MainThreadMessage;
        /// <summary>
        /// Kontrolka listy kontaktów
        /// </summary>
        private IContactsControlPhone control = null;
        /// <summary>
        /// Fabryka poleceń w oparciu o schemat: Command
        /// </summary>
        private CommandFactory cFactory = null;

        private int ContactsCounter = 0; // licznik do okresowego zapisu stanu kontatków
        private int ChangeReqSent = 0; // licznik do wysyłania updatu kontatków do serwera, aby nie wysyłać jeżeli w tym samym czasie wysyłane są żądania o zmianę stanów komunikatorów. Nie używać updatu zbiorczego stanów.
        private int NumOfAccessWarn = 0;

        private Group rootGroup = null;

        private Timer BackupTimer;

        private IPageableDataSource<IBookItem> booksDataSource;

        /// <summary>
        /// XMPP service url subscription and problems
        /// </summary>
        private string AccountToSubscribe;

        /// <summary>
        /// Ostatni stan połączenia
        /// </summary>
        CallState callState = new CallState() { State = CallStates.HandsetDown };

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="control">obiekt kontrolki z listą kontaktów</param>
        /// <param name="cFactory">fabryka poleceń</param>
        public PhoneCTIContactsController(IContactsControlPhone control, CommandFactory cFactory)
        {
            // Both dependencies are required. Every observer registration below uses cFactory, and
            // the handlers use control.
            if (control != null && cFactory != null)
            {
                this.control = control;
                this.cFactory = cFactory;

                //Rejestracja obsługi zdarzeń zmiany ustawień
                InitSettingdHook();

                //Rejestracja obsługi zdarzeń dla kontrolki
                InitEventsHook();

                //Rejestracja obserwatora zmian trybu aplikacji
                InitAppModeObservation();

                //Rejestracja obserwatora zmian stanu usługi telefonu cti
                InitStateObservation();

                //Rejestracja obserwatora zmian aktywnej usługi
                InitActiveServiceObservation();
                InitServiceCanBeDoneObservation();

                //Rejestracja obserwatora zmian połączenia
                InitConnectedWithObservation();

                //Rejestracja obserwatora zmian żądań do telefonu CTI                
                AddCallRequestObserverCmd cmdGet = cFactory.AppCommandFactory.GetAddCallRequestObserverCmd();
                cmdGet.Handler = DoOnCallRequestChanged;
                cmdGet.Execute();

                //Rejestracja obserwatora zmian stanu połączen w CTI
                AddCallStateObserver cmdCallState = cFactory.AppCommandFactory.GetAddCallStateObserverCmd();
                cmdCallState.StateChangeHandler = DoOnCallStateChanged;
                cmdCallState.Execute();

                XMPPSubscribeChangedObserverCmd cmds = cFactory.XMPPControllerCommandsFactory.GetXMPPSubscribeChangedObserverCmd();
                cmds.OnXMPPSubscribeChanged += XMPPSubscribeChangedObserver_OnXMPPSubscribeChanged;
                cmds.Execute();

                NamedPipesCommunication.ReceivedParameter += NamedPipesCommunication_ReceivedParameter;

                // Created after the pipe handler is attached. A pipe message that arrives in
                // between would reach HandleMsg on a null field.
                MainThreadMessage = new MainThreadInvoker<InterThreadstringParam>();
                MainThreadMessage.MsgReceived += MainThreadMessage_MsgReceived;

                // The backup fires every 60 s on a thread-pool thread for the lifetime of this
                // controller. The timer is started here and is never stopped in this class.
                BackupTimer = new Timer(TimeSpan.FromSeconds(60).TotalMilliseconds);
                BackupTimer.Elapsed += BackupTimer_Elapsed;
                BackupTimer.Start();
            }
            else
            {
                // The exception carries no parameter name, so it does not say which argument was
                // null.
                throw new ArgumentNullException();
            }
        }

        private void BackupTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Application.Current != null)
            {
                // Marshals to the UI dispatcher so the database command runs on the same thread
                // that edits AppUser.Contacts. If there is no running Application, the tick is
                // dropped.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Any failure of the backup is swallowed, so one bad tick does not stop later
                    // ones.
                    try
                    {
                        // Skips the backup until UpdateAppUser has supplied a user and the
                        // connection flag is set. Both values can change between ticks.
                        if (AppUser != null && IsConnectedToServer)
                        {
                            UpdateDatabaseCmd cmdDBupdate = cFactory.AppCommandFactory.GetUpdateDatabaseCmd();
                            cmdDBupdate.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveContactsBackup;
                            cmdDBupdate.Execute();
                        }
                    }
                    catch
                    {
                    }

                }));
            }
        }

        /// <summary>
        /// Obsluga wiadomosci z serwisu IM
        /// </summary>
        private void MainThreadMessage_MsgReceived(object sender, InterThreadstringParam e)
        {
            if (e.Data.StartsWith("xmpp:"))
            {
                string jid;

                // Takes the text between the five-character "xmpp:" prefix and the first '?'. For
                // example, "xmpp:user@host?message" gives "user@host", and "xmpp:user@host" gives
                // the same when there is no '?'.
                jid = e.Data.Contains("?") ? e.Data.Substring(5, e.Data.IndexOf('?') - 5) : e.Data.Substring(5);

                // Matches on the contact's IM address. The first matching contact wins
                // when several share the same JID.
                Contact currentContact = AppUser.Contacts.Where(p => p.IM == jid).FirstOrDefault();

                // An unknown JID gets a temporary contact with an "Outer" XMPP communicator. It is
                // added to AppUser.Contacts so the message window has a contact to bind to.
                if (currentContact == null)
                {
                    currentContact = new Contact();
                    currentContact.Comment = jid;
                    currentContact.IM = jid;
                    bool Presence = false;
                    bool IsOnline = false;
                    var cmd = cFactory.XMPPControllerCommandsFactory.GetXMPPCheckPresenceCmd();
                    cmd.XMPPUserName = currentContact.IM;
                    cmd.Execute();

                    // Maps the presence check to three states: null means no subscription, true
                    // means available, and false means subscribed but offline.
                    if (cmd.isPresence != null)
                    {
                        if (cmd.isPresence.Value)
                        {
                            currentContact.IMState = "available";
                            IsOnline = true;
                            Presence = true;
                        }
                        else
                        {
                            currentContact.IMState = "unavailable";
                            Presence = true;
                        }
                    }
                    else
                    {
                        currentContact.IMState = "unsubscribed";
                    }

                    XMPPCheckRealnameCmd cmdRealName = cFactory.XMPPControllerCommandsFactory.GetXMPPCheckRealNameCmd();
                    cmdRealName.XMPPJid = currentContact.IM;
                    cmdRealName.Execute();

                    currentContact.Comment = cmdRealName.XMPPUserName;
                    // This name must equal the text later assigned to SelectedCommunicator, or the
                    // window will not select this communicator.
                    currentContact.Communicators.Add(new Communicator() { CanSeeStatus = Presence, IsOnline = IsOnline, Name = I18N._("Outer") + ": " + jid, Typ = CommunicatorType.XMPP_JID });

                    currentContact.AppUser = AppUser;
                    AppUser.Contacts.Add(currentContact);
                }
                else
                {
                    // Only the first XMPP communicator of an existing contact gets its presence
                    // refreshed.
                    Communicator communicator = currentContact.Communicators.Where(p => p.Typ.Equals(CommunicatorType.XMPP_JID)).FirstOrDefault();

                    if (communicator != null)
                    {
                        bool Presence = false;
                        bool IsOnline = false;
                        var cmd = cFactory.XMPPControllerCommandsFactory.GetXMPPCheckPresenceCmd();
                        cmd.XMPPUserName = currentContact.IM;
                        cmd.Execute();

                        if (cmd.isPresence != null)
                        {
                            if (cmd.isPresence.Value)
                            {
                                currentContact.IMState = "available";
                                IsOnline = true;
                                Presence = true;
                            }
                            else
                            {
                                currentContact.IMState = "unavailable";
                                Presence = true;
                            }
                        }
                        else
                        {
                            currentContact.IMState = "unsubscribed";
                        }

                        communicator.CanSeeStatus = Presence;
                        communicator.IsOnline = IsOnline;
                    }
                }

                // Both branches leave currentContact set, so the message window always opens for
                // an xmpp link.
                if (currentContact != null)
                {
                    currentContact.SelectedCommunicator = I18N._("Outer") + ": " + jid;
                    // Setting LastUsed raises the AppUser LastUsed handling, which saves and
                    // refreshes the history list.
                    currentContact.LastUsed = DateTime.Now;
                    control_OnContactClicking(this, new DataEventMultiArgs<DoubleClickAction?, Contact>(DoubleClickAction.ShowMsgWnd, currentContact));
                }
            }

            // "--callto <number>": a callto:/tel: link, called like a contact of the book (an
            // unknown number with a contact of its own).
            if (e.Data.StartsWith(App.CALLTO_PARAM))
            {
                string number = e.Data.Substring(App.CALLTO_PARAM.Length).Trim();
                Contact contact = AppUser.FindContactByNumber(number) ?? new Contact { Number = number, Comment = number };
                contact.SelectedNumber = number;
                contact.LastUsed = DateTime.Now;
                CallOrTransfer(contact);
            }

            // This is a separate if, not an else, so text that starts with "xmpp:" and also
            // contains "slicanim" runs both lookups.
            if (e.Data.Contains("slicanim"))
            {
                // Strips the scheme word, spaces, "--" and ':' in this order. For example,
                // "slicanim: 12 34" becomes "1234", which is then matched case-insensitively
                // against SliCaNnumber.
                string galrolia_number = e.Data.Replace("slicanim", "");
                galrolia_number = galrolia_number.Replace(" ", "");
                galrolia_number = galrolia_number.Replace("--","");
                galrolia_number = galrolia_number.Replace(":","");

                Contact currentContact = AppUser.Contacts.Where(p => string.Equals(p.SliCaNnumber, galrolia_number, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();

                // Unlike the xmpp path, an unknown number does not create a contact. It only shows
                // a warning.
                if (currentContact == null)
                {
                    IDialogControl dialogControl = cFactory.GuiDialog.GetDialogControl();
                    dialogControl.Type = DialogType.DIALOG_OK;
                    dialogControl.Icon = DialogIcon.ICON_WARNING;
                    dialogControl.ShowModal(I18N._("Can't find such number in phonebook"), string.Empty);
                }
                else
                {
                    // Uses the first Telephone communicator. A matched contact without one is
                    // ignored with no message.
                    Communicator communicator = currentContact.Communicators.Where(p => p.Typ.Equals(CommunicatorType.Telephone)).FirstOrDefault();

                    if (communicator != null)
                    {
                        currentContact.SelectedCommunicator = communicator.Name;
                        control_OnContactClicking(this, new DataEventMultiArgs<DoubleClickAction?, Contact>(DoubleClickAction.ShowMsgWnd, currentContact));
                    }
                }
            }
        }

        /// <summary>
        /// Jest wywołane jeśli w przeglądarce zostanie otwarte okno
        /// </summary>
        private void NamedPipesCommunication_ReceivedParameter(object sender, DataEventArgs<string> e)
        {
            // Only the first two space-separated tokens are checked here. The xmpp: link is
            // forwarded alone, the other requests as the whole string; the link's '?' query and
            // the slicanim number are parsed again on the UI thread.
            string[] parts = e.Data.Split(' ');

            if (parts[0] == App.XMPP_PARAM)
            {
                if (parts.Count() > 1 && parts[1] != null && !string.IsNullOrEmpty(parts[1]))
                {
                    // Pipe events can arrive off the UI thread. HandleMsg passes the text to
                    // MainThreadMessage_MsgReceived, which shows dialogs and opens message
                    // windows.
                    MainThreadMessage.HandleMsg(new InterThreadstringParam(parts[1]));
                }
            }

            if (parts[0] == App.CALLTO_PARAM)
            {
                if (parts.Count() > 1 && parts[1] != null && !string.IsNullOrEmpty(parts[1]))
                {
                    MainThreadMessage.HandleMsg(new InterThreadstringParam(e.Data));
                }
            }

            if (parts[0] == App.SLICANIM_PARAM)
            {
                if (parts.Count() > 1 && parts[1] != null && !string.IsNullOrEmpty(parts[1]))
                {
                    MainThreadMessage.HandleMsg(new InterThreadstringParam(e.Data));
                }
            }
        }

        /// <summary>
        /// Jest wywołane jeśli XMPP Remote Roster zmiania subscription nawiązał połączenie lub pojawił się jakiś problem z subskrypcją lub Realname
        /// </summary>
        private void XMPPSubscribeChangedObserver_OnXMPPSubscribeChanged(object sender, DataEventArgs<XMPPSubscription> e)
        {
            // Contacts with a null Communicators list are filtered out first, so Any cannot throw
            // on them.
            List<Contact> contactsFiltered = AppUser.Contacts.Where(p => p.Communicators != null).Where(p => p.IM == e.Data.Jid.Bare).ToList();

            foreach (Contact item in contactsFiltered)
            {
                if (item.Communicators != null)
                {
                    Communicator communicator = item.Communicators.Where(p => p.Typ == CommunicatorType.XMPP_JID).FirstOrDefault();

                    if (communicator != null)
                    {
                        // Status is visible only for subscriptions "both" or "to", meaning we
                        // receive their presence. "from" and "none" hide it.
                        communicator.CanSeeStatus = e.Data.Subscription == jabber.protocol.iq.Subscription.both || e.Data.Subscription == jabber.protocol.iq.Subscription.to;
                        item.NotifyCommunicatorsChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Zdarzenie wywoływane, gdy ma nastąpić zmiana w expanderze pawej kolumny
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnChangeExpandEvent;

        /// <summary>
        /// Zdarzenie wywoływane, gdy zostanie wciśnięty przycisk dodania do konferencji
        /// </summary>
        public event EventHandler OnAddToConferenceEvent;

        /// <summary>
        /// Zdarzenie wywoływane, gdy zostanie wciśnięty przycisk stop konferencji
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnStopConferenceEvent;

        /// <summary>
        /// Pobiera kontrolkę
        /// </summary>
        /// <returns></returns>
        internal override View.ViewApi.IWPFControl GetUserControl()
        {
            return control;
        }

        /// <summary>
        /// Reakcja na zmiane na zmianę stanu połączenia
        /// </summary>
        private void DoOnCallStateChanged(object sender, DataEventMultiArgs<CallState, IRouteState> e)
        {
            callState = e.Data1;
            // IsTransferEnabled is compared through object.Equals, so both null and false clear
            // transfer mode. Only an explicit true turns it on.
            control.IsTransferMode = object.Equals(e.Data1.IsTransferEnabled, true);
        }

        /// <summary>
        /// Reakcja na zmianę stanu żądania do telefonu CTI
        /// </summary>
        private void DoOnCallRequestChanged(object sender, DataEventArgs<CallRequest?> e)
        {
            CallRequest? request = e.Data;
            // The comparison with TransferTheCall is false when request is null, so the null check
            // adds nothing to the outcome. The mode is only switched on here and never cleared;
            // DoOnCallStateChanged is what sets it back from the call state.
            if (request == CallRequest.TransferTheCall && request != null && !((ContactsControl)control).IsTransferMode)
            {
                ((ContactsControl)control).IsTransferMode = true;
            }
        }

        /// <summary>
        /// zdażenie RestoreFromTray
        /// </summary>
        public void OnRestoreFromTray()
        {
            ((ContactsControl)control).SetDefaultGroupFilter();
        }

        /// <summary>
        /// Ustawia grupę główną
        /// </summary>
        public void UpdateAppUser(AppUser appUser)
        {
            AppUser = appUser;
            if (appUser != null)
            {
                // rootGroup is refreshed only for a non-null user. A null user leaves the previous
                // group and list in place.
                rootGroup = appUser.RootGroup;

                control.Fill(appUser);

                // The handler is added on every call, so calling this again with the same user
                // attaches it more than once.
                appUser.PropertyChanged += appUser_PropertyChanged;
            }
        }

        void appUser_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only LastUsed changes trigger work. The 3 s sleep runs on a separate thread so the
            // UI is not blocked, and it lets a burst of changes settle before the save.
            if (e.PropertyName == "LastUsed")
            {
                Thread fillThread = new Thread(new ThreadStart(() =>
                {
                    Thread.Sleep(3000);

                    try
                    {
                        if (control != null)
                        {
                            // refresh list if we are in history (last) category 
                            ((ContactsControl)control).Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle,
                            new Action(() =>
                            {
                                UpdateDatabase();
                                // The list is rebuilt only while the "Last" history header is the
                                // active filter, because other views do not order by LastUsed.
                                if (((ContactsControl)control).FiltrGrupy.ItemType == GroupsListItemType.HEADER &&
                                    ((ContactsControl)control).FiltrGrupy.Header.Type == GroupsListItem.HeaderItem.HeaderType.Last)
                                {
                                    RefreshContactsList();
                                }
                            })
                            );
                        }
                    }
                    catch
                    { }
                }));

                fillThread.Start();
            }
        }

        public void SetVisibility(bool isVisible)
        {
            control.SetVisibility(isVisible);
        }

        /// <summary>
        /// Zdarzenie wywoływane, gdy zostanie wciśnięty przycisk historii połączeń
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> ShowHistoryForContact;

        /// <summary>
        /// Zdarzenie wywoływane, gdy użytkownik jest w wybrał własny status
        /// </summary>
        public event EventHandler<DataEventArgs<object>> ShowCommentPopup;
    }
}
