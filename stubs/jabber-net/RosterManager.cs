// Part of a small replacement for the jabber-net library (not served by NuGet), written from
// QualaZo's callers: the roster of a JabberClient and the subscription requests of its contacts.
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml;
using jabber.connection;
using jabber.protocol.client;
using jabber.protocol.iq;

namespace jabber.client
{
    public delegate void RosterItemHandler(object sender, Item ri);
    public delegate void SubscriptionHandler(RosterManager manager, Item ri, Presence pres);
    public delegate void UnsubscriptionHandler(RosterManager manager, Presence pres, ref bool remove);

    /// <summary>NONE: every subscription request is put to OnSubscription.</summary>
    public enum AutoSubscriptionHanding { NONE }

    public class RosterManager
    {
        private readonly Dictionary<string, Item> items = new Dictionary<string, Item>();
        private XmppStream stream;

        /// <summary>Raised for each item of the roster and of each later change, removals included.</summary>
        public event RosterItemHandler OnRosterItem;
        /// <summary>A contact asks to see our presence; answer with ReplyAllow or ReplyDeny. The item is null for a contact not in the roster.</summary>
        public event SubscriptionHandler OnSubscription;
        /// <summary>A contact no longer wants our presence; the contact is removed from the roster unless a handler clears remove.</summary>
        public event UnsubscriptionHandler OnUnsubscription;

        /// <summary>When set, allowing a contact also asks for its presence.</summary>
        public bool AutoSubscribe { get; set; }
        public AutoSubscriptionHanding AutoAllow { get; set; }

        /// <summary>The JabberClient whose roster this is.</summary>
        public XmppStream Stream
        {
            get { return stream; }
            set
            {
                stream = value;
                ((JabberClient)value).Roster = this;
            }
        }

        internal void Items(XmlElement query)
        {
            foreach (Item item in query.ChildNodes.OfType<Item>())
            {
                if (item.Subscription == Subscription.remove)
                    items.Remove(item.JID.Bare);
                else
                    items[item.JID.Bare] = item;
                OnRosterItem?.Invoke(this, item);
            }
        }

        internal void SubscriptionPresence(Presence pres)
        {
            if (pres.Type == PresenceType.subscribe)
            {
                items.TryGetValue(pres.From.Bare, out Item item);
                OnSubscription?.Invoke(this, item, pres);
            }
            else if (pres.Type == PresenceType.unsubscribe)
            {
                bool remove = true;
                OnUnsubscription?.Invoke(this, pres, ref remove);
                if (remove)
                    ((JabberClient)stream).RemoveRosterItem(pres.From);
            }
        }

        public void ReplyAllow(Presence pres)
        {
            Reply(pres, "subscribed");
            if (AutoSubscribe)
                Reply(pres, "subscribe");
        }

        public void ReplyDeny(Presence pres)
        {
            Reply(pres, "unsubscribed");
        }

        private void Reply(Presence pres, string type)
        {
            stream.Write("<presence to='" + SecurityElement.Escape(pres.From.Bare) + "' type='" + type + "'/>");
        }
    }
}
