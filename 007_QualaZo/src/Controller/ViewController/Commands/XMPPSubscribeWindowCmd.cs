/*
 * Asks the XMPP subscribe-window controller to subscribe AccountToSubscribe and hands it the
 * handlers collected on OnXMPPSubscribeWindowResult. The event's explicit add and remove accessors
 * keep those handlers in a private delegate field. That lets the whole invocation list be passed
 * to SubscribeAccount as one delegate.
 */
using QualaZo.Controller.Commands;
using System;

namespace QualaZo.Controller.ViewController.Commands
{
	class XMPPSubscribeWindowCmd : IXMPPSubscribeWindowControllerCmd
	{
		OnXMPPSubscribeWindowResultHandler _OnXMPPSubscribeWindowResult;
		public event OnXMPPSubscribeWindowResultHandler OnXMPPSubscribeWindowResult
		{
			add { _OnXMPPSubscribeWindowResult += value; }
			remove { _OnXMPPSubscribeWindowResult -= value; }
		}

		private string _AccountToSubscribe;
		public string AccountToSubscribe
		{
			get { return _AccountToSubscribe; }
			set { _AccountToSubscribe = value; }
		}

		private IXMPPSubscribeWindowControllerElement facade = null;
		private bool isDone = false;

		public XMPPSubscribeWindowCmd(IXMPPSubscribeWindowControllerElement facade)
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

		public void VisitXMPPSubscribeWindowController(IXMPPSubscribeWindowController controller)
		{
			// If no handler was added, the delegate passed on is null.
			isDone = controller.SubscribeAccount(AccountToSubscribe, _OnXMPPSubscribeWindowResult);
		}

		public bool Execute()
		{
			facade.ServeSubscribeWindowController(this);
			return true;
		}
	}
}
