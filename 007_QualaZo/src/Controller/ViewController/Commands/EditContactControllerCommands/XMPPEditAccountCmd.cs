/*
 * Carries an XMPP account edit request as a command: Execute hands this object to the facade given
 * at construction, and VisitXMPPEditAccountController passes the title, account and result handler
 * on to the controller's EditAccount. Account and OnResult should be set before the visit, because
 * a null Account makes the visit do nothing.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;
using SeldaRix.Data;


namespace QualaZo.Controller.ViewController.Commands.EditContactControllerCommands
{
    class XMPPEditAccountCmd : IXMPPEditAccountControllerCmd, IAbstractCommand
    {

        private XMPPAccount _account;
        /// <summary>
        /// Passed unchanged to EditAccount and may stay null.
        /// </summary>
        public OnXMPPAccountResultHandler OnResult = null; 
        private string _title;
        private IXMPPEditAccountControllerElement facade = null;


        /// <summary>
        /// A null facade throws ArgumentNullException; otherwise Title gets a default that callers
        /// may overwrite.
        /// </summary>
        public XMPPEditAccountCmd(IXMPPEditAccountControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
                Title = "Galrolia";
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        #region IXMPPEditAccountControllerCmd
        public XMPPAccount Account
        {
            get { return _account; }
            set { _account = value; }
        }
        
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        bool isDone = false; 

        public void VisitXMPPEditAccountController(IXMPPEditAccountController controller)
        {
            if (this.Account != null)
            {
                isDone = controller.EditAccount(this.Title, this.Account,OnResult);
                
            }
        }


        public bool Execute()
        {
            facade.ServeEditAccountController(this);
            // Returns true whatever the facade does with the command.
            return true;
        }  
        #endregion
          
    }
}
