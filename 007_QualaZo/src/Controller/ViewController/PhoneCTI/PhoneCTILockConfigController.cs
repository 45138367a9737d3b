using System;
using QualaZo.View.ViewApi;
using QualaZo.Controller.ViewController.LockControllerCommands;
using QualaZo.Controller.Commands;
using SeldaRix.Data;
using QualaZo.View.ViewApi.ServicesConfigControls;

namespace QualaZo.Controller.ViewController.PhoneCTI {
	/// <summary>
	/// Lets a user edit the password of the phone lock through a modal dialog.
	/// </summary>
	class PhoneCTILockConfigController : WpfGuiController, ILockConfigController {
		private ILockConfigControl control = null;
		private CommandFactory cFactory = null;

		public PhoneCTILockConfigController(ILockConfigControl control, CommandFactory cFactory) {
			if (control != null && cFactory != null) {
				this.cFactory = cFactory;
				this.control = control;
			} else {
				throw new ArgumentNullException();
			}
		}

		#region ILockConfigController Members

		public void ServeLockConfigController(ILockCtrlCmd command) {
			command.VisitLockController(this);
		}

		/// <summary>
		/// Expects a ContactLock; only an OK that changed the password writes it back.
		/// </summary>
		public bool? Configure(Contact _contact) {
			ContactLock contact = _contact as ContactLock;
			control.Password = contact.Pass;

			bool? result = control.ShowDialog();

			if (result == true && control.Password != contact.Pass) {
				contact.Pass = control.Password;
			}
			return result;
		}
		#endregion ILockConfigController Members

		internal override IWPFControl GetUserControl() {
			return control as IWPFControl;
		}
	}
}
