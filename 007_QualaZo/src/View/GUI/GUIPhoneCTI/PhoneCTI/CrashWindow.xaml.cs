/*
 * Crash and error-report window that gathers diagnostic text (machine details, a call stack, two
 * log files and a process list) into bindable properties and lets the user send or dismiss it. A
 * caller runs the three-argument ShowWindow, which stores the mode and the exception's stack trace
 * and then calls the one-argument ShowWindow. That overload fills the properties and shows the
 * window. Closing only hides the window, so one instance is reused across showings. The Send
 * button raises OnSendEmailRequest with the report-mode flag before hiding.
 */
using System;
using System.Net.Mail;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Galrolia.Localization;
using QualaZo.Main;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.GUI.GuiDefault.Logs;
using QualaZo.View.ViewApi;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Mail;
using QualaZo.QualaZo_II.Tools;
using System.IO;


namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public partial class CrashWindow : SpecialWindow, ICrashWindow
    {
        /// <summary>
        /// Set by the three-argument ShowWindow and read later, both when choosing the call stack
        /// and when raising the send event.
        /// </summary>
        private bool isReportModeEnabled = false;
        /// <summary>
        /// Stack trace of the last exception passed in, or empty when that exception was null; used
        /// only outside report mode.
        /// </summary>
        private string exceptionCallStack = "";

        #region Properties

        public string OptionalEmail
        {
            get
            {
                return (string)GetValue(OptionalEmailProperty);
            }
            set
            {
                this.SetValue(OptionalEmailProperty, value);
            }
        }

        public string ErrorMessageText
        {
            get
            {
                return PART_ErrorMessage.Text;
            }
            set
            {
                PART_ErrorMessage.Text = value;
            }
        }

        public string GeneralInfo
        {
            get
            {
                return (string)GetValue(GeneralInfoProperty);
            }
            set
            {
                SetValue(GeneralInfoProperty, value);
            }
        }

        public string CallStackInfo
        {
            get
            {
                return (string)GetValue(CallStackInfoProperty);
            }
            set
            {
                SetValue(CallStackInfoProperty, value);
            }
        }

        public string ProcessesInfo
        {
            get
            {
                return (string)GetValue(ProcessesInfoProperty);
            }
            set
            {
                SetValue(ProcessesInfoProperty, value);
            }
        }

        public string Ctip2LogInfo
        {
            get
            {
                return (string)GetValue(Ctip2LogInfoProperty);
            }
            set
            {
                SetValue(Ctip2LogInfoProperty, value);
            }
        }

        public string AppLogInfo
        {
            get
            {
                return (string)GetValue(AppLogInfoProperty);
            }
            set
            {
                SetValue(AppLogInfoProperty, value);
            }
        }


        /// <summary>
        /// Defaults to an empty string; ShowWindow clears it again before each showing so an
        /// address typed earlier is not kept.
        /// </summary>
        public static DependencyProperty OptionalEmailProperty = DependencyProperty.Register("OptionalEmail", typeof(string), typeof(CrashWindow), new PropertyMetadata(""));

        public static DependencyProperty GeneralInfoProperty = DependencyProperty.Register("GeneralInfo", typeof(string), typeof(CrashWindow), new PropertyMetadata(""));

        public static DependencyProperty CallStackInfoProperty = DependencyProperty.Register("CallStackInfo", typeof(string), typeof(CrashWindow), new PropertyMetadata(""));

        public static DependencyProperty ProcessesInfoProperty = DependencyProperty.Register("ProcessesInfo", typeof(string), typeof(CrashWindow), new PropertyMetadata(""));

        public static DependencyProperty Ctip2LogInfoProperty = DependencyProperty.Register("Ctip2LogInfo", typeof(string), typeof(CrashWindow), new PropertyMetadata(""));

        public static DependencyProperty AppLogInfoProperty = DependencyProperty.Register("AppLogInfo", typeof(string), typeof(CrashWindow), new PropertyMetadata(""));

        #endregion

        public CrashWindow()
        {
            InitializeComponent();

            // Every close request, including the title-bar button, goes through
            // CrashWindow_Closing.
            Closing += new System.ComponentModel.CancelEventHandler(CrashWindow_Closing);
        }

        private void CrashWindow_Closing(object sender, CancelEventArgs e)
        {
            CloseWindow();

            // Cancelling turns the close into a hide, so the window object survives and ShowWindow
            // can show it again.
            e.Cancel = true;
        }

        public bool Visible
        {
            get
            {
                return IsVisible;
            }
            set
            {
                // True makes the window visible, and false maps to Hidden rather than Collapsed.
                if (value)
                {
                    Visibility = Visibility.Visible;
                }
                else
                {
                    Visibility = Visibility.Hidden;
                }
            }
        }

        public void ShowWindow(bool isDialog, Exception error, bool isReportMode)
        {
            // Both fields must be set before the inner ShowWindow runs, because it reads them when
            // filling CallStackInfo.
            isReportModeEnabled = isReportMode;

            exceptionCallStack = error != null ? error.StackTrace : "";

            Title = isReportMode ? I18N._("Send Error Report") : I18N._("Error Occurred");

            PART_MainLabel.Text = isReportMode ? I18N._("Use this window only if you notice a problem with the application.") : I18N._("Application has crashed and will be closed. We are sorry for the inconvenience.");

            // In report mode the message block is collapsed, though its text is still assigned
            // below; that text is empty when error is null.
            PART_ErrorMessage.Visibility = isReportMode ? Visibility.Collapsed : Visibility.Visible;
            ErrorMessageText = error != null ? error.Message : "";

            ShowWindow(isDialog);
        }

        /// <summary>
        /// Reads the file named by FormLogMonitor.LogFileName under App.RootConfigPath; any
        /// failure, such as a missing file, is swallowed and yields an empty string.
        /// </summary>
        private string GetCtip2Log()
        {
            string ctip2Logs = "";

            try
            {
                ctip2Logs = System.IO.File.ReadAllText(App.RootConfigPath + FormLogMonitor.LogFileName);
            }
            catch
            {
            }

            return ctip2Logs;
        }

        /// <summary>
        /// Same pattern as GetCtip2Log, but for the file named by CLogger.LogFileName.
        /// </summary>
        private string GetAppLog()
        {
            string appLogs = "";

            try
            {
                appLogs = System.IO.File.ReadAllText(App.RootConfigPath + CLogger.LogFileName);
            }
            catch
            {
            }

            return appLogs;
        }
        
        public void ShowWindow(bool dialogMode)
        {

            // Scans the application's open windows; if none is a CrashWindow, the method returns
            // without resetting or showing anything.
            bool isCrashWindowAllReadyExists = false;

            foreach (Window w in Application.Current.Windows)
            {
                if (w is CrashWindow)
                {
                    isCrashWindowAllReadyExists = true;
                }
            }

            if (isCrashWindowAllReadyExists == false)
            {
                return;
            }

            // Clears user input left from a previous showing, since the hidden instance is reused.
            OptionalEmail = "";
            Message = "";

            PART_TabControl.SelectedIndex = 0;
            PART_ReportDetailsExpander.IsExpanded = false;
            
            GeneralInfo = MailGenerator.GetMachineDeatails();

            // Report mode has no exception, so the stack comes from MailGenerator; otherwise the
            // stored exception trace is used, which is empty when the caller passed a null error.
            CallStackInfo = isReportModeEnabled ? MailGenerator.GetStackTrace() : exceptionCallStack;

            Ctip2LogInfo = GetCtip2Log();

            AppLogInfo = GetAppLog();

            ProcessesInfo = MailGenerator.GetProcesses();

            // WPF's ShowDialog throws on a window that is already visible, so a visible window is
            // only shown and focused; otherwise dialog mode opens it modally.
            if (dialogMode == false || IsVisible)
            {
                Show();

                Focus();
            }
            else
            {
                ShowDialog();
            }
        }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            // The event carries the report-mode flag so a subscriber can tell a user report from a
            // crash report; the window hides whether or not anyone is subscribed.
            if (SendEmailRequest != null)
            {
                SendEmailRequest(this, new DataEventArgs<bool>(isReportModeEnabled));
            }

            CloseWindow();
        }

        private void CloseWindow()
        {
            Hide();
        }

        public string Message
        {
            get
            {
                return textBox.Text;
            }
            set
            {
                textBox.Text = value;
            }
        }

        /// <summary>
        /// Private event behind the public OnSendEmailRequest accessors; only SendButton_Click
        /// raises it.
        /// </summary>
        private event EventHandler<DataEventArgs<bool>> SendEmailRequest;
        public event EventHandler<DataEventArgs<bool>> OnSendEmailRequest
        {
            add
            {
                SendEmailRequest += value;
            }
            remove
            {
                SendEmailRequest -= value;
            }
        }
    }
}
