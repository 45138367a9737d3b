using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
	/// <summary>
	/// Observes received text messages and delivery acknowledgements; the controller's untyped
	/// events are passed on typed, other payloads are left out.
	/// </summary>
	class AddSMSObserverCmd : ICtip2Cmd
	{
		public AddSMSObserverCmd(ICtip2ControllerElement cFacade)
		{
			if (cFacade != null)
			{
				this.cFacade = cFacade;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		private ICtip2ControllerElement cFacade = null;
		private bool bDone = false;

		public event EventHandler<DataEventArgs<SMSReceive>> OnSMSReceive;
		public event EventHandler<DataEventArgs<SMSAck>> OnSMSAcknowledge;

		public void VisitCtip2Controller(ICtip2Controller controler)
		{
			// Each visit attaches the handlers again, so executing twice delivers every event
			// twice; this command never detaches them.
			controler.OnSMSReceive += controler_OnSMSReceive;
			controler.OnSMSAcknowledge += controler_OnSMSAcknowledge;
			bDone = true;
		}

		void controler_OnSMSReceive(object sender, DataEventArgs<object> e)
		{
			// The null check also skips the typed wrapping when nobody subscribes.
			if (OnSMSReceive != null && e.Data is SMSReceive)
				OnSMSReceive(sender, new DataEventArgs<SMSReceive>(e.Data as SMSReceive));
		}

		void controler_OnSMSAcknowledge(object sender, DataEventArgs<object> e)
		{
			if (OnSMSAcknowledge != null && e.Data is SMSAck)
				OnSMSAcknowledge(sender, new DataEventArgs<SMSAck>(e.Data as SMSAck));
		}

		public bool Execute()
		{
			cFacade.ServeCtip2Controller(this);
			// bDone is set only in the visit, so false means the facade did not call back.
			return bDone;
		}
	}
}
