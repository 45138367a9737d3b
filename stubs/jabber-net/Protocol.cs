// Part of a small replacement for the jabber-net library (not served by NuGet), written from
// QualaZo's callers: the stanzas as XmlElements (message, presence, iq, their error, roster item),
// created by the stream's document while it reads, and their enums (the values XMPP's attributes take).
using System;
using System.Threading;
using System.Xml;

namespace jabber.protocol
{
    public delegate void ProtocolHandler(object sender, XmlElement rp);

    /// <summary>What message, presence and iq share: id, to, from and an error child.</summary>
    public abstract class Packet : XmlElement
    {
        public const string CLIENT = "jabber:client";
        private static int lastId;

        protected Packet(string name, XmlDocument doc) : base("", name, CLIENT, doc) { }

        internal static string NextID() => "jn" + Interlocked.Increment(ref lastId);

        public string ID
        {
            get { return GetAttribute("id"); }
            set { SetAttribute("id", value); }
        }

        public JID To
        {
            get { return Jid("to"); }
            set { SetAttribute("to", value.ToString()); }
        }

        /// <summary>Null when the stanza has no from attribute.</summary>
        public JID From => Jid("from");

        public jabber.protocol.client.Error Error => this["error", CLIENT] as jabber.protocol.client.Error;

        private JID Jid(string attribute) => HasAttribute(attribute) ? new JID(GetAttribute(attribute)) : null;
    }

    /// <summary>Makes the typed elements when the stream reads a stanza.</summary>
    internal class StanzaDocument : XmlDocument
    {
        public override XmlElement CreateElement(string prefix, string localName, string namespaceURI)
        {
            if (namespaceURI == Packet.CLIENT)
                switch (localName)
                {
                    case "message": return new jabber.protocol.client.Message(this, null);
                    case "presence": return new jabber.protocol.client.Presence(this);
                    case "iq": return new jabber.protocol.client.IQ(this);
                    case "error": return new jabber.protocol.client.Error(this);
                }
            if (namespaceURI == jabber.protocol.iq.Item.ROSTER && localName == "item")
                return new jabber.protocol.iq.Item(this);
            return base.CreateElement(prefix, localName, namespaceURI);
        }
    }
}

namespace jabber.protocol.client
{
    public enum MessageType { normal, chat, groupchat, headline, error }

    /// <summary>Available comes first: callers sort contacts by it to find an online one.</summary>
    public enum PresenceType { available, unavailable, subscribe, subscribed, unsubscribe, unsubscribed, probe, error }

    /// <summary>
    /// The error types of XMPP. QualaZo's callers name cancel both as written on the wire and as
    /// Cancel: both stand here for the same value.
    /// </summary>
    public enum ErrorType { cancel, @continue, modify, auth, wait, Cancel = cancel }

    public class Message : Packet
    {
        /// <summary>A new message, with an id of its own.</summary>
        public Message(XmlDocument doc) : base("message", doc)
        {
            ID = NextID();
        }

        internal Message(XmlDocument doc, object read) : base("message", doc) { }

        public MessageType Type
        {
            get { return Enum.TryParse(GetAttribute("type"), out MessageType t) ? t : MessageType.normal; }
            set { SetAttribute("type", value.ToString()); }
        }

        /// <summary>The text of the body child; null when there is none.</summary>
        public string Body
        {
            get { return this["body", CLIENT]?.InnerText; }
            set { (this["body", CLIENT] ?? (XmlElement)AppendChild(OwnerDocument.CreateElement("body", CLIENT))).InnerText = value; }
        }
    }

    public class Presence : Packet
    {
        internal Presence(XmlDocument doc) : base("presence", doc) { }

        /// <summary>A presence without a type attribute is available.</summary>
        public PresenceType Type => Enum.TryParse(GetAttribute("type"), out PresenceType t) ? t : PresenceType.available;
    }

    public class IQ : Packet
    {
        internal IQ(XmlDocument doc) : base("iq", doc) { }
    }

    /// <summary>The error child of a stanza; its text is that of its condition and text children.</summary>
    public class Error : XmlElement
    {
        internal Error(XmlDocument doc) : base("", "error", Packet.CLIENT, doc) { }

        /// <summary>The legacy numeric code; 0 when the server sent none.</summary>
        public int Code => int.TryParse(GetAttribute("code"), out int code) ? code : 0;

        public ErrorType ErrorType => Enum.TryParse(GetAttribute("type"), out ErrorType t) ? t : ErrorType.cancel;
    }
}

namespace jabber.protocol.iq
{
    public enum Subscription { none, to, from, both, remove }

    /// <summary>One contact of the roster (jabber:iq:roster).</summary>
    public class Item : XmlElement
    {
        public const string ROSTER = "jabber:iq:roster";

        internal Item(XmlDocument doc) : base("", "item", ROSTER, doc) { }

        public JID JID => new JID(GetAttribute("jid"));

        public Subscription Subscription => Enum.TryParse(GetAttribute("subscription"), out Subscription s) ? s : Subscription.none;

        /// <summary>The name the user gave the contact; null when none.</summary>
        public string Nickname => HasAttribute("name") ? GetAttribute("name") : null;
    }
}
