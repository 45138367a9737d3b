using QualaZo.Controller.Commands;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    /// <summary>
    /// Logs out the given XMPP account through the controller's visitor callback.
    /// </summary>
    class XMPPLogoutCmd : IXMPPControllerCommand, IAbstractCommand
    {
        #region FIELDS

        private IXMPPController cFacade;

        private bool isDone = false;

        private XMPPAccount param;

        #endregion

        #region CONSTRUCTORS

        public XMPPLogoutCmd(IXMPPController cFacade)
        {
            // A null facade is accepted here but makes Execute throw.
            if (cFacade != null)
                this.cFacade = cFacade;
        }

        #endregion


        #region ATTRIBUTES

        /// <summary>
        /// XMPP account to log out
        /// </summary>
        public XMPPAccount Param { set { param = value; } get { return param; } }

        #endregion
        #region IXMPPControllerCommand Members

        public void VisitXMPPController(IXMPPController controller)
        {
            // A missing account skips logout and leaves isDone false, so Execute reports failure.
            if (Param != null)
            {
                controller.Logout(Param);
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
