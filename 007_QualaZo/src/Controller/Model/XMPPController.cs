/*
 * Manages one or more XMPP accounts through jabber-net JabberClient connections and turns their
 * callbacks into application events, most of them raised on the WPF dispatcher thread. Login
 * creates a client per account, wires its presence, message, IQ, certificate and roster callbacks,
 * and stores it in clients with its own contact list; Logout and disconnects drop it again.
 * Contacts are kept per account and are also merged into SplashContacts, one entry per bare JID
 * shared by every account that lists it, which carries the presence shown to listeners and is
 * released only when its last holding account lets go. Sending, subscribing and subscription
 * checks pick an authenticated client from clients, and user decisions such as accepting a
 * subscriber or a certificate are made through modal dialogs from the command factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows;
using bedrock.net;
using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol;
using jabber.protocol.client;
using jabber.protocol.iq;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Model.Logs;
using QualaZo.Properties;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using Galrolia.Localization;

namespace QualaZo.Controller.Model
{
    /// <summary>
    /// Library callbacks are passed to the UI thread with Dispatcher.Invoke, which is synchronous:
    /// the calling thread waits until the UI handler, including any modal dialog it opens, has
    /// returned.
    /// </summary>
    internal class XMPPController : IXMPPController
    {
        /// <summary>
        /// Static flag shared by all instances: set true on any authentication and recomputed on
        /// each disconnect from whether any client in clients reports IsAuthenticated.
        /// </summary>
        public static bool IsConnected = false;
        #region XMPP Controller

        /// <summary>
        /// Maps each live client to the contacts from its own roster. Created by the first Login
        /// call; clients are added by Login and removed by Logout and jc_OnDisconnect.
        /// </summary>
        private Dictionary<JabberClient, List<XMPPContact>> clients;

        /// <summary>
        /// Merged contact list with at most one entry per bare JID, compared ignoring case, however
        /// many accounts list that contact. Its PresenceType is what CheckPresence reports and what
        /// new OnXMPPUserStateChanged subscribers are replayed.
        /// </summary>
        private List<XMPPContact> SplashContacts;

        /// <summary>
        /// Bare JIDs of own accounts with a subscription probe in flight. jc_OnIQ and
        /// CheckSubscribeTimeout each report only if they still find the entry, and remove it when
        /// they do, so for a single probe only the first of reply and timeout produces a result.
        /// </summary>
        private List<string> suscriptionTests;

        #endregion

        #region CommandFactory

	    /// <summary>
	    /// Source of the dialog controls for every question and notice shown to the user; required,
	    /// so the constructor throws on null.
	    /// </summary>
	    private readonly CommandFactory commandFactory;

		#endregion

        #region XMPP EventHandler

        /// <summary>
        /// Static, so subscribers get account state changes from every controller instance; always
        /// raised with a null sender and a fresh XMPPAccount carrying user, server, state text and
        /// state type.
        /// </summary>
        public static event EventHandler<DataEventArgs<XMPPAccount>> OnXMPPAccountConnectionChange;
        /// <summary>
        /// Reports, per authenticated account, the outcome of CheckSubscribe: at once, on the probe
        /// reply, or after the timeout.
        /// </summary>
        public static event EventHandler<DataEventArgs<XMPPAccountForSubscribe>> OnXMPPCheckSubscribeResult;

        /// <summary>
        /// Raised on the UI thread for incoming messages with a body, and for the 503 error that
        /// SendMessage builds when no account is authenticated.
        /// </summary>
        public event EventHandler<DataEventArgs<XMPPMessage>> OnXMPPReciveMessage;

        /// <summary>
        /// Custom accessor: adding a handler also replays the current SplashContacts to that
        /// handler alone, synchronously and with a null sender, so a late subscriber starts with
        /// every known contact's presence.
        /// </summary>
        public event EventHandler<DataEventArgs<XMPPPresence>> OnXMPPUserStateChanged
        {
            add
            {
                onXMPPUserStateChanged += value;

                foreach (XMPPContact contact in SplashContacts)
                {
                    value(null, new DataEventArgs<XMPPPresence>(new XMPPPresence()
                        {
                           Jid =  contact.Jid,
                           Type = contact.PresenceType
                        }));
                }
            }
            remove
            { onXMPPUserStateChanged -= value; }
        }

        /// <summary>
        /// Backing delegate for OnXMPPUserStateChanged; the class raises it directly, since the
        /// public event has custom accessors.
        /// </summary>
        private event EventHandler<DataEventArgs<XMPPPresence>> onXMPPUserStateChanged;

        /// <summary>
        /// Raised on the UI thread for roster item updates, and directly from SplashContactsRemove
        /// with Subscription.none when a merged contact is dropped.
        /// </summary>
        public event EventHandler<DataEventArgs<XMPPSubscription>> OnXMPPSubscribeChanged;
        /// <summary>
        /// Carries raw text read and written by each client and socket error messages, each
        /// prefixed with the account's address.
        /// </summary>
        public event EventHandler<DataEventArgs<IXMPPLogItem>> OnXMPPLog;

        #endregion

        /// <summary>
        /// Throws ArgumentNullException when commandFactory is null. clients is not created here
        /// but by the first Login.
        /// </summary>
        public XMPPController(CommandFactory commandFactory)
        {
			if (commandFactory != null)
				this.commandFactory = commandFactory;
			else
				throw new ArgumentNullException();

            SplashContacts = new List<XMPPContact>();

            suscriptionTests = new List<string>();
        }

        /// <summary>
        /// Visitor entry point: the command calls back into whichever public method it stands for
        /// on this controller.
        /// </summary>
        public void ServeXMPPController(XMPPControllerCommands.IXMPPControllerCommand command)
        {
            command.VisitXMPPController(this);
        }

        /// <summary>
        /// Presence callback. Updates the matching contact in this account's list, copies the
        /// lowest PresenceType value among that account's entries for the same bare JID onto the
        /// merged contact, then forwards the raw presence to listeners on the UI thread. Presence
        /// from a JID not in the roster still reaches listeners but changes no stored state.
        /// </summary>
        private void jc_OnPresence(object sender, Presence pres)
        {
            var jc = sender as JabberClient;

            // Matches on bare JID and server with case-sensitive Equals, unlike the ignore-case
            // lookups used elsewhere in this class.
            XMPPContact _contact = clients[jc].Where(p => p.Jid.Bare.Equals(pres.From.Bare) && p.Jid.Server.Equals(pres.From.Server)).FirstOrDefault();

            if (_contact != null)
            {
                _contact.PresenceType = pres.Type;

                //select first non offline status presence
                List<XMPPContact> _contacts = clients[jc].Where(p => p.Jid.Bare.Equals(pres.From.Bare) && p.Jid.Server.Equals(pres.From.Server)).OrderBy(p => p.PresenceType).ToList();

                // The list always contains _contact, so it is not empty here; ordering by the
                // enum's numeric value puts the lowest-valued type first, and that one is mirrored
                // to the merged entry.
                if (_contacts.Count > 0)
                {
                    // The merged entry is found by bare JID only, ignoring case.
                    XMPPContact _sc = SplashContacts.Where(p => p.Jid.Bare.ToUpper().Equals(pres.From.Bare.ToUpper())).FirstOrDefault();

                    if (_sc != null)
                        _sc.PresenceType = _contacts[0].PresenceType;
                }
            }

            // Skipped when no WPF application exists; listeners then get no presence event
            // although the stored state was updated.
            if (Application.Current != null)
                Application.Current.Dispatcher.Invoke(new DPresenceChanged(PresenceChanged), System.Windows.Threading.DispatcherPriority.Normal, sender, pres);
        }

        private delegate void DPresenceChanged(object sender, Presence pres);
        /// <summary>
        /// Runs on the UI thread; the sender is the JabberClient that received the presence.
        /// </summary>
        private void PresenceChanged(object sender, Presence pres)
        {
            if (onXMPPUserStateChanged != null)
                onXMPPUserStateChanged(sender, new DataEventArgs<XMPPPresence>(new XMPPPresence() { Jid = pres.From, Type = pres.Type }));
        }

        /// <summary>
        /// Subscription request callback: asks the user on the UI thread and answers allow or deny
        /// from the result. The calling thread waits while the modal dialog is open. Without a WPF
        /// application no answer is sent.
        /// </summary>
        private void rm_OnSubscription(RosterManager manager, Item ri, Presence pres)
        {
            if (Application.Current != null)
            {
                var res = Application.Current.Dispatcher.Invoke(new DSubscriptionQuestion(SubscriptionQuestion), System.Windows.Threading.DispatcherPriority.Normal, pres.From.Bare);
                Boolean b = (Boolean)res;
                if (b)
                    manager.ReplyAllow(pres);
                else
                    manager.ReplyDeny(pres);
            }
        }

        private delegate bool DSubscriptionQuestion(string username);
        /// <summary>
        /// Shows a modal yes/no warning naming the requesting bare JID; true means allow.
        /// </summary>
        private bool SubscriptionQuestion(string username)
        {
            IDialogControl dialog = commandFactory.GuiDialog.GetDialogControl();
            dialog.Type = DialogType.DIALOG_YESNO;
            dialog.Icon = DialogIcon.ICON_WARNING;
            return dialog.ShowModal(I18N._(string.Format("User {0} want to add you to his subscription list, do you agree?", username)), string.Empty);
        }

        /// <summary>
        /// Roster item callback from a RosterManager bound to one client. A remove item drops the
        /// contact from an account list and possibly from the merged list; any other item updates
        /// the stored subscription or adds a new contact, creating a merged entry and announcing it
        /// as unavailable if the bare JID was unknown. Every item is finally reported through
        /// OnXMPPSubscribeChanged on the UI thread.
        /// </summary>
        private void rm_OnRosterItem(object sender, Item ri)
        {
            var rm = sender as RosterManager;

            // Login sets rm.Stream to the JabberClient, so the cast recovers the owning client.
            var jc = ((XmppStream)rm.Stream) as JabberClient;

            if (ri.Subscription == jabber.protocol.iq.Subscription.remove)
            {
                // Searches all accounts whose Server equals this client's Server, ignoring case,
                // for a contact with the same bare JID, and takes the first pair found.
                var _item = (from p in clients
                             from z in p.Value
                             select new { p, z }).Where(a => a.p.Key.Server.ToUpper().Equals(jc.Server.ToUpper()) && a.z.Jid.Bare.ToUpper().Equals(ri.JID.Bare.ToUpper())).Select(a => new { server = a.p.Key, roster = a.z }).FirstOrDefault();

                if (_item != null)
                {
                    // Must run before the Remove below: SplashContactsRemove drops the merged
                    // entry only when exactly one account entry for the JID still exists. Example:
                    // a contact held by two accounts counts 2 and stays merged; held by one, it
                    // counts 1 and is released.
                    SplashContactsRemove(_item.roster.Jid.Bare);

                    clients[_item.server].Remove(_item.roster);
                }
            }
            else
            {
                // Items for a client that is not yet in clients are not stored; Login adds the
                // client only after calling Connect.
                if (clients.ContainsKey(jc))
                {
                    XMPPContact _contact = clients[jc].Where(p => p.Jid.Bare.ToUpper().Equals(ri.JID.Bare.ToUpper())).FirstOrDefault();

                    // A known contact only gets its subscription updated; nickname and presence
                    // stay as they were.
                    if (_contact != null)
                        _contact.Subscription = ri.Subscription;
                    else
                    {
                        var _contact_t = new XMPPContact()
                        {
                            Jid = ri.JID,
                            Subscription = ri.Subscription,
                            JabberClient = jc,
                            Nickname = ri.Nickname
                        };

                        clients[jc].Add(_contact_t);

                        // Another account may already hold this JID in the merged list; then only
                        // the account entry is stored and nothing is announced.
                        XMPPContact _scontact = SplashContacts.Where(p => p.Jid.Bare.ToUpper().Equals(ri.JID.Bare.ToUpper())).FirstOrDefault();

                        if (_scontact == null)
                        {
                            SplashContacts.Add(_contact_t);

                            // Announced as unavailable on the current thread, not through the
                            // dispatcher, until a presence says otherwise.
                            if (onXMPPUserStateChanged != null)
                                onXMPPUserStateChanged(null, new DataEventArgs<XMPPPresence>(new XMPPPresence() { Jid = ri.JID, Type = PresenceType.unavailable}));
                        }
                    }

                }
            }

            // Removal items are reported here too, after the lists have been updated.
            if (Application.Current != null)
                Application.Current.Dispatcher.Invoke(new DSubscriptionRecive(SubscriptionRecive), System.Windows.Threading.DispatcherPriority.Normal, null, new XMPPSubscription()
                {
                    Jid = ri.JID,
                    Subscription = ri.Subscription
                });
        }

        private delegate void DSubscriptionAcknowledge(string text);
        private void SubscriptionAcknowledge(string text)
        {
            IDialogControl dialog = commandFactory.GuiDialog.GetDialogControl();
            dialog.Type = DialogType.DIALOG_OK;
            dialog.Icon = DialogIcon.ICON_INFORMATION;
            dialog.ShowModal(text, string.Empty);
        }

        private delegate void DSubscriptionRecive(object sender, XMPPSubscription subscription);
        /// <summary>
        /// Runs on the UI thread and raises OnXMPPSubscribeChanged with the given sender.
        /// </summary>
        private void SubscriptionRecive(object sender, XMPPSubscription subscription)
        {
            if (OnXMPPSubscribeChanged != null)
                OnXMPPSubscribeChanged(sender, new DataEventArgs<XMPPSubscription>(subscription));
        }

        /// <summary>
        /// Certificate callback wired to OnInvalidCertificate. Accepts the certificate if the
        /// current user's TrustedPublisher store holds one with the same simple name and
        /// thumbprint; otherwise asks the user and, on yes, adds it to that store so the next
        /// connection passes without asking. An exception while asking or installing, or having no
        /// WPF application, rejects the connection.
        /// </summary>
        private bool jc_OnInvalidCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            X509Store store = new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            var _cert = (X509Certificate2)certificate;

            string _certName = _cert.GetNameInfo(X509NameType.SimpleName, true);

            X509Certificate2Collection certs = store.Certificates;
            bool isInCert = false;
            foreach (X509Certificate2 x509 in certs)
            {
                string friendlyName = x509.GetNameInfo(X509NameType.SimpleName, true);
                // Thumbprints are hex strings, so they are compared ignoring case; both name and
                // thumbprint must match.
                if (_certName.Equals(friendlyName) && string.Equals(_cert.Thumbprint, x509.Thumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    isInCert = true;
                    break;
                }
            }
            store.Close();

            if (!isInCert)
            {
                try
                {
                    if (Application.Current != null)
                    {
                        // Blocks this thread until the user answers the modal question on the UI
                        // thread.
                        var res = Application.Current.Dispatcher.Invoke(new DCertificateQuestion(CertificateQuestion), System.Windows.Threading.DispatcherPriority.Normal, certificate);
                        Boolean b = (Boolean)res;

                        if (b)
                        {
                            //install cert in trusted publisher;
                            X509Store store_wr = new X509Store(StoreName.TrustedPublisher, StoreLocation.CurrentUser);
                            store_wr.Open(OpenFlags.ReadWrite);

                            // Installed into CurrentUser TrustedPublisher, the same store searched
                            // above.
                            store_wr.Add((X509Certificate2)certificate);
                            store_wr.Close();
                        }

                        // The answer also decides this connection: yes accepts it, no rejects it.
                        return b;
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        private delegate bool DCertificateQuestion(X509Certificate certificate);
        /// <summary>
        /// Returns true when the user agrees to install the certificate.
        /// </summary>
        private bool CertificateQuestion(System.Security.Cryptography.X509Certificates.X509Certificate certificate)
        {
            IDialogControl dialog = commandFactory.GuiDialog.GetDialogControl();
            dialog.Type = DialogType.DIALOG_YESNO;
            dialog.Icon = DialogIcon.ICON_WARNING;
            return dialog.ShowModal(
                I18N._("XMPP server is using a self-signed certificate. Do you want to install certificate?")
                , string.Empty);
        }

        /// <summary>
        /// Error callback: reports the account as ERROR. Socket errors also go to the XMPP log and
        /// put the socket error code in the state text; other errors put their message there; an
        /// AsyncSocketConnectionException sets no state text, only the ERROR type.
        /// </summary>
        private void jc_OnError(object sender, Exception ex)
        {
            var jc = sender as JabberClient;

            var ac = new XMPPAccount();

            ac.UserName = jc.User;
            ac.Server = jc.Server;

            if (ex is System.Net.Sockets.SocketException)
            {
                var _ex = ex as System.Net.Sockets.SocketException;

                AddSystemLog(jc, _ex.Message);

                ac.State = I18N._("Connection error ") + _ex.ErrorCode;
            }
            else if (ex is bedrock.net.AsyncSocketConnectionException)
            {
            }
            else
            {
                ac.State = I18N._("Error: ") + ex.Message;
            }

            ac.StateType = XMPPState.ERROR;

            if (OnXMPPAccountConnectionChange != null)
            {
                OnXMPPAccountConnectionChange(null, new DataEventArgs<XMPPAccount>(ac));
            }
        }

        /// <summary>
        /// Disconnect callback: recomputes IsConnected, reports the account as DISCONNECTED,
        /// removes the client from clients and disposes it. Any exception is swallowed.
        /// </summary>
        private void jc_OnDisconnect(object sender)
        {
            try
            {
                var jc = sender as JabberClient;

                // True while any client in clients reports IsAuthenticated.
                var _jcs = clients.Where(p => p.Key.IsAuthenticated.Equals(true)).ToList();

                if (_jcs.Count > 0)
                    IsConnected = true;
                else
                    IsConnected = false;


                var ac = new XMPPAccount();

                ac.UserName = jc.User;
                ac.Server = jc.Server;
                ac.Server = jc.Server;

                if (ac.StateType != XMPPState.ERROR)
                {
                    ac.State = I18N._("Disconnected");
                    ac.StateType = XMPPState.DISCONNECTED;
                }

                // Remove does nothing when Logout has already taken the client out.
                clients.Remove(jc);

                jc.Dispose();

                if (OnXMPPAccountConnectionChange != null)
                {
                    OnXMPPAccountConnectionChange(null, new DataEventArgs<XMPPAccount>(ac));
                }
            }
            catch { }
        }

        /// <summary>
        /// Authentication rejected: reported as ERROR with a fixed login message. While the client
        /// remains in clients, a later Login for the same account reuses it with the new password.
        /// </summary>
        private void jc_OnAuthError(object sender, System.Xml.XmlElement rp)
        {
            var jc = sender as JabberClient;

            var ac = new XMPPAccount();

            ac.UserName = jc.User;
            ac.Server = jc.Server;
            ac.State = I18N._("Erorr: Login or password incorect");
            ac.StateType = XMPPState.ERROR;

            if (OnXMPPAccountConnectionChange != null)
            {
                OnXMPPAccountConnectionChange(null, new DataEventArgs<XMPPAccount>(ac));
            }

        }

        /// <summary>
        /// Sets the static IsConnected flag and reports the account as CONNECTED to
        /// OnXMPPAccountConnectionChange.
        /// </summary>
        private void jc_OnAuthenticate(object sender)
        {
            IsConnected = true;

            var jc = sender as JabberClient;

            var ac = new XMPPAccount();

            ac.UserName = jc.User;
            ac.Server = jc.Server;
            ac.State = I18N._("Connected");
            ac.StateType = XMPPState.CONNECTED;

            if (OnXMPPAccountConnectionChange != null)
            {
                OnXMPPAccountConnectionChange(null, new DataEventArgs<XMPPAccount>(ac));
            }
        }

        /// <summary>
        /// Removes the contact from the server roster of every account that lists it, from each
        /// local list and from the merged list, then announces it as unsubscribed. Account lists
        /// are matched by bare JID ignoring case.
        /// </summary>
        public void Unsubscribe(string XMPPUserName)
        {
            JID jid_klienta = new JID(XMPPUserName);

            var lst = (from p in clients
                       from z in p.Value
                       select new { p, z }).Where(a => a.z.Jid.Bare.ToUpper().Equals(jid_klienta.Bare.ToUpper())).Select(a => new { server = a.p.Key, roster = a.z }).ToList();

            // Each matching account sends its own RemoveRosterItem request for the same JID.
            for (int i = 0; i < lst.Count; i++)
            {
                lst[i].server.RemoveRosterItem(jid_klienta);

                clients[lst[i].server].Remove(lst[i].roster);
            }

            SplashContacts.Remove(SplashContacts.Where(p => p.Jid.Bare.ToUpper().Equals(XMPPUserName.ToUpper())).FirstOrDefault());

            if (onXMPPUserStateChanged != null)
            {
                onXMPPUserStateChanged(null, new DataEventArgs<XMPPPresence>(new XMPPPresence() { Jid = jid_klienta, Type = PresenceType.unsubscribed }));
            }

        }

        /// <summary>
        /// Picks the first client whose User and Server equal the account's exactly and sends the
        /// request only if that client is authenticated; otherwise the user sees an "Account not
        /// connected" warning.
        /// </summary>
        public void Subscribe(XMPPAccount XMPPAccount, string XMPPUserName)
        {
            JID jid_klienta = new JID(XMPPUserName);

            var jcs = clients.Where(p => p.Key.User.Equals(XMPPAccount.UserName) && p.Key.Server.Equals(XMPPAccount.Server)).Select(p => p.Key).ToList();

            if (jcs != null && jcs.Count > 0 && jcs[0].IsAuthenticated)
            {
                _Subscribe(jcs[0], (JID)XMPPUserName);
            }
            else
            {
                IDialogControl dialog = commandFactory.GuiDialog.GetDialogControl();
                dialog.Type = DialogType.DIALOG_OK;
                dialog.Icon = DialogIcon.ICON_WARNING;
                dialog.ShowModal(I18N._("Account not connected"), string.Empty);
            }
        }

        /// <summary>
        /// Sends the subscription request through the client, then shows a notice that it was sent;
        /// the notice does not wait for the contact's answer.
        /// </summary>
        public void _Subscribe(JabberClient jc, JID jid)
        {
            jc.Subscribe(jid, "", null);

            IDialogControl dialog = commandFactory.GuiDialog.GetDialogControl();
            dialog.Type = DialogType.DIALOG_OK;
            dialog.Icon = DialogIcon.ICON_INFORMATION;
            dialog.ShowModal(I18N._(string.Format("XMPP subscribe request to user {0} has been send.", jid.Bare)), string.Empty);
        }

        /// <summary>
        /// Connects an account. A known client for the same User and Server that is not
        /// authenticated is reconnected with the new password. Otherwise a new JabberClient is
        /// built from the account settings, its callbacks and a RosterManager are attached, and it
        /// is added to clients with an empty contact list. Any error while building is swallowed,
        /// leaving nothing added.
        /// </summary>
        public void Login(XMPPAccount XMPPAccount)
        {
            if (clients == null)
                clients = new Dictionary<JabberClient, List<XMPPContact>>();

            var jcs = clients.Where(p => p.Key.User.Equals(XMPPAccount.UserName) && p.Key.Server.Equals(XMPPAccount.Server)).Select(p => p.Key).ToList();

            if (jcs != null && jcs.Count > 0 && !jcs[0].IsAuthenticated)
            {
                jcs[0].Password = XMPPAccount.Password;

                jcs[0].Connect();
            }
            else
            {
                try
                {
                    // Parsed only to take the resource part of the user name for jc.Resource.
                    JID jid = new JID(XMPPAccount.UserName);

                    var jc = new JabberClient();
                    jc.OnAuthenticate += new bedrock.ObjectHandler(jc_OnAuthenticate);
                    jc.OnAuthError += new jabber.protocol.ProtocolHandler(jc_OnAuthError);
                    jc.OnDisconnect += new bedrock.ObjectHandler(jc_OnDisconnect);
                    jc.OnError += new bedrock.ExceptionHandler(jc_OnError);
                    jc.User = XMPPAccount.UserName;
                    jc.Server = XMPPAccount.Server;
                    jc.Resource = jid.Resource;
                    jc.Port = XMPPAccount.Port;
                    jc.Password = XMPPAccount.Password;

                    jc.AutoStartCompression = false;
                    jc.OnInvalidCertificate += new System.Net.Security.RemoteCertificateValidationCallback(jc_OnInvalidCertificate);

                    jc.OnPresence += new PresenceHandler(jc_OnPresence);

                    jc.OnMessage += new MessageHandler(jc_OnMessage);
                    jc.OnReadText += new bedrock.TextHandler(jc_OnReadText);
                    jc.OnWriteText += new bedrock.TextHandler(jc_OnWriteText);

                    jc.OnIQ += new jabber.client.IQHandler(jc_OnIQ);

                    // Connect runs before the RosterManager is attached and before the client is
                    // added to clients.
                    jc.Connect();

                    RosterManager rm = new RosterManager();

                    rm.AutoSubscribe = false;
                    // With AutoAllow set to NONE, incoming subscription requests are passed to
                    // rm_OnSubscription for the user to decide.
                    rm.AutoAllow = AutoSubscriptionHanding.NONE;

                    rm.Stream = jc;
                    rm.OnRosterItem += new RosterItemHandler(rm_OnRosterItem);
                    rm.OnSubscription += new SubscriptionHandler(rm_OnSubscription);
                    rm.OnUnsubscription += new UnsubscriptionHandler(rm_OnUnsubscription);
                    // Each client starts with an empty contact list, filled by rm_OnRosterItem.
                    clients.Add(jc, new List<XMPPContact>());
                }
                catch { }
            }
        }

        /// <summary>
        /// IQ callback. Only replies with the id "subscribetest" are handled, the id CheckSubscribe
        /// uses for every probe; a reply cannot be tied to a particular target, so it resolves
        /// whatever probe is pending for the receiving account. An error reply is reported as no
        /// connection between servers, any other reply as subscription available.
        /// </summary>
        void jc_OnIQ(object sender, IQ iq)
        {
            if (iq.ID.Equals("subscribetest"))
            {
                var jc = sender as JabberClient;

                if (OnXMPPCheckSubscribeResult != null)
                {
                    // A reply arriving after the timeout has removed the entry is ignored.
                    if (suscriptionTests.Contains(jc.JID.Bare))
                    {
                        suscriptionTests.Remove(jc.JID.Bare);

                        if (Application.Current != null)
                        {
                            if (iq.Error != null)
                            {

                                Application.Current.Dispatcher.Invoke(new DDoOnXMPPCheckSubscribeResult(DoOnXMPPCheckSubscribeResult), new XMPPAccountForSubscribe()
                                {
                                    AccountName = jc.JID.Bare,
                                    CanSubscribe = false,
                                    SubscribeStatus = I18N._("No connection between servers")
                                });
                            }
                            else
                            {


                                Application.Current.Dispatcher.Invoke(new DDoOnXMPPCheckSubscribeResult(DoOnXMPPCheckSubscribeResult), new XMPPAccountForSubscribe()
                                {
                                    AccountName = jc.JID.Bare,
                                    CanSubscribe = true,
                                    SubscribeStatus = I18N._("Subscription available")
                                });
                            }
                        }
                    }
                }
            }
        }

        private delegate void DDoOnXMPPCheckSubscribeResult(XMPPAccountForSubscribe x);
        /// <summary>
        /// Runs on the UI thread and raises OnXMPPCheckSubscribeResult with a null sender.
        /// </summary>
        private void DoOnXMPPCheckSubscribeResult(XMPPAccountForSubscribe x)
        {
            OnXMPPCheckSubscribeResult(null, new DataEventArgs<XMPPAccountForSubscribe>(x));
        }
        /// <summary>
        /// Logs outgoing raw text as an XMPPWrite item; whitespace-only text is skipped. Example:
        /// User "user" and Server "host" writing "&lt;presence/&gt;" give "From user@host
        /// :&lt;presence/&gt;"; a User already containing "@" is used without the server.
        /// Exceptions are swallowed so logging cannot disturb the stream.
        /// </summary>
        void jc_OnWriteText(object sender, string txt)
        {
            try
            {
                if (OnXMPPLog != null && !String.IsNullOrEmpty(txt.Trim()))
                {
                    var jc = sender as JabberClient;

                    StringBuilder text = new StringBuilder();
                    text.Append("From ");
                    text.Append(jc.User);

                    if (!jc.User.Contains("@"))
                    {
                        text.Append("@");
                        text.Append(jc.Server);
                    }


                    text.Append(" :");
                    text.Append(txt);

                    OnXMPPLog(sender, new DataEventArgs<IXMPPLogItem>(new XMPPLogItem(text.ToString())
                        {
                            Type = XMPPLogItemType.XMPPWrite
                        }));

                }
            }
            catch { }
        }

        /// <summary>
        /// Same format as jc_OnWriteText with "To " in place of "From ", logged as an XMPPRead
        /// item.
        /// </summary>
        void jc_OnReadText(object sender, string txt)
        {
            try
            {
                if (OnXMPPLog != null && !String.IsNullOrEmpty(txt.Trim()))
                {
                    var jc = sender as JabberClient;

                    StringBuilder text = new StringBuilder();
                    text.Append("To ");
                    text.Append(jc.User);

                    if (!jc.User.Contains("@"))
                    {
                        text.Append("@");
                        text.Append(jc.Server);
                    }


                    text.Append(" :");
                    text.Append(txt);

                    OnXMPPLog(sender, new DataEventArgs<IXMPPLogItem>(new XMPPLogItem(text.ToString())
                    {
                        Type = XMPPLogItemType.XMPPRead
                    }));
                }

            }
            catch { }
        }

        /// <summary>
        /// Setting remove to false tells the RosterManager to keep the roster item when a contact
        /// unsubscribes.
        /// </summary>
        private void rm_OnUnsubscription(RosterManager manager, Presence pres, ref bool remove)
        {
            remove = false;
        }

        /// <summary>
        /// Message callback: stanzas with an empty body are ignored, even if they carry an error. A
        /// present error is copied into an XMPPError, and the message is passed to
        /// OnXMPPReciveMessage on the UI thread.
        /// </summary>
        void jc_OnMessage(object sender, Message msg)
        {
            if (!string.IsNullOrEmpty(msg.Body))
            {
                XMPPError _error = null;

                if (msg.Error != null)
                {
                    _error = new XMPPError();

                    _error.Body = msg.Error.InnerText;
                    _error.ErrorCode = msg.Error.Code;
                    _error.Type = msg.Error.ErrorType;
                }

                if (Application.Current != null)
                    Application.Current.Dispatcher.Invoke(new DInvokeMessageRecive(InvokeMessageRecive), System.Windows.Threading.DispatcherPriority.Normal, sender, new XMPPMessage()
                        {
                            Id = msg.ID,
                            From = msg.From,
                            Error = _error,
                            Message = msg
                        });
            }
        }

        private delegate void DInvokeMessageRecive(object sender, XMPPMessage msg);
        /// <summary>
        /// Runs on the UI thread, for received messages and for the error that SendMessage builds
        /// itself.
        /// </summary>
        private void InvokeMessageRecive(object sender, XMPPMessage msg)
        {
            if (OnXMPPReciveMessage != null)
                OnXMPPReciveMessage(sender, new DataEventArgs<XMPPMessage>(msg));
        }

        /// <summary>
        /// Acts only when the account is authenticated.
        /// Merged entries are released before the roster is cleared, while this account still
        /// counts as a holder.
        /// </summary>
        public void Logout(XMPPAccount XMPPAccount)
        {
            // Only the first client with exactly equal User and Server is considered.
            if (clients != null && clients.Count > 0)
            {
                var jc = clients.Where(p => p.Key.User.Equals(XMPPAccount.UserName) && p.Key.Server.Equals(XMPPAccount.Server)).Select(p => p.Key).FirstOrDefault();

                if (jc != null && jc.IsAuthenticated && clients[jc] != null)
                {
                    foreach (var r in clients[jc])
                        SplashContactsRemove(r.Jid.Bare);

                    clients[jc].Clear();
                    clients.Remove(jc);

                    // The client is already out of clients when Close runs, so jc_OnDisconnect, if
                    // raised, finds nothing to remove.
                    jc.Close();
                }
            }
        }

        /// <summary>
        /// Releases the merged entry for a bare JID when exactly one account entry for it remains,
        /// which callers make their own by calling this before removing it. Listeners then get an
        /// unsubscribed presence and a none subscription, both raised directly on the current
        /// thread. With two or more holders, or none, nothing changes.
        /// </summary>
        private void SplashContactsRemove(string XMPPUserName)
        {
            var splashContacts = (from p in clients
                                  from z in p.Value
                                  select new { p, z }).Where(a => a.z.Jid.Bare.ToUpper().Equals(XMPPUserName.ToUpper())).Select(a => a.z).ToList();

            if (splashContacts.Count == 1)
            {
                var xmc = SplashContacts.Where(p => p.Jid.Bare.ToUpper().Equals(XMPPUserName.ToUpper())).FirstOrDefault();

                if (xmc != null)
                {
                    SplashContacts.Remove(xmc);

                    if (onXMPPUserStateChanged != null)
                    {
                        onXMPPUserStateChanged(null, new DataEventArgs<XMPPPresence>(new XMPPPresence() { Jid = (JID)XMPPUserName, Type = PresenceType.unsubscribed }));
                    }

                    if (OnXMPPSubscribeChanged != null)
                    {
                        OnXMPPSubscribeChanged(null, new DataEventArgs<XMPPSubscription>(new XMPPSubscription() { Jid = (JID)XMPPUserName, Subscription = Subscription.none }));
                    }
                }
            }
        }

        /// <summary>
        /// Formats like jc_OnWriteText but logs an XMPPSystem item; used for socket error messages.
        /// </summary>
        private void AddSystemLog(object sender, string txt)
        {
            try
            {
                if (OnXMPPLog != null && !String.IsNullOrEmpty(txt.Trim()))
                {
                    var jc = sender as JabberClient;

                    StringBuilder text = new StringBuilder();
                    text.Append("From ");
                    text.Append(jc.User);

                    if (!jc.User.Contains("@"))
                    {
                        text.Append("@");
                        text.Append(jc.Server);
                    }


                    text.Append(" :");
                    text.Append(txt);

                    OnXMPPLog(sender, new DataEventArgs<IXMPPLogItem>(new XMPPLogItem(text.ToString())
                    {
                        Type = XMPPLogItemType.XMPPSystem
                    }));

                }
            }
            catch { }
        }

        /// <summary>
        /// Answers from the merged list by bare JID, ignoring case: true for available, false for
        /// any other presence type, null when the contact is unknown or the list is empty.
        /// </summary>
        public bool? CheckPresence(string XMPPUsername)
        {
            if (SplashContacts != null && SplashContacts.Count > 0)
            {
                XMPPContact _contact = SplashContacts.Where(p => p.Jid.Bare.ToUpper().Equals(XMPPUsername.ToUpper())).FirstOrDefault();

                if (_contact != null)
                {
                    if (_contact.PresenceType == PresenceType.available)
                        return true;
                    else
                        return false;
                }
                else
                    return null;

            }

            return null;
        }

        /// <summary>
        /// Does nothing without a result subscriber. For each authenticated account it reports at
        /// once when the contact is already in that roster with a "both" or "to" subscription, or
        /// when the target has no server part; otherwise it sends a disco#info query to the
        /// target's server and starts a ten second timeout, and the result comes later from jc_OnIQ
        /// or CheckSubscribeTimeout.
        /// </summary>
        public void CheckSubscribe(string XMPPUsername)
        {
            if (OnXMPPCheckSubscribeResult != null)
            {
                foreach (var clt in clients)
                {
                    if (!clt.Key.IsAuthenticated)
                        continue;

                    XMPPContact _contact = clt.Value.Where(p => p.Jid.Bare.ToUpper().Equals(XMPPUsername.ToUpper())).FirstOrDefault();

                    if (_contact != null && (_contact.Subscription == Subscription.both || _contact.Subscription == Subscription.to))
                    {
                        OnXMPPCheckSubscribeResult(null, new DataEventArgs<XMPPAccountForSubscribe>(new XMPPAccountForSubscribe()
                        {
                            AccountName = clt.Key.JID.Bare,
                            CanSubscribe = false,
                            SubscribeStatus = _contact.Subscription.ToString()
                        }));
                    }
                    else
                    {
                        JID _jid = new JID(XMPPUsername);

                        if (!string.IsNullOrEmpty(_jid.Server))
                        {
                            // Registered before the query is written, so a fast reply already
                            // finds the entry.
                            suscriptionTests.Add(clt.Key.JID.Bare);

                            string srv_addr = "";
                            int port = 5222;

                            Address.LookupSRV((string)clt.Key["srv.prefix"], _jid.Server, ref srv_addr, ref port); 

                            // The target server name is escaped with SecurityElement.Escape
                            // because the stanza is built as a string; the fixed id is what
                            // jc_OnIQ looks for.
                            clt.Key.Write("<iq to='" + SecurityElement.Escape(_jid.Server) + "' type='get' id='subscribetest'><query xmlns='http://jabber.org/protocol/disco#info'/></iq>");
                            ParameterizedThreadStart threadJob = new ParameterizedThreadStart(CheckSubscribeTimer);

                            System.Threading.Thread thread = new System.Threading.Thread(threadJob);
                            // One thread per probed account, given that account's bare JID as the
                            // key to time out.
                            thread.Start(clt.Key.JID.Bare);
                        }
                        else
                        {
                            OnXMPPCheckSubscribeResult(null, new DataEventArgs<XMPPAccountForSubscribe>(new XMPPAccountForSubscribe()
                            {
                                AccountName = clt.Key.JID.Bare,
                                CanSubscribe = false,
                                SubscribeStatus = I18N._("Contact server address is not correct")
                            }));
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs on its own thread: waits 10 000 ms, then hands the key to CheckSubscribeTimeout on
        /// the UI thread.
        /// </summary>
        private void CheckSubscribeTimer(object JIDBare)
        {
            System.Threading.Thread.Sleep(10000);

            if (Application.Current != null)
                Application.Current.Dispatcher.Invoke(new DCheckSubscribeTimeout(CheckSubscribeTimeout), System.Windows.Threading.DispatcherPriority.Normal, JIDBare);
        }

        private delegate void DCheckSubscribeTimeout(object JIDBare);
        /// <summary>
        /// Reports "Timeout" only when no reply removed the pending entry first, and removes it so
        /// a late reply is ignored.
        /// </summary>
        private void CheckSubscribeTimeout(object JIDBare)
        {
            if (suscriptionTests.Contains(JIDBare.ToString()))
            {
                suscriptionTests.Remove(JIDBare.ToString());

                OnXMPPCheckSubscribeResult(null, new DataEventArgs<XMPPAccountForSubscribe>(new XMPPAccountForSubscribe()
                {
                    AccountName = JIDBare.ToString(),
                    CanSubscribe = false,
                    SubscribeStatus = I18N._("Timeout")
                }));
            }
        }

        /// <summary>
        /// Returns the Nickname of the first contact, in the order clients is enumerated, whose
        /// bare JID matches ignoring case, even when that nickname is null; otherwise returns the
        /// input unchanged.
        /// </summary>
        public string CheckRealName(string XMPPJId)
        {
            if (OnXMPPCheckSubscribeResult != null)
            {
                foreach (var clt in clients)
                {
                    if (clt.Value.Count > 0)
                    {
                        XMPPContact _contact = clt.Value.Where(p => p.Jid.Bare.ToUpper().Equals(XMPPJId.ToUpper())).FirstOrDefault();

                        if (_contact != null)
                        {
                            return _contact.Nickname;
                        }

                    }
                }
            }

            return XMPPJId;
        }


        /// <summary>
        /// Chooses the sending account: first an authenticated account whose roster holds the
        /// recipient, then the authenticated client whose server equals the default account's
        /// server from the settings, then the first authenticated client. With no authenticated
        /// client, a 503 cancel error is delivered back to OnXMPPReciveMessage under the given
        /// message id. Exceptions are written to the error log.
        /// </summary>
        public void SendMessage(string message, string message_id, string XMPPUserName)
        {
            try
            {
                var jid_klienta = new JID(XMPPUserName);

                var jcs = clients.Where(p => p.Key != null && p.Key.IsAuthenticated.Equals(true)).Select(p => p.Key).ToList();

                if (jcs.Count > 0)
                {
                    // Recipient match is by bare JID ignoring case, and only among authenticated
                    // accounts.
                    var jc = (from p in clients
                             from z in p.Value
                             select new { p, z }).Where(p => p.z.Jid != null && !string.IsNullOrEmpty(p.z.Jid.Bare) && p.z.Jid.Bare.ToUpper().Equals(XMPPUserName.ToUpper()) && p.p.Key.IsAuthenticated.Equals(true)).Select(a => a.p.Key).FirstOrDefault();

                    if (jc != null)
                    {
                        _SendMessage(jc, jid_klienta, message, message_id);
                    }
                    else
                    {
                        if (GalroliaSettings.Default.XMPPAccounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts.Count > 0)
                        {
                            var def = GalroliaSettings.Default.XMPPAccounts.Accounts.Where(p => p.IsDefault.Equals(true)).FirstOrDefault();

                            if (def != null)
                            {
                                // Matched on server only. Example: recipient in no roster, default
                                // account on "host", an authenticated client on "HOST": that
                                // client sends, since servers compare ignoring case.
                                var jc_def = clients.Where(p => p.Key != null && p.Key.IsAuthenticated.Equals(true) && p.Key.Server.ToUpper().Equals(def.Server.ToUpper())).Select(p => p.Key).FirstOrDefault();

                                if (jc_def != null)
                                {
                                    _SendMessage(jc_def, jid_klienta, message, message_id);
                                }
                                else
                                {
                                    // jcs.Count > 0 guarantees an authenticated client exists, so
                                    // this and the other fallbacks find one.
                                    var jc_f = clients.Where(p => p.Key != null && p.Key.IsAuthenticated.Equals(true)).Select(p => p.Key).FirstOrDefault();

                                    _SendMessage(jc_f, jid_klienta, message, message_id);
                                }
                            }
                            else
                            {
                                var jc_f = clients.Where(p => p.Key != null && p.Key.IsAuthenticated.Equals(true)).Select(p => p.Key).FirstOrDefault(); 

                                _SendMessage(jc_f, jid_klienta, message, message_id);
                            }
                        }
                        else
                        {
                            var jc_f = clients.Where(p => p.Key != null && p.Key.IsAuthenticated.Equals(true)).Select(p => p.Key).FirstOrDefault();

                            _SendMessage(jc_f, jid_klienta, message, message_id);
                        }
                    }
                }
                else
                {
                    if (Application.Current != null)
                        Application.Current.Dispatcher.Invoke(new DInvokeMessageRecive(InvokeMessageRecive), System.Windows.Threading.DispatcherPriority.Normal, null, new XMPPMessage()
                        {
                            Id = message_id,
                            From = new JID(XMPPUserName),
                            Error = new XMPPError()
                            {
                                Body = "You don't have active XMPP account",
                                Type = ErrorType.cancel,
                                ErrorCode = 503
                            },
                            Message = null
                        });
                }
            }
            catch (Exception ex)
            {
                CLogger.WriteLog(ELogLevel.ERROR, string.Format("XMPPController SendMessage {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Builds a chat message in the client's XML document, sets the id only when one is given,
        /// otherwise leaving it as the new Message has it, and writes the message to the stream.
        /// </summary>
        private void _SendMessage(JabberClient client, JID XMPPUserName, string message, string message_id)
        {
            Message msg = new Message(client.Document);

            if (!string.IsNullOrEmpty(message_id))
                msg.ID = message_id;

            msg.To = XMPPUserName;
            msg.Type = MessageType.chat;
            msg.Body = message;
            client.Write(msg);
        }
    }
}
