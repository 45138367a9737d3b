/*
 * Makes XMPP subscribe window commands tied to a single facade, which the constructor rejects if
 * null, so every XMPPSubscribeWindowCmd created here receives a non-null facade.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands
{
    using QualaZo.Controller.ViewController.Commands;
    internal class XMPPSubscribeWindowControllerCommandFactory
    {
        private IXMPPSubscribeWindowControllerElement facade = null;

        public XMPPSubscribeWindowControllerCommandFactory(IXMPPSubscribeWindowControllerElement facade)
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

        /// <summary>
        /// Returns a new command on each call.
        /// </summary>
        public XMPPSubscribeWindowCmd GetXMPPSubscribeWindowCmd()
        {
            return new XMPPSubscribeWindowCmd(facade);
        }
    }
}
