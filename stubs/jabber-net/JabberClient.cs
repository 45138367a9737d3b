// Part of a small replacement for the jabber-net library (not served by NuGet), written from
// QualaZo's callers: the client side of XMPP (RFC 6120/6121) on an XmppStream: STARTTLS when the
// server offers it, PLAIN authentication, resource binding, session, then the roster request and
// initial presence; messages, presences and iqs are raised as events.
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using bedrock;
using jabber.connection;
using jabber.protocol;
using jabber.protocol.client;
using jabber.protocol.iq;

namespace jabber.client
{
    public delegate void PresenceHandler(object sender, Presence pres);
    public delegate void MessageHandler(object sender, Message msg);
    public delegate void IQHandler(object sender, IQ iq);

    public class JabberClient : XmppStream
    {
        private const string TLS = "urn:ietf:params:xml:ns:xmpp-tls";
        private const string SASL = "urn:ietf:params:xml:ns:xmpp-sasl";
        private const string BIND = "urn:ietf:params:xml:ns:xmpp-bind";
        private const string SESSION = "urn:ietf:params:xml:ns:xmpp-session";

        private bool tls, sasl, session;
        private JID bound;
        internal RosterManager Roster;

        /// <summary>Raised once the resource is bound and the session started.</summary>
        public event ObjectHandler OnAuthenticate;
        /// <summary>Raised with the server's failure (or its features when it offers no PLAIN); the connection is then dropped.</summary>
        public event ProtocolHandler OnAuthError;
        public event PresenceHandler OnPresence;
        public event MessageHandler OnMessage;
        public event IQHandler OnIQ;

        /// <summary>The user name; when it is a whole JID, its user part is the one authenticated.</summary>
        public string User { get; set; }
        public string Password { get; set; }
        /// <summary>Null or empty lets the server choose the resource.</summary>
        public string Resource { get; set; }
        /// <summary>This replacement never compresses the stream.</summary>
        public bool AutoStartCompression { get; set; }

        /// <summary>The JID the server bound, else the one asked for.</summary>
        public JID JID => bound ?? new JID(Node + "@" + Server + (string.IsNullOrEmpty(Resource) ? "" : "/" + Resource));

        private string Node => User.Contains("@") ? new JID(User).User : User;

        public override void Connect()
        {
            tls = sasl = session = false;
            bound = null;
            base.Connect();
        }

        protected override void OnElement(XmlElement element)
        {
            if (element is Message message)
                OnMessage?.Invoke(this, message);
            else if (element is Presence presence)
            {
                // Subscription requests and answers go to the roster manager, availability to OnPresence.
                if (Roster != null && presence.Type >= PresenceType.subscribe && presence.Type <= PresenceType.unsubscribed)
                    Roster.SubscriptionPresence(presence);
                else
                    OnPresence?.Invoke(this, presence);
            }
            else if (element is IQ iq)
                HandleIQ(iq);
            else if (element.LocalName == "features")
                Features(element);
            else if (element.LocalName == "proceed" && element.NamespaceURI == TLS)
                StartTLS();
            else if (element.LocalName == "success" && element.NamespaceURI == SASL)
            {
                sasl = true;
                Restart();
            }
            else if (element.LocalName == "failure" && element.NamespaceURI == SASL)
            {
                OnAuthError?.Invoke(this, element);
                Abort();
            }
            else if (element.LocalName == "error")
                throw new XmlException("Stream error: " + (element.FirstChild?.LocalName ?? element.InnerText));
            else if (element.LocalName == "failure")
                throw new XmlException("The server refused TLS");
        }

        private void Features(XmlElement features)
        {
            if (!tls && features["starttls", TLS] != null)
            {
                tls = true;
                Write("<starttls xmlns='" + TLS + "'/>");
            }
            else if (!sasl)
            {
                XmlElement mechanisms = features["mechanisms", SASL];
                if (mechanisms != null && mechanisms.ChildNodes.Cast<XmlNode>().Any(m => m.InnerText == "PLAIN"))
                    Write("<auth xmlns='" + SASL + "' mechanism='PLAIN'>" +
                          Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + Node + "\0" + Password)) + "</auth>");
                else
                {
                    OnAuthError?.Invoke(this, features);
                    Abort();
                }
            }
            else
            {
                session = features["session", SESSION] != null;
                Write("<iq type='set' id='bind'><bind xmlns='" + BIND + "'>" +
                      (string.IsNullOrEmpty(Resource) ? "" : "<resource>" + SecurityElement.Escape(Resource) + "</resource>") + "</bind></iq>");
            }
        }

        private void HandleIQ(IQ iq)
        {
            if (!IsAuthenticated && (iq.ID == "bind" || iq.ID == "session"))
            {
                if (iq.Error != null)
                    throw new XmlException("The server refused " + iq.ID + ": " + iq.Error.FirstChild?.LocalName);
                if (iq.ID == "bind")
                    bound = new JID(iq["bind", BIND]["jid", BIND].InnerText);
                if (iq.ID == "bind" && session)
                    Write("<iq type='set' id='session'><session xmlns='" + SESSION + "'/></iq>");
                else
                {
                    IsAuthenticated = true;
                    OnAuthenticate?.Invoke(this);
                    Write("<iq type='get' id='" + Packet.NextID() + "'><query xmlns='" + Item.ROSTER + "'/></iq>");
                    Write("<presence/>");
                }
                return;
            }
            string type = iq.GetAttribute("type");
            XmlElement roster = iq["query", Item.ROSTER];
            if (roster != null)
                Roster?.Items(roster);
            // A request must be answered: a roster push is acknowledged, any other is not served here.
            if (type == "set" && roster != null)
                Write("<iq type='result' id='" + SecurityElement.Escape(iq.ID) + "'/>");
            else if (type == "get" || type == "set")
                Write("<iq type='error' id='" + SecurityElement.Escape(iq.ID) + "'" + (iq.From == null ? "" : " to='" + SecurityElement.Escape(iq.From.ToString()) + "'") +
                      "><error type='cancel'><service-unavailable xmlns='urn:ietf:params:xml:ns:xmpp-stanzas'/></error></iq>");
            OnIQ?.Invoke(this, iq);
        }

        /// <summary>Adds the contact to the roster (with a name and groups when given) and asks for its presence.</summary>
        public void Subscribe(JID to, string nickname, string[] groups)
        {
            Write("<iq type='set' id='" + Packet.NextID() + "'><query xmlns='" + Item.ROSTER + "'><item jid='" + SecurityElement.Escape(to.Bare) + "'" +
                  (string.IsNullOrEmpty(nickname) ? "" : " name='" + SecurityElement.Escape(nickname) + "'") + ">" +
                  string.Concat((groups ?? new string[0]).Select(g => "<group>" + SecurityElement.Escape(g) + "</group>")) + "</item></query></iq>");
            Write("<presence to='" + SecurityElement.Escape(to.Bare) + "' type='subscribe'/>");
        }

        /// <summary>Asks the server to remove the contact; its roster push then reports the removal.</summary>
        public void RemoveRosterItem(JID jid)
        {
            Write("<iq type='set' id='" + Packet.NextID() + "'><query xmlns='" + Item.ROSTER + "'><item jid='" +
                  SecurityElement.Escape(jid.Bare) + "' subscription='remove'/></query></iq>");
        }
    }
}
