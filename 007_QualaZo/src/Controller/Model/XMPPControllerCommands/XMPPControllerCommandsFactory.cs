/*
 * Builds XMPP command objects around one controller facade given to the constructor. Each Get
 * method returns a new command on every call, so no command instance is reused between calls. All
 * commands made by one factory receive the same facade reference.
 */
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.XMPPControllerCommands
{
	/// <summary>
    /// The XMPP Controller command factory.
	/// </summary>
	internal class XMPPControllerCommandsFactory
	{
		/// <summary>
		/// Stays null when the constructor is given null, because no exception is thrown in that
		/// case. Every command built afterwards then gets a null facade.
		/// </summary>
		private IXMPPController facade = null;
		
		/// <summary>
		/// Being internal, the factory can only be created within its own assembly.
		/// </summary>
		internal XMPPControllerCommandsFactory(IXMPPController cFacade)
		{
			if (cFacade != null)
			{
				this.facade = cFacade;
			}
		}
		
		/// <summary>
		/// The factory keeps no reference to the commands it returns.
		/// </summary>
		public XMPPLoginCmd GetXMPPLoginCmd()
		{			
			return new XMPPLoginCmd(this.facade);
		}

        public XMPPLogoutCmd GetXMPPLogoutCmd()
        {
            return new XMPPLogoutCmd(this.facade);
        }
		
		public XMPPCheckPresenceCmd GetXMPPCheckPresenceCmd()
		{
			return new XMPPCheckPresenceCmd(this.facade);
		}
				
		public XMPPSendMessageCmd GetXMPPSendMessageCmd()
		{
			return new XMPPSendMessageCmd(this.facade);
		}

        public XMPPReciveMessageObserverCmd GetXMPPReciveMessageObserverCmd()
        {
            return new XMPPReciveMessageObserverCmd(this.facade);
        }

        public XMPPUserStateChangedObserverCmd GetXMPPUserStateChangedObserverCmd()
        {
            return new XMPPUserStateChangedObserverCmd(this.facade);
        }

        public XMPPSubscribeChangedObserverCmd GetXMPPSubscribeChangedObserverCmd()
        {
            return new XMPPSubscribeChangedObserverCmd(this.facade);
        }

        public XMPPSubscribeCmd GetXMPPSubscribeCmd()
        {
            return new XMPPSubscribeCmd(this.facade);
        }

        public XMPPUnsubscribeCmd GetXMPPUnsubscribeCmd()
        {
            return new XMPPUnsubscribeCmd(this.facade);
        }

        public XMPPCheckSubscribeCmd GetXMPPCheckSubscribeCmd()
        {
            return new XMPPCheckSubscribeCmd(this.facade);
        }
        /// <summary>
        /// The method name spells RealName, while the returned type is XMPPCheckRealnameCmd.
        /// </summary>
        public XMPPCheckRealnameCmd GetXMPPCheckRealNameCmd()
        {
            return new XMPPCheckRealnameCmd(this.facade);
        }
    }
}
