/*
 * Runs a presence check for one XMPP user as a command. The caller sets XMPPUserName, then calls
 * Execute, which hands the command to the facade's ServeXMPPController. When VisitXMPPController
 * is called with a controller, it stores that controller's CheckPresence answer in isPresence for
 * the caller to read.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    internal class XMPPCheckPresenceCmd : IXMPPControllerCommand, IAbstractCommand
    {
        IXMPPController cFacade;
        private string xmppUserName;
        /// <summary>
        /// Stays null until a visit runs with a non-null user name.
        /// </summary>
        private bool? presence;
        public XMPPCheckPresenceCmd(IXMPPController cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
        }

        #region IXMPPControllerCommand Members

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

        public bool? isPresence
        {
            get
            {
                return presence;
            }
            set
            {
                presence = value;
            }
        }


        public void VisitXMPPController(IXMPPController controller)
        {
            // With no user name set, isPresence keeps its previous value.
            if(XMPPUserName != null)
            {
                this.isPresence = controller.CheckPresence(XMPPUserName);
            }
        }

        #endregion

        #region IAbstractCommand Members

        //Execute the command
        public bool Execute()
        {
            this.cFacade.ServeXMPPController(this);
            // Returns true whatever the presence result, so callers read the answer from
            // isPresence.
            return true;
        }

        #endregion        
    }
}
