/*
 * Holds the data for one XMPP contact: its subscription, presence type, status text, JID,
 * nickname, a JabberClient reference and an offline-ready flag. Every member is a plain get/set
 * property with no checks, so null or stale values are kept exactly as given and callers must
 * validate them.
 */
using System;
using jabber.protocol.iq;
using jabber.client;
using jabber.protocol.client;

namespace QualaZo.Controller.Model
{
    public class XMPPContact
    {
        private Subscription subscription;
        private PresenceType presenceType;
        private String status;
        private jabber.JID jid;
        private String nickname;
        private JabberClient jabberClient;
        /// <summary>
        /// Defaults to false until a caller sets it; nothing in this class changes it.
        /// </summary>
        private bool isOfflineReady;

        public Subscription Subscription
        {
            get { return subscription; }
            set { subscription = value; }
        }
        public PresenceType PresenceType
        {
            get { return presenceType; }
            set { presenceType = value; }
        }

        public String Status
        {
            get { return status; }
            set { status = value; }
        }

        public jabber.JID Jid
        {
            get { return jid; }
            set { jid = value; }
        }

        public String Nickname
        {
            get { return nickname; }
            set { nickname = value; }
        }

        public JabberClient JabberClient
        {
            get { return jabberClient; }
            set { jabberClient = value; }
        }

        public bool IsOfflineReady
        {
            get { return isOfflineReady; }
            set { isOfflineReady = value; }
        }
    }
}
