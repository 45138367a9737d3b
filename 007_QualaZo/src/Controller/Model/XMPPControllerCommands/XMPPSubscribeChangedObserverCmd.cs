/*
 * Forwards XMPP subscription changes from the XMPP controller to this command's own subscribers.
 * Execute asks the facade to serve the controller to this command, and the visit attaches a
 * handler to the controller's OnXMPPSubscribeChanged. Each change is then re-raised with this
 * command as sender, and Execute returns true whether or not a visit took place.
 */
using System;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    class XMPPSubscribeChangedObserverCmd : IXMPPControllerCommand
    {
        private IXMPPController cFacade = null;

        public XMPPSubscribeChangedObserverCmd(IXMPPController controller)
        {
            if (controller != null)
            {
                this.cFacade = controller;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public event EventHandler<DataEventArgs<XMPPSubscription>> OnXMPPSubscribeChanged;

        public void VisitXMPPController(IXMPPController controler)
        {
            // Each visit adds another handler, so visiting twice forwards every change twice.
            controler.OnXMPPSubscribeChanged += new EventHandler<DataEventArgs<XMPPSubscription>>(controler_OnXMPPSubscribeChanged);
        }

        private void controler_OnXMPPSubscribeChanged(object sender, DataEventArgs<XMPPSubscription> e)
        {
            if (OnXMPPSubscribeChanged != null)
            {
                OnXMPPSubscribeChanged(this, e);
            }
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
