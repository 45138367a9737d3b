/*
 * Relays XMPP user presence changes from the controller to this command's own subscribers, with
 * this command as the sender.
 */
using System;

using QualaZo.QualaZo_II.Tools;

using log4net;


namespace QualaZo.Controller.Model.XMPPControllerCommands
{
    internal class XMPPUserStateChangedObserverCmd : IXMPPControllerCommand
    {
        public event EventHandler<DataEventArgs<XMPPPresence>> OnXMPPUserStateChanged;

        private IXMPPController cFacade = null;

        /// <summary>
        /// Unlike the subscribe command, this constructor rejects a null controller at once.
        /// </summary>
        public XMPPUserStateChangedObserverCmd(IXMPPController controller)
        {
            if (controller != null)
            {
                cFacade = controller;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Each visit adds one more subscription, so every repeat delivers each change one more
        /// time.
        /// </summary>
        public void VisitXMPPController(IXMPPController controler)
        {
            controler.OnXMPPUserStateChanged += controler_OnXMPPUserStateChanged;
        }

        void controler_OnXMPPUserStateChanged(object sender, DataEventArgs<XMPPPresence> e)
        {
            if (OnXMPPUserStateChanged != null)
                OnXMPPUserStateChanged(this, e);
        }

        /// <summary>
        /// Returns true whether or not the facade performed the visit.
        /// </summary>
        public bool Execute()
        {
            cFacade.ServeXMPPController(this);

            return true;
        }
    }
}
