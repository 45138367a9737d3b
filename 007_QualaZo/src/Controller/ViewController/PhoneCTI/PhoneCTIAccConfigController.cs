/*
 * Edits a phone CTI account's number and password through a dialog control supplied at
 * construction. Both the control and the command factory are required.
 */
using System;
using QualaZo.View.ViewApi;
using QualaZo.Controller.ViewController.AccControllerCommands;
using QualaZo.Controller.Commands;
using SeldaRix.Data;
using QualaZo.View.ViewApi.ServicesConfigControls;

namespace QualaZo.Controller.ViewController.PhoneCTI {
	class PhoneCTIAccConfigController : WpfGuiController, IAccConfigController {
		private IAccConfigControl control = null;
		private CommandFactory cFactory = null;

		public PhoneCTIAccConfigController(IAccConfigControl control, CommandFactory cFactory) {
			if (control != null && cFactory != null) {
				this.cFactory = cFactory;
				this.control = control;
			} else {
				throw new ArgumentNullException();
			}
		}

		#region IAccConfigController Members

		public void ServeAccConfigController(IAccCtrlCmd command) {
			command.VisitAccController(this);
		}

		public bool? Configure(Contact _contact) {
			// The fields are pre-filled from the contact. Only a true dialog result writes changes
			// back, and only when the number or password differs, so cancel or a null result
			// leaves the contact untouched.
			ContactAcc contact= _contact as ContactAcc;
			control.Number = contact.Number;
			control.Password = contact.Pass;

			bool? result = control.ShowDialog();

			if (result == true) {
				if (control.Number != contact.Number || control.Password != contact.Pass) {
					contact.Number = control.Number;
					contact.Pass = control.Password;
				}
			}
			// The raw nullable dialog result is returned for the caller to interpret.
			return result;
		}
		#endregion IAccConfigController Members

		/// <summary>
		/// The account dialog is a window, not a control to link: null unless it is both.
		/// </summary>
		internal override IWPFControl GetUserControl() {
			return control as IWPFControl;
		}
	}
}
