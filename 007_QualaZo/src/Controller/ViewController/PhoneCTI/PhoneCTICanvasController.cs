/*
 * Thin canvas controller for the phone CTI window. Settings requests go to the settings
 * controller, close and state restore go to the app window, and app commands visit it. The
 * constructor stores its arguments without null checks.
 */
using QualaZo.View.ViewApi;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;

namespace QualaZo.Controller.ViewController.PhoneCTI {
	class PhoneCTICanvasController : ICanvasController {
		private IAppWindow control = null;
		private PhoneCTISettingsController appSettings = null;
		private CommandFactory factory = null;

		public PhoneCTICanvasController(	IAppWindow window,
											CommandFactory fctr, 
											PhoneCTISettingsController settings) {
			control = window;
			factory = fctr;
			appSettings = settings;
		}

		#region IUIController Members

		public bool? ShowSettings(bool dialogMode, SettingsType settingstype) {
			// This path always passes false as the third argument.
			return appSettings.ShowSettings(dialogMode, settingstype, false);
		}

		#endregion

		#region ICanvasController Members

		public void EmergencyClose() {
		}

		public void Close() {
			// Only a PhoneCTIWindow can be killed; for any other window type, Close does nothing.
			PhoneCTIWindow window = control.GetWindow() as PhoneCTIWindow;
			
			if (window != null) {
				window.KillWindow();
			}
		}
		#endregion

		#region IController Members

		public void ServeAppCanvasController(AppCommand command) {
			command.VisitAppCanvasController(this);
		}
		#endregion

		#region ICanvasController Members

		public void RestoreState() {
			control.RestoreState();
		}
		#endregion
	}
}
