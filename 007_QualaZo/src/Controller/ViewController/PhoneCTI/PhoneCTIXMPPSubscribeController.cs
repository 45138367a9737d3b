/*
 * SubscribeAccount stores the handler, shows the window and runs an XMPPCheckSubscribeCmd for the
 * name. Check results raised by XMPPController reach the control through DoOnCheckSubscribeResult.
 * The control's result goes to the stored handler, and its errors go to a warning dialog.
 */
namespace QualaZo.Controller.ViewController.PhoneCTI
{
	using System;
	using QualaZo.Controller.Commands;
	using QualaZo.Controller.Model;
	using QualaZo.Controller.Model.XMPPControllerCommands;
	using QualaZo.Controller.ViewController.Commands;
	using QualaZo.View.ViewApi;
	using QualaZo.QualaZo_II.Tools;

	/// <summary>
	/// Shows the XMPP subscribe window: checks from each signed-in account whether the contact can
	/// be subscribed, shows the answers, and hands the account chosen in the window to the handler
	/// given by the most recent SubscribeAccount call.
	/// </summary>
	internal class PhoneCTIXMPPSubscribeController : IXMPPSubscribeWindowController
	{
		private OnXMPPSubscribeWindowResultHandler handler = null;

		private IXMPPSubscribeAccountControl control = null;
		private CommandFactory cFactory = null;

		public PhoneCTIXMPPSubscribeController(IXMPPSubscribeAccountControl control, CommandFactory cFactory)
		{
			if (control != null && cFactory != null)
			{
				this.cFactory = cFactory;
				this.control = control;
				this.control.OnResult += DoOnResult;
				this.control.OnError += DoOnError;
				// This is a static event, and DoOnCheckSubscribeResult does not filter it, so the
				// control receives every check result raised there and not only the results of its
				// own requests.
				XMPPController.OnXMPPCheckSubscribeResult += DoOnCheckSubscribeResult;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		public bool SubscribeAccount(string AccountToSubscribe, OnXMPPSubscribeWindowResultHandler handler)
		{
			// A null or empty name returns false without showing the window or replacing the
			// handler.
			if (string.IsNullOrEmpty(AccountToSubscribe))
			{
				return false;
			}
			this.handler = handler;
			control.ShowWindow(false);

			XMPPCheckSubscribeCmd cmd = cFactory.XMPPControllerCommandsFactory.GetXMPPCheckSubscribeCmd();
			cmd.XMPPUserName = AccountToSubscribe;
			// The return value is the check command's own Execute result; by this point the window
			// has already been shown.
			return cmd.Execute();
		}

		public void ServeSubscribeWindowController(IXMPPSubscribeWindowControllerCmd cmd)
		{
			cmd.VisitXMPPSubscribeWindowController(this);
		}

		public void RestoreState()
		{
			control.RestoreState();
		}

		private void DoOnCheckSubscribeResult(object sender, DataEventArgs<XMPPAccountForSubscribe> e)
		{
			control.OnXMPPAccountChecked(e.Data);
		}

		private void DoOnResult(object sender, DataEventArgs<string> e)
		{
			if (handler != null)
			{
				handler(sender, e);
			}
		}

		private void DoOnError(object sender, DataEventArgs<string> e)
		{
			// The control's error text becomes the warning dialog's message, and nothing is passed
			// to the handler.
			WarningDialogCmd cmd = cFactory.GetWarrningDialogCmd();
			cmd.Message = e.Data;
			cmd.Execute();
		}
	}
}
