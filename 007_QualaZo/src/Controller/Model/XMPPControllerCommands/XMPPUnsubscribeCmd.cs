/*
 * Wraps an XMPP unsubscribe as a command object that makes the same round trip as the login
 * command: Execute hands itself to the facade through ServeXMPPController, the visit calls
 * Unsubscribe with XMPPUsername, and Execute reports whether that call ran.
 */
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    class XMPPUnsubscribeCmd : IXMPPControllerCommand, IAbstractCommand
    {
        #region FIELDS

        private IXMPPController cFacade;

        private bool isDone = false;

        private string Username;

        #endregion

        #region CONSTRUCTORS

        public XMPPUnsubscribeCmd(IXMPPController cFacade)
        {
            if (cFacade != null)
                this.cFacade = cFacade;
        }

        #endregion


        #region ATTRIBUTES

        public string XMPPUsername { set { Username = value; } get { return Username; } }

        #endregion
        #region IXMPPControllerCommand Members

        public void VisitXMPPController(IXMPPController controller)
        {
            if (XMPPUsername != null)
            {
                controller.Unsubscribe(XMPPUsername);
                // Stays false when no username was set, and Execute returns that as a failed
                // command.
                isDone = true;
            }
            
        }

        #endregion

        #region IAbstractCommand Members

        public bool Execute()
        {
            cFacade.ServeXMPPController(this);
            return isDone;
        }

        #endregion
    }
}
