/*
 * Plain data holder that pairs a JID with a presence type and has no logic of its own.
 */
using System;
using jabber.protocol.client;
using jabber;

namespace QualaZo.Controller.Model
{
    public class XMPPPresence
    {
        public JID Jid
        {
            get;
            set;
        }

        public PresenceType Type
        {
            get;
            set;
        }
    }
}
