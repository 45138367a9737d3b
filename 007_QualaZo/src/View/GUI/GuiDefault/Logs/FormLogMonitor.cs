/*
 * Shows log and connection events as text lines and also writes them to a log file. Every
 * ILogMonitor callback except UpdateConnState and ChangeTitle formats a line and passes it to
 * AddLine. AddLine appends the line to the file under a static lock, then queues it onto the text
 * box with BeginInvoke, so callers may be on any thread. The Send button raises OnSendFrameRequest
 * with the typed frame. A user close hides the window, so the same instance keeps receiving items.
 */
using System;
using System.IO;
using Galrolia.Localization.Forms;
using QualaZo.Main;
using QualaZo.Model.Logs;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Tracing;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi;

namespace QualaZo.View.GUI.GuiDefault.Logs
{
    /// <summary>
    /// Log window: every item handed to it is shown as a line and appended to LogFileName in the
    /// settings folder (the crash report attaches that file). A frame typed in the bottom box is
    /// handed on through OnSendFrameRequest. Closing only hides the window.
    /// </summary>
    public class FormLogMonitor : LocalizableForm, ILogMonitor
    {
        /// <summary>
        /// The name is joined to App.RootConfigPath with no separator, so that path must end with
        /// one.
        /// </summary>
        public const string LogFileName = "QualaZoCtip2.log";

        /// <summary>
        /// Static, so all instances share one lock and their writes to the file do not interleave
        /// within this process.
        /// </summary>
        private static readonly object fileLock = new object();

        private System.Windows.Forms.TextBox textBoxLog;
        private System.Windows.Forms.TextBox textBoxFrame;
        private System.Windows.Forms.Button buttonSend;
        private System.Windows.Forms.Label labelState;

        public event EventHandler<DataEventArgs<String>> OnSendFrameRequest;

        public FormLogMonitor()
        {
            InitializeComponent();
            // The handle is made here, on the UI thread, so lines from other threads can always be
            // marshalled with BeginInvoke.
            CreateHandle();
        }

        #region ILogMonitor

        public void ConnectionOpened(Object sender, DataEventArgs<ConnectionOpened> arg)
        {
            AddLine(String.Format("Connection opened {0}:{1}", arg.Data.Host, arg.Data.Port));
        }

        public void ConnectionClosed(Object sender, DataEventArgs<ConnectionClosed> arg)
        {
            AddLine("Connection closed");
        }

        public void Error(Object sender, DataEventArgs<IError> arg)
        {
            AddLine("Error: " + arg.Data);
        }

        public void UpdateConnState(IAppStateItem item)
        {
            // Only the label changes; the state is not written to the file.
            BeginInvoke((Action)delegate { labelState.Text = "State: " + item.AppState; });
        }

        public void Log(Object sender, DataEventArgs<ILogItem> item)
        {
            // A Date of 14:03:07.250 gives a line like "14:03:07.250 Type: message".
            AddLine(String.Format("{0:HH:mm:ss.fff} {1}: {2}", item.Data.Date, item.Data.Type, item.Data.Message));
        }

        public void Log(Object sender, DataEventArgs<IXMPPLogItem> item)
        {
            AddLine(String.Format("{0:HH:mm:ss.fff} {1}: {2}", item.Data.Date, item.Data.Type, item.Data.Message));
        }

        public void Log(Object sender, DataEventArgs<IVOIPLogItem> item)
        {
            // VoIP items are stamped with DateTime.Now when they arrive and tagged "VoIP" plus
            // their level.
            AddLine(String.Format("{0:HH:mm:ss.fff} VoIP {1}: {2}", DateTime.Now, item.Data.Level, item.Data.Message));
        }

        public void ChangeTitle(String sTitle)
        {
            Text = sTitle;
        }

        #endregion

        #region IWindow

        public void ShowWindow(bool dialogMode)
        {
            if (dialogMode)
            {
                ShowDialog();
            }
            else
            {
                Show();
                Activate();
            }
        }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        #endregion

        private void AddLine(string line)
        {
            // Only IOException is caught, so a locked file still lets the line reach the screen.
            // Other exceptions, such as UnauthorizedAccessException, propagate and the line is not
            // shown.
            lock (fileLock)
            {
                try
                {
                    File.AppendAllText(App.RootConfigPath + LogFileName, line + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
            // This needs the window handle, which the constructor creates.
            BeginInvoke((Action)delegate { textBoxLog.AppendText(line + Environment.NewLine); });
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            // Nothing is sent when no one subscribes or the box is empty.
            if (OnSendFrameRequest != null && textBoxFrame.Text.Length > 0)
            {
                OnSendFrameRequest(this, new DataEventArgs<string>(textBoxFrame.Text));
            }
        }

        protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            // Hidden, not disposed: the controller keeps sending log items to this instance.
            if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                // Only a close by the user is cancelled; application exit or Windows shutdown
                // still closes the form.
                e.Cancel = true;
                Hide();
            }
            // The base call still raises FormClosing for subscribers, with Cancel already set.
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Docked controls are laid out from the last added to the first. The Fill text box is
        /// added first, so it takes the space left after the label, frame box and button.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.textBoxFrame = new System.Windows.Forms.TextBox();
            this.buttonSend = new System.Windows.Forms.Button();
            this.labelState = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelState
            // 
            this.labelState.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelState.Name = "labelState";
            this.labelState.Size = new System.Drawing.Size(600, 20);
            // 
            // textBoxLog
            // 
            this.textBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.ReadOnly = true;
            this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxLog.WordWrap = false;
            // 
            // textBoxFrame
            // 
            this.textBoxFrame.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.textBoxFrame.Name = "textBoxFrame";
            // 
            // buttonSend
            // 
            this.buttonSend.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Text = "Send";
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // FormLogMonitor
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(this.textBoxLog);
            this.Controls.Add(this.labelState);
            this.Controls.Add(this.textBoxFrame);
            this.Controls.Add(this.buttonSend);
            this.Name = "FormLogMonitor";
            this.Text = "Log";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
