/*
 * Supplies the default GUI's windows and controls to the rest of the program through the IGUI,
 * IGUIDialog and IGUIEditContact interfaces. The log monitors, settings form, both action tabs and
 * the state control are built on first request and cached in fields, so later calls on the same
 * instance return the same object. A log monitor is rebuilt once its cached form has been
 * disposed. Most other getters build a new PhoneCTI control on every call, and several return null
 * because this GUI has no such control.
 */
using QualaZo.View.GUI.GuiDefault.Logs;
using System.Windows;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.QualaZo_II.Mail;
using QualaZo.View.ViewApi.ActionTab;
using System.Windows.Forms;
using QualaZo.View.GUI.GuiDefault.AppSettings;
using QualaZo.View.ViewApi.ServicesConfigControls;

namespace QualaZo.View.GUI.GuiDefault
{
    /// <summary>
    /// The caches live in this instance, so callers that expect to share a control must keep using
    /// the same GuiDefault object; a new GuiDefault starts with empty fields and builds its own
    /// controls.
    /// </summary>
    internal class GuiDefault : IGUI, IGUIDialog, IGUIEditContact
    {
        private FormLogMonitor logMonitor = null;
        /// <summary>
        /// GetLogWindow and GetLogCtip2Window each keep their own form, so the two never return the
        /// same instance, and disposing one leaves the other cached.
        /// </summary>
        private FormLogMonitor logMonitorCtip2 = null;
        private IActionTabControl defActionTab = null;
        private IActionTabControl defPeldavexActionTab = null;
        private IStateControl defStateControl = null;
        private FormAppSettings frmSettings = null;

        #region API IGUI
        /// <summary>
        /// Both dialog getters return null, so callers have to cope with the absence of a dialog
        /// control.
        /// </summary>
        public Controller.ViewController.Dialogs.IDialogControl GetDialogControl() { return null; }
        public Controller.ViewController.Dialogs.IDialogControl GetProgressDialogControl() { return null; }

        public ILogMonitor GetLogWindow()
        {
            // A disposed form cannot be shown again, so once the cached log form has been
            // disposed, for example after the user closes it, the next call replaces it with a new
            // FormLogMonitor instead of returning the dead one.
            if(logMonitor == null || logMonitor.IsDisposed)
            {
                logMonitor = new FormLogMonitor();
            }
            return logMonitor;
        }

        public ILogMonitor GetLogCtip2Window()
        {
            if(logMonitorCtip2 == null || logMonitorCtip2.IsDisposed)
            {
                logMonitorCtip2 = new FormLogMonitor();
            }
            return logMonitorCtip2;
        }

        public IAppSettings GetFormAppSettings()
        {
            // Unlike the log monitors, only null is checked here, so the first FormAppSettings
            // created is the one returned for the life of this object.
            if(frmSettings == null)
            {
                frmSettings = new FormAppSettings();
            }
            return frmSettings;
        }

        public IActionTabControl GetActionTab()
        {
            // GetActionTab and GetPeldavexActionTab each cache their own control type.
            if(defActionTab == null)
            {
                defActionTab = new GUIPhoneCTI.PhoneCTI.ActionTabControl();
            }
            return defActionTab;
        }

        public IActionTabControl GetPeldavexActionTab()
        {
            if (defPeldavexActionTab == null)
            {
                defPeldavexActionTab = new GUIPhoneCTI.PhoneCTI.PeldavexActionTabControl();
            }
            return defPeldavexActionTab;
        }

        public IStateControl GetStateControl()
        {
            // Cached like the action tabs, so every caller on this instance shares one state
            // control.
            if(defStateControl == null)
            {
                defStateControl = new GUIPhoneCTI.PhoneCTI.StateControl();
            }
            return defStateControl;
        }

        public IEditContactControl GetEditContactControl()
        {
            // The edit dialogs and account controls are made anew on each call, so nothing left in
            // one dialog carries over to the next through this class.
            return new GUIPhoneCTI.PhoneCTI.ActionTab.EditContactDialog();
        }

        public IXMPPEditAccountControl GetXMPPEditAccountControl()
        {
            return new GUIPhoneCTI.PhoneCTI.ActionTab.XMPPEditAccountControl();
        }

        public IXMPPSubscribeAccountControl GetXMPPSubscribeAccountControl()
        {
            return new GUIPhoneCTI.PhoneCTI.ActionTab.XMPPSubscribeAccountControl();
        }

        public IEditGroupControl GetEditGroupControl()
        {
            return new GUIPhoneCTI.PhoneCTI.ActionTab.EditGroupControl();
        }

        /// <summary>
        /// The other screens are the PhoneCTI ones, each made anew on every call; this GUI has no
        /// display, function tab, forwarding, multimedia or call display controls (null).
        /// </summary>
        public ISplashScreen GetSplashScreen() { return new GUIPhoneCTI.PhoneCTI.SplashScreen(); }
        /// <summary>
        /// The About screen uses the same class as the splash screen, but each call creates its own
        /// instance.
        /// </summary>
        public ISplashScreen GetAboutScreen() { return GetSplashScreen(); }
        public IAppWindow GetCTIWindow() { return new GUIPhoneCTI.PhoneCTI.PhoneCTIWindow(); }
        /// <summary>
        /// Returns the cached settings form, so GetNotificationsWindow and GetFormAppSettings hand
        /// back the same object.
        /// </summary>
        public INotificationsWindow GetNotificationsWindow() { return GetFormAppSettings(); }
        /// <summary>
        /// Casts the cached action tab, so ActionTabControl must implement IServicesPanelControl or
        /// this throws InvalidCastException. It is also the same object that GetActionTab returns.
        /// </summary>
        public IServicesPanelControl GetServicesPanelControl() { return (IServicesPanelControl)GetActionTab(); }
        public IEditPasswordControl GetEditPasswordControl() { return new GUIPhoneCTI.PhoneCTI.ActionTab.EditPasswordDialog(); }
        public IMultiControl GetMultiControl() { return new GUIPhoneCTI.PhoneCTI.MultiControl(); }
        public ICallControl GetCallControl() { return new GUIPhoneCTI.PhoneCTI.CallWindow(); }
        public ILinesWindow GetLinesWindow() { return new GUIPhoneCTI.PhoneCTI.ActionTab.LinesWindow(); }
        public ILinesControl GetLinesUC() { return new GUIPhoneCTI.PhoneCTI.ActionTab.LinesUC(); }
        public IBrowserControl GetBrowserControl() { return new GUIPhoneCTI.PhoneCTI.BrowserWindow(); }
        public IRecordPlaybackWindow GetRecordPlaybackWindow() { return new GUIPhoneCTI.PhoneCTI.ActionTab.RecordPlaybackWindow(); }
        public IAccConfigControl GetAccConfigControl() { return new GUIPhoneCTI.PhoneCTI.AccConfigControl(); }
        public ILockConfigControl GetLockConfigControl() { return new GUIPhoneCTI.PhoneCTI.LockConfigControl(); }
        public ICrashWindow GetCrashWindow() { return new GUIPhoneCTI.PhoneCTI.CrashWindow(); }
        public IMailSenderObserver GetMailProgressWindow() { return new GUIPhoneCTI.PhoneCTI.MailSendObserverWindow(); }
        public IDisplayWindow GetDisplayWindow() { return new GUIPhoneCTI.PhoneCTI.DisplayWindow(); }
        public ITrayPopup GetTrayPopupControl() { return new GUIPhoneCTI.PhoneCTI.TrayNotificationControl(); }
        public IDisplayControl GetDisplayControl() { return null; }
        public IFunctionTabControl GetFunctionTab() { return null; }
        public IFwdConfigControl GetFwdConfigControl() { return null; }
        public IMultimediaControl GetMultimediaControl() { return null; }
        public IDisplay GetPhoneCallDisplay() { return null; }

        #endregion API IGUI
    }
}
