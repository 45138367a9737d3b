using System;
using log4net;
using Galrolia.Localization;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.QualaZo_II.Mail;
using QualaZo.View.GUI.GUIPhoneCTI.AppSettings;
using QualaZo.View.GUI.GUIPhoneCTI.Dialogs;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.View.ViewApi.ServicesConfigControls;

namespace QualaZo.View.GUI.GUIPhoneCTI
{
    /// <summary>
    /// This clas describes the need interface
    /// for working and displaying UI elements
    /// </summary>
    public class GuiPhoneCTI : IGUI, IGUIDialog, IGUIEditContact
    {
        #region Private variables
        /// <summary>
        /// Each field below holds one lazily created instance; its getter builds it on first call
        /// and returns that same object on every later call.
        /// </summary>
        private ILogMonitor logMonitor = null;
        private ILogMonitor logMonitorCtip2 = null;
        private ISplashScreen splashScreen = null;
        private IMultiControl multiControl = null;
        private IAppWindow CTIWindow = null;
        private ICrashWindow crashWindow = null;
        private ICallControl callControl = null;
        private ILinesWindow linesWindow = null;
        private ILinesControl linesUC = null;
        private IBrowserControl browserControl = null;
        private IRecordPlaybackWindow recordPlaybackWindow = null;
        IAppSettings frmSettings;
        #endregion
        #region IDialogEditContact Implementation

        /// <summary>
        /// The edit, password and XMPP controls are never cached, so every caller gets its own new
        /// control.
        /// </summary>
        public IEditContactControl GetEditContactControl()
        {
            return new EditContactDialog();
        }

        public IXMPPEditAccountControl GetXMPPEditAccountControl()
        {
            return new XMPPEditAccountControl();
        }

        public IXMPPSubscribeAccountControl GetXMPPSubscribeAccountControl()
        {
            return new XMPPSubscribeAccountControl();
        }

        public IEditPasswordControl GetEditPasswordControl()
        {
            return new EditPasswordDialog();
        }

        #endregion
        #region IDialogImplementation

        /// <summary>
        /// Returns Splash screen in the form of SplashScreen object.
        /// </summary>
        /// <returns>Splash screen in form of an object implementing ISplashScreen interface.</returns>
        public ISplashScreen GetSplashScreen()
        {
            if (splashScreen == null)
            {
                splashScreen = new SplashScreen();
            }
            return splashScreen;
        }

        /// <summary>
        /// Returns Log monitor in the form of FormLogMonitor object.
        /// </summary>
        /// <returns>Log monitor in form  of an object implementing ILogMonitor interface.</returns>
        public ILogMonitor GetLogWindow()
        {
            // A closed form is disposed, so a new monitor is built instead of returning a dead
            // window. The other cached windows here are reused for the whole lifetime of this
            // object.
            if (logMonitor == null || logMonitor.IsDisposed)
            {
                logMonitor = new GuiDefault.Logs.FormLogMonitor();
            }
            return logMonitor;
        }

        /// <summary>
        /// This instance is separate from GetLogWindow, so the two log views can be open and
        /// disposed independently.
        /// </summary>
        public ILogMonitor GetLogCtip2Window()
        {
            if (logMonitorCtip2 == null || logMonitorCtip2.IsDisposed)
            {
                logMonitorCtip2 = new GuiDefault.Logs.FormLogMonitor();
            }
            return logMonitorCtip2;
        }

        /// <summary>
        /// Returns AppSettings object.
        /// </summary>
        /// <returns>AppSettings in form  of an object implementing IAppSettings interface.</returns>
        public IAppSettings GetFormAppSettings()
        {
            if (frmSettings == null)
            {
                frmSettings = new AppSettings.AppSettings();
            }
            return frmSettings;
        }

        /// <summary>
        /// Returns an object corresponding to Notifications dialog.
        /// </summary>
        /// <returns>Notifications dialog object.</returns>
        public INotificationsWindow GetNotificationsWindow()
        {
            // Notifications and settings are one object. This compiles only because IAppSettings
            // is also an INotificationsWindow.
            return GetFormAppSettings();
        }

      
        /// <summary>
        /// Returns control responsible for creation and management of Action tab of the GUI.
        /// </summary>
        /// <returns>Instance of the ActionTabControl object.</returns>
        public IActionTabControl GetActionTab()
        {
            if (phoneCTIActionTab == null)
            {
                // The style flag is read only when the tab is first built. Changing the setting
                // later keeps the existing instance.
                if (Properties.GalroliaSettings.Default.IsPeldavexStyle)
                    phoneCTIActionTab = new PeldavexActionTabControl();
                else
                    phoneCTIActionTab = new ActionTabControl();
            }
            return phoneCTIActionTab;
        }

        private IActionTabControl phoneCTIActionTab = null;
        private IServicesPanelControl servicesPanelControl = null;

        /// <summary>
        /// Returns control responsible for creation and management of ServicesPanel control of the GUI.
        /// </summary>
        /// <returns>Instance of the ServicesPanelControl object.</returns>
        public IServicesPanelControl GetServicesPanelControl()
        {
            if (servicesPanelControl == null)
            {
                // This reuses the action tab object, so both tab types must implement
                // IServicesPanelControl or the cast throws InvalidCastException. The panel and the
                // tab are the same instance.
                servicesPanelControl = (IServicesPanelControl)GetActionTab();
            }
            return servicesPanelControl;
        }

        private IStateControl phoneCTIStateControl = null;

        /// <summary>
        /// Returns control responsible for creation and management of State tab of the GUI.
        /// </summary>
        /// <returns>StateTabControl instance, key value responsible for showing or hiding tab</returns>
        public IStateControl GetStateControl()
        {
            if (phoneCTIStateControl == null)
            {
                phoneCTIStateControl = new StateControl();
            }
            return phoneCTIStateControl;
        }

        /// <summary>
        /// Returns control responsible for creation and management of Dialog tab of the GUI.
        /// </summary>
        /// <returns>DialogTabControl instance</returns>
        public IDialogControl GetDialogControl()
        {
            // Dialog and progress controls are built anew on each call, unlike the cached windows.
            return new WpfPhoneCTIDialogControl();
        }

        /// <summary>
        /// Returns control responsible for creation and management of ProgressDialog tab of the GUI.
        /// </summary>
        /// <returns>DialogTabControl instance</returns>
        public IDialogControl GetProgressDialogControl()
        {
            return new WpfPhoneCTIProgressDialogControl();
        }

        /// <summary>
        /// Returns a control for editing the group associated to a contact.
        /// </summary>
        /// <returns>IEditGroupControl instance</returns>
        public IEditGroupControl GetEditGroupControl()
        {
            return new EditGroupControl();
        }

        /// <summary>
        /// Reteurns a view for the multi purposes control of GUI
        /// </summary>
        /// <returns>IMultiControl</returns>
        public IMultiControl GetMultiControl()
        {
            if (multiControl == null)
            {
                multiControl = new MultiControl();
            }
            return multiControl;
        }

        public ICrashWindow GetCrashWindow()
        {
            if (crashWindow == null)
            {
                crashWindow = new CrashWindow();
            }
            return crashWindow;
        }

        public IMailSenderObserver GetMailProgressWindow()
        {
            return new MailSendObserverWindow();
        }

        public IAppWindow GetCTIWindow()
        {
            if (CTIWindow == null)
            {
                // As with the action tab, the style is fixed by the setting's value on the first
                // call.
                if (Properties.GalroliaSettings.Default.IsPeldavexStyle)
                    CTIWindow = new PeldavexCTIWindow();
                else
                    CTIWindow = new PhoneCTIWindow();
                    
            }
            return CTIWindow;
        }

        public ISplashScreen GetAboutScreen()
        {
            // The about screen and the splash screen are the same object.
            return GetSplashScreen();
        }

        public ICallControl GetCallControl()
        {
            if (callControl == null)
            {
                callControl = new CallWindow();
            }
            return callControl;
        }

        public ILinesWindow GetLinesWindow()
        {
            if (linesWindow == null)
            {
                linesWindow = new LinesWindow();
            }
            return linesWindow;
        }

        public ILinesControl GetLinesUC()
        {
            if (linesUC == null)
            {
                linesUC = new LinesUC();
            }
            return linesUC;
        }

        public IBrowserControl GetBrowserControl()
        {
            if (browserControl == null)
            {
                browserControl = new BrowserWindow();
            }
            return browserControl;
        }

        public IRecordPlaybackWindow GetRecordPlaybackWindow()
        {
            if (recordPlaybackWindow == null)
            {
                recordPlaybackWindow = new RecordPlaybackWindow();
            }
            return recordPlaybackWindow;
        }

        public IDisplayWindow GetDisplayWindow()
        {
            if (phoneCTIdisplayWindow == null)
            {
                phoneCTIdisplayWindow = new DisplayWindow();
            }
            return phoneCTIdisplayWindow;
        }

        public IAccConfigControl GetAccConfigControl()
        {
            return new AccConfigControl();
        }

        public ILockConfigControl GetLockConfigControl()
        {
            return new LockConfigControl();
        }

        /// <summary>
        /// The PhoneCTI controllers never ask for these (forwarding is set in the settings window)
        /// and this GUI has no such controls, so they return null.
        /// </summary>
        public IDisplayControl GetDisplayControl() { return null; }
        public IFunctionTabControl GetFunctionTab() { return null; }
        public IFwdConfigControl GetFwdConfigControl() { return null; }
        public IMultimediaControl GetMultimediaControl() { return null; }
        public IDisplay GetPhoneCallDisplay() { return null; }

        private IDisplayWindow phoneCTIdisplayWindow = null;
        private ITrayPopup trayPopupControl = null;

        public ITrayPopup GetTrayPopupControl()
        {
            if (trayPopupControl == null)
            {
                trayPopupControl = new TrayNotificationControl();
            }
            return trayPopupControl;
        }
        #endregion
    }
}
