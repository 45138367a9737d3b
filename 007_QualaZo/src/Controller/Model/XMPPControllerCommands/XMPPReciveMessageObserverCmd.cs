/*
 * Relays received XMPP messages: Execute passes this command to the facade, the visit subscribes
 * to the controller's receive event, and each message is raised again from this command with the
 * same event args.
 */
using System;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    class XMPPReciveMessageObserverCmd:IXMPPControllerCommand
    {
        private IXMPPController cFacade = null;
        public XMPPReciveMessageObserverCmd(IXMPPController controller)
        {
            if (controller != null)
                cFacade = controller;
            else
                throw new ArgumentNullException();
        }

        public event EventHandler<DataEventArgs<XMPPMessage>> OnXMPPReciveMessage;        
        public void VisitXMPPController(IXMPPController controler)
        {
            // Each visit adds another handler, so two visits raise every message twice.
            controler.OnXMPPReciveMessage += controler_OnXMPPReciveMessage;            
        }

        void controler_OnXMPPReciveMessage(object sender, DataEventArgs<XMPPMessage> e)
        {           
            // Raising is skipped when nothing listens; the sender becomes this command, not the
            // controller.
            if (OnXMPPReciveMessage != null)
                OnXMPPReciveMessage(this, e);
        }

        #region IAbstractCommand Members
        public bool Execute()
        {
            cFacade.ServeXMPPController(this);
            return true;
        }
        #endregion

        
    }
}
