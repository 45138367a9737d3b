/*
 * Looks up the real name for XMPPJid through the visited controller and stores it in XMPPUserName.
 * Execute passes the command to ServeXMPPController and always returns true. Read XMPPUserName
 * afterwards; it keeps its previous value when XMPPJid is null.
 */
using log4net;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    class XMPPCheckRealnameCmd : IXMPPControllerCommand
    {
        private IXMPPController cFacade;

        private string xmppJid;
        private string xmppUserName;

        public XMPPCheckRealnameCmd(IXMPPController cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
        }

         public string XMPPJid
        {

            get { return xmppJid; }
            set { xmppJid = value; }

       }
        public string XMPPUserName
        {
            get { return xmppUserName; }
            set { xmppUserName = value; }
        }

        public void VisitXMPPController(IXMPPController controller)
        {
            if ((XMPPJid != null))
            {
                // The returned name replaces XMPPUserName, so that property doubles as the
                // command's output.
                this.XMPPUserName = controller.CheckRealName(XMPPJid);
            }
        }

        public bool Execute()
        {
             cFacade.ServeXMPPController(this);
             return true;
        }
    }
}
