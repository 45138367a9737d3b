/*
 * Asks the XMPP controller to check the subscription for a user name. Execute hands the command to
 * the facade and returns true whatever the visit did. The visit calls CheckSubscribe only when
 * XMPPUserName is set.
 */
namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    class XMPPCheckSubscribeCmd : IXMPPControllerCommand
    {
        private IXMPPController cFacade;

        public XMPPCheckSubscribeCmd(IXMPPController cFacade)
        {
            // A null facade is not rejected here; the field simply stays null.
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
        }

        private string xmppUserName;
        public string XMPPUserName
        {
            get
            {
                return xmppUserName;
            }

            set
            {
                xmppUserName = value;
            }
        }

        public void VisitXMPPController(IXMPPController controller)
        {
            if (XMPPUserName != null)
            controller.CheckSubscribe(XMPPUserName);
        }

        public bool Execute()
        {
            cFacade.ServeXMPPController(this); return true ;
        }
    }
}
