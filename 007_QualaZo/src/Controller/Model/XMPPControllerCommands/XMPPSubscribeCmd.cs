/*
 * Asks an XMPP controller to subscribe the given account to a user name, using the same visit
 * pattern. Execute hands the command to the facade and returns whether the visit made the call.
 */
using System;
namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    internal class XMPPSubscribeCmd : IXMPPControllerCommand
    {
        IXMPPController cFacade = null;
        bool isDone = false;

        private string xmppUsername;
        private SeldaRix.Data.XMPPAccount xmppaccount;
        public string XMPPUsername
        {
            get
            {
                return xmppUsername;
            }
            set
            {
                xmppUsername = value;
            }
        }
        public SeldaRix.Data.XMPPAccount XMPPAccount
        {
            get
            {
                return xmppaccount;
            }
            set
            {
                xmppaccount = value;
            }
        }
        /// <summary>
        /// A null controller is ignored here rather than rejected, which leaves cFacade null.
        /// </summary>
        public XMPPSubscribeCmd(IXMPPController cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
        }
        public void VisitXMPPController(IXMPPController controller)
        {
            // Only the user name gates the call; XMPPAccount is passed as set, even if it is null.
            if (XMPPUsername != null)
            {
                controller.Subscribe(XMPPAccount,XMPPUsername);
                isDone = true;
            }

        }
        public bool Execute()
        {
            cFacade.ServeXMPPController(this);
            return isDone;
        }
    }
}
