/*
 * Defines two data holders for XMPP messaging. XMPPMessage pairs an id, a jabber-net Message and a
 * sender JID with an XMPPError. XMPPError carries an error type, body text and a numeric code.
 * Both are plain get/set containers with no validation.
 */
using System;
using System.Linq;
using jabber.protocol.client;

namespace QualaZo.Controller.Model
{
    public class XMPPMessage
    {
        private String id;
        private Message message;
        private XMPPError error;
        private jabber.JID from;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public Message Message
        {
            get { return message; }
            set { message = value; }
        }

        public XMPPError Error
        {
            get { return error; }
            set { error = value; }
        }

        public jabber.JID From
        {
            get { return from; }
            set { from = value; }
        }
    }

    public class XMPPError
    {
        private ErrorType type;
        private String body;
        /// <summary>
        /// ErrorCode reads 0 if it is never assigned.
        /// </summary>
        private int errCode;

        public ErrorType Type
        {
            get { return type; }
            set { type = value; }
        }

        public String Body
        {
            get { return body; }
            set { body = value; }
        }

        public int ErrorCode
        {
            get { return errCode; }
            set { errCode = value; }
        }
    }
}
