/*
 * EditAccount stores the handler, loads the account into the control and shows its window. When
 * the control raises OnResult, DoOnEditResult passes the sender and event arguments on to the
 * stored handler. That handler field is the only state the two paths share.
 */
namespace QualaZo.Controller.ViewController.PhoneCTI
{
	using System;
	using QualaZo.Controller.Commands;
	using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;
	using QualaZo.View.ViewApi;
	using SeldaRix.Data;
	using QualaZo.QualaZo_II.Tools;

	/// <summary>
	/// Shows the XMPP account edit window and forwards its result to the handler given by the most
	/// recent EditAccount call.
	/// </summary>
	internal class PhoneCTIXMPPEditAccountController : IXMPPEditAccountController
	{
		/// <summary>
		/// Replaced on each EditAccount call that has a non-null account. While it is null, results
		/// from the control are dropped.
		/// </summary>
		private OnXMPPAccountResultHandler handler = null;

		private IXMPPEditAccountControl control = null;
		private CommandFactory cFactory = null;

		public PhoneCTIXMPPEditAccountController(IXMPPEditAccountControl control, CommandFactory cFactory)
		{
			if (control != null && cFactory != null)
			{
				this.cFactory = cFactory;
				this.control = control;
				this.control.OnResult += DoOnEditResult;
			}
			else
			{
				throw new ArgumentNullException();
			}
		}

		public bool EditAccount(string sTitle, XMPPAccount Konto, OnXMPPAccountResultHandler handler)
		{
			// A null account returns false before anything changes, so the earlier handler stays
			// in place.
			if (Konto == null)
			{
				return false;
			}
			this.handler = handler;
			control.Edit(sTitle, Konto);
			control.ShowWindow(false);
			return true;
		}

		public void ServeEditAccountController(IXMPPEditAccountControllerCmd cmd)
		{
			cmd.VisitXMPPEditAccountController(this);
		}

		public void RestoreState()
		{
			control.RestoreState();
		}

		private void DoOnEditResult(object sender, DataEventArgs<XMPPAccount> e)
		{
			if (handler != null)
			{
				handler(sender, e);
			}
		}
	}
}
