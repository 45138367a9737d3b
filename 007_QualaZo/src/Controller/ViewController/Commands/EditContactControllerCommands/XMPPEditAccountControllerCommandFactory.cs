namespace QualaZo.Controller.ViewController.Commands.EditContactControllerCommands
{
    using System;

    /// <summary>
    /// Builds XMPP account edit commands bound to one facade; a null facade fails at construction.
    /// </summary>
    internal class XMPPEditAccountControllerCommandFactory
    {
        private IXMPPEditAccountControllerElement facade = null;

        public XMPPEditAccountControllerCommandFactory(IXMPPEditAccountControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public XMPPEditAccountCmd GetXMPPEditAccountCmd()
        {
            return new XMPPEditAccountCmd(facade);
        }
    }
}
