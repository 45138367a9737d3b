/*
 * Execute passes the command to ServeXMPPController of the controller given at construction, and
 * VisitXMPPController forwards the message, id and user name set through the properties to a
 * controller's SendMessage.
 */
namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    using System;

    using QualaZo.Controller.Model;
    internal class XMPPSendMessageCmd : IXMPPControllerCommand
    {
        private IXMPPController cFacade;

        private String xmppUserName;
        private String message;
        private String messageId;
        /// <summary>
        /// A null argument leaves cFacade null, so Execute needs a controller passed here.
        /// </summary>
        public XMPPSendMessageCmd(IXMPPController cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }

        }

        public String XMPPUserName { get => xmppUserName; set => xmppUserName = value; }
        public String Message { get => message; set => message = value; }
        public String MessageId { get => messageId; set => messageId = value; }

        public void VisitXMPPController(IXMPPController controller)
        {
            // Only a null Message skips the send; a null MessageId or user name is still passed
            // on.
            if(Message != null)
                controller.SendMessage(this.Message, this.MessageId, XMPPUserName);
        }

        public bool Execute()
        {
            this.cFacade.ServeXMPPController(this);
            // Returns true whatever ServeXMPPController did.
            return true;
        }
    }
}
