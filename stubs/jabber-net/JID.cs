// Part of a small replacement for the jabber-net library (not served by NuGet), written from
// QualaZo's callers: a Jabber ID, user@server/resource.
namespace jabber
{
    public class JID
    {
        /// <summary>Splits "user@server/resource"; user and resource are null when absent.</summary>
        public JID(string jid)
        {
            int slash = jid.IndexOf('/');
            string bare = slash < 0 ? jid : jid.Substring(0, slash);
            Resource = slash < 0 ? null : jid.Substring(slash + 1);
            int at = bare.IndexOf('@');
            User = at < 0 ? null : bare.Substring(0, at);
            Server = bare.Substring(at + 1);
        }

        public string User { get; }
        public string Server { get; }
        public string Resource { get; }

        /// <summary>user@server, or the server alone for a JID without a user.</summary>
        public string Bare => User == null ? Server : User + "@" + Server;

        public override string ToString() => Resource == null ? Bare : Bare + "/" + Resource;

        public static implicit operator JID(string jid) => jid == null ? null : new JID(jid);
    }
}
