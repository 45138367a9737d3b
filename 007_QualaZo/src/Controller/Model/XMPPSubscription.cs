/*
 * Plain data holder that pairs a JID with its subscription state from the jabber iq types.
 */
using jabber;
using jabber.protocol.iq;
namespace QualaZo.Controller.Model
{
    public class XMPPSubscription
    {
        public JID Jid
        {
            get;
            set;
        }

        public Subscription Subscription
        {
            get;
            set;
        }
    }
}
