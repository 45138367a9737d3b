/*
 * Wraps an XMPP login as a command object. Execute passes the command to the facade given at
 * construction through ServeXMPPController. When VisitXMPPController is called back with a
 * controller, it logs in with Param and records success, and Execute then returns that flag.
 */
using QualaZo.Controller.Commands;
using SeldaRix.Data;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    class XMPPLoginCmd : IXMPPControllerCommand, IAbstractCommand
    {
        #region FIELDS

        private IXMPPController cFacade;

        private bool isDone = false;

        private XMPPAccount param;

        #endregion

        #region CONSTRUCTORS

        public XMPPLoginCmd(IXMPPController cFacade)
        {
            if (cFacade != null)
                this.cFacade = cFacade;
        }

        #endregion


        #region ATTRIBUTES

        /// <summary>
        /// Parametrii de login pentru XMPP
        /// </summary>
        public XMPPAccount Param { set { param = value; } get { return param; } }

        #endregion
        #region IXMPPControllerCommand Members

        public void VisitXMPPController(IXMPPController controller)
        {
            if (Param != null)
            {
                controller.Login(Param);
                // Set only when Param was assigned before Execute, so a null Param makes Execute
                // return false.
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
