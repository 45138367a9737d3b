/*
 * A Windows Forms dialog that edits the phone number and PIN of a CfgCtip object handed over by
 * AssignData. ShowWindow copies that object into the controls. Save validates both boxes, writes
 * them back into the same object and raises OnSettingsChangedEvent. Find Server raises
 * OnRunQualavikEvent, and the server that is picked comes back through SetQualavikData, which
 * writes its address into the object at once. A close by the user only hides the form, so one
 * instance is reused across requests.
 */
using System;
using QualaZo.Controller.ViewController.Commands;
using Galrolia.Localization.Forms;

namespace QualaZo.View.GUI.GuiDefault.AppSettings
{
    /// <summary>
    /// Settings dialog bound to a CfgCtip object supplied through AssignData; only the phone number,
    /// the PIN and the server found by "Find Server" are edited here, and the other interface
    /// members are empty stubs.
    /// </summary>
    public class FormAppSettings : LocalizableForm, QualaZo.View.ViewApi.IAppSettings, QualaZo.View.ViewApi.INotificationsWindow, QualaZo.View.ViewApi.IWindow, QualaZo.View.ViewApi.IUIControl
    {
        private QualaZo.Controller.AppSettings.CfgDatabase dbSettingsData = null;
        /// <summary>
        /// Null until AssignData runs. FillSettings and SetQualavikData then do nothing, but
        /// StoreSettings writes into it directly, so AssignData must come before Save is clicked.
        /// </summary>
        private QualaZo.Controller.AppSettings.CfgCtip settingsData = null;

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Label labelIpAddress;
        private System.Windows.Forms.Label labelPhoneNumber;
        private System.Windows.Forms.TextBox textBoxPinCode;
        private System.Windows.Forms.Label labelPinCode;
        public System.Windows.Forms.TextBox textBoxPhoneNumber;
        private System.Windows.Forms.Button buttonFindServer;
        private System.Windows.Forms.GroupBox groupBox1;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Raised by Save only after both values are stored, so handlers can read the new phone
        /// number and PIN from the CfgCtip object.
        /// </summary>
        public event EventHandler OnSettingsChangedEvent;
        public event EventHandler OnVOIPConnectEvent;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<bool>> OnVOIPConnectClickEvent;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<bool>> OnVOIPTestEcho;
        public event EventHandler OnRunQualavikEvent;
        public event EventHandler OnShowManualEvent;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<System.Collections.Generic.List<View.GUI.GUIPhoneCTI.Special.SpecialWindow>>> OnCloseSpecialWindowsRequest;

        /// <summary>
        /// The dispatcher of the thread that made the form (the UI thread).
        /// </summary>
        public System.Windows.Threading.Dispatcher DispatcherObject
        {
            get;
            set;
        }

        public FormAppSettings()
        {
            InitializeComponent();
            // Dispatcher.CurrentDispatcher belongs to the calling thread, so the form must be
            // built on the thread that will own its window.
            DispatcherObject = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Runs on every show and overwrites the boxes, so edits left from a cancelled earlier
        /// session are discarded.
        /// </summary>
        private void FillSettings()
        {
            if (settingsData != null)
            {
                textBoxPhoneNumber.Text = settingsData.PhoneNumber;
                textBoxPinCode.Text = settingsData.Pin;
                labelIpAddress.Text = Galrolia.Localization.I18N._("IP Address") + ": " + settingsData.IpAddress;
            }
        }

        /// <summary>
        /// Reads the application settings, not settingsData, so the result can differ from what
        /// this dialog last stored until something persists it. Clone returns object, hence the
        /// cast.
        /// </summary>
        public String GetPhoneNumber()
        {
            return (string)Properties.GalroliaSettings.Default.PhoneNumber.Clone();   // Get user data from settings
        }

        /// <summary>
        /// On a failed check nothing is written and false is returned, which keeps the dialog open
        /// because buttonSave_Click closes only on true.
        /// </summary>
        private bool StoreSettings()
        {
            bool success = false;

            if (CheckNetPage())
            {
                settingsData.PhoneNumber = textBoxPhoneNumber.Text;
                settingsData.Pin = textBoxPinCode.Text;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// The PIN is checked only if the phone number passed, so at most one message appears and
        /// focus goes to the first empty box. For example, with both boxes empty only the
        /// phone-number message is shown. Only the length is tested, so a box holding spaces
        /// passes. Returns true when no box was flagged.
        /// </summary>
        private bool CheckNetPage()
        {
            String message = null;
            System.Windows.Forms.Control focusPlacement = null;

            if (textBoxPhoneNumber.Text.Length == 0)
            {
                focusPlacement = textBoxPhoneNumber;
                message = Galrolia.Localization.I18N._("Phnone number cannot be empty!");
            }

            if (focusPlacement == null)
            {
                if (textBoxPinCode.Text.Length == 0)
                {
                    focusPlacement = textBoxPinCode;
                    message = Galrolia.Localization.I18N._("Pin code cannot be empty!");
                }
            }

            if (message != null)
            {
                System.Windows.Forms.MessageBox.Show(message);
                QualaZo_II.log4net.CLogger.WriteLog(QualaZo_II.log4net.ELogLevel.ERROR, message);
                // message and focusPlacement are always set together, so focusPlacement is not
                // null here.
                focusPlacement.Focus();
            }

            return focusPlacement == null;
        }


        /// <summary>
        /// Method called every time when the window should be shown
        /// </summary>
        /// <param name="dialogMode"></param>
        public void ShowWindow(bool dialogMode)
        {
            FillSettings();

            if (dialogMode == true)
            {
                ShowDialog();
            }
            else
            {
                // Show on a form that is already visible changes nothing, so Focus brings a reused
                // instance to the front.
                Show();
                Focus();
            }
        }

        /// <summary>
        /// Save button was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (StoreSettings())
            {
                // The event fires before Close, so handlers run while the form is still shown.
                DoOnSettingsChanged();
                Close();
            }
        }

        /// <summary>
        /// Close button was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();    // Close window
        }

        private void labelPinCode_Click(object sender, EventArgs e)
        {

        }

        private void buttonFindServer_Click(object sender, EventArgs e)
        {
            DoOnRunQualavikEvent();
        }

        private void DoOnSettingsChanged()
        {
            // With no subscribers the delegate is null, and invoking it would throw.
            if (OnSettingsChangedEvent != null)
            {
                OnSettingsChangedEvent(this, new EventArgs());
            }
        }

        private void DoOnRunQualavikEvent()
        {
            if (OnRunQualavikEvent != null)
            {
                OnRunQualavikEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Takes the address of the server the user picked (null when none was picked).
        /// </summary>
        public void SetQualavikData(QualaZo.QUALAVIK.Control.USRv1 usrData)
        {
            // The address goes straight into settingsData, so it stays even if the user then
            // cancels. A null usrData, meaning no server was picked, or a missing settings object
            // leaves both the object and the label unchanged.
            if (usrData != null && settingsData != null)
            {
                settingsData.IpAddress = usrData.IPAddress;
                labelIpAddress.Text = Galrolia.Localization.I18N._("IP Address") + ": " + usrData.IPAddress;
            }
        }

        /// <summary>
        /// Only the references are stored. The controls are filled on the next ShowWindow, so
        /// calling this while the form is visible does not refresh it.
        /// </summary>
        public void AssignData(Controller.AppSettings.CfgCtip settings, Controller.AppSettings.CfgDatabase dbSettings)
        {
            this.settingsData = settings;
            this.dbSettingsData = dbSettings;
        }


        #region Unused methods

        public void ServiceAdded(SeldaRix.Data.Contact cb)
        {
        }

        public void ServiceRemoved(SeldaRix.Data.Contact cb)
        {
        }

        /// <summary>
        /// These accessors drop every subscription, so handlers attached to these events never run.
        /// </summary>
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.Contact>> OnRemoveService { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.Contact>> OnConfigureService { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Model.ModelApi.Services.EServices, PrivaTia.WPF.Tools.Position>> OnAddService { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventArgs<int>> OnShutdown { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.XMPPAccount>> OnXMPPAccountEdit { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.XMPPAccount>> OnXMPPAccountDelete { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.XMPPAccount>> OnXMPPAccountLogin { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.XMPPAccount>> OnXMPPAccountLogout { add { } remove { } }

        public event EventHandler OnRefreshSettings { add { } remove { } }

        public event EventHandler OnChangePassword { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventArgs<Nullable<Controller.Model.SfxController.ERingType>>> OnStartPlayTestRing { add { } remove { } }

        public event EventHandler<QualaZo_II.Tools.DataEventArgs<float>> OnTestRingVolumeChange { add { } remove { } }

        public event EventHandler OnNoSettingsChangeEvent { add { } remove { } }

        public event EventHandler OnCancelLogging { add { } remove { } }

        public event EventHandler OnDefaultSettings { add { } remove { } }

        public event EventHandler OnGoToWebCTI { add { } remove { } }

        public event EventHandler OnPasswordRemind { add { } remove { } }

        /// <summary>
        /// These properties only hold what callers set; nothing in this form reads them.
        /// </summary>
        public bool MultimediaAvailbe
        {
            get;
            set;
        }

        public bool AudioActive
        {
            get;
            set;
        }

        public System.Windows.Visibility VoipSettingsVisible
        {
            get;
            set;
        }

        public System.Collections.Generic.Dictionary<string, string> DictionariesList
        {
            get;
            set;
        }

        public void RestoreState()
        { }

        public void LockState(bool block)
        { }

        /// <summary>
        /// This form has one page, so the page type and hidetabs change nothing; the result is
        /// always null.
        /// </summary>
        public bool? ShowSettings(bool dialogMode, SettingsType settingsType)
        {
            ShowWindow(dialogMode);
            return null;
        }

        public bool? ShowSettings(bool dialogMode, SettingsType settingsType, bool hidetabs)
        {
            return ShowSettings(dialogMode, settingsType);
        }

        public void SaveLogData(string login, string password, string ip)
        { }

        public void AddMessage(string message, Controller.ViewController.EMessageType type, Controller.ViewController.EMsgSource errorType)
        { }

        public void Clear()
        { }

        public void DefaultAllSettings()
        { }

        public void RefreshXMPPAccounts()
        { }

        public void SetSIPError(string text, bool error)
        { }

        #endregion

        /// <summary>
        /// The form is made once and shown again on every settings request, so closing it by the
        /// user only hides it.
        /// </summary>
        protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            // Other close reasons, such as application exit or a Windows shutdown, are not
            // cancelled and close the form normally.
            if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            // The base call still runs when the close was cancelled, so FormClosing subscribers
            // see the event with Cancel set.
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both text boxes have MaxLength 4, which limits typed input to four characters but not
        /// text set by FillSettings. PasswordChar masks the PIN, and AcceptButton makes Enter act
        /// as Save.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonFindServer = new System.Windows.Forms.Button();
            this.textBoxPinCode = new System.Windows.Forms.TextBox();
            this.labelPinCode = new System.Windows.Forms.Label();
            this.textBoxPhoneNumber = new System.Windows.Forms.TextBox();
            this.labelPhoneNumber = new System.Windows.Forms.Label();
            this.labelIpAddress = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(187, 185);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(106, 185);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 0;
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonFindServer
            // 
            this.buttonFindServer.Location = new System.Drawing.Point(16, 124);
            this.buttonFindServer.Name = "buttonFindServer";
            this.buttonFindServer.Size = new System.Drawing.Size(133, 23);
            this.buttonFindServer.TabIndex = 5;
            this.buttonFindServer.Text = "Find Server";
            this.buttonFindServer.UseVisualStyleBackColor = true;
            this.buttonFindServer.Click += new System.EventHandler(this.buttonFindServer_Click);
            // 
            // textBoxPinCode
            // 
            this.textBoxPinCode.Location = new System.Drawing.Point(114, 52);
            this.textBoxPinCode.MaxLength = 4;
            this.textBoxPinCode.Name = "textBoxPinCode";
            this.textBoxPinCode.PasswordChar = '*';
            this.textBoxPinCode.Size = new System.Drawing.Size(68, 20);
            this.textBoxPinCode.TabIndex = 1;
            // 
            // labelPinCode
            // 
            this.labelPinCode.AutoSize = true;
            this.labelPinCode.Location = new System.Drawing.Point(13, 55);
            this.labelPinCode.Name = "labelPinCode";
            this.labelPinCode.Size = new System.Drawing.Size(25, 13);
            this.labelPinCode.TabIndex = 4;
            this.labelPinCode.Text = "PIN";
            this.labelPinCode.Click += new System.EventHandler(this.labelPinCode_Click);
            // 
            // textBoxPhoneNumber
            // 
            this.textBoxPhoneNumber.Location = new System.Drawing.Point(114, 20);
            this.textBoxPhoneNumber.MaxLength = 4;
            this.textBoxPhoneNumber.Name = "textBoxPhoneNumber";
            this.textBoxPhoneNumber.Size = new System.Drawing.Size(68, 20);
            this.textBoxPhoneNumber.TabIndex = 0;
            // 
            // labelPhoneNumber
            // 
            this.labelPhoneNumber.AutoSize = true;
            this.labelPhoneNumber.Location = new System.Drawing.Point(13, 23);
            this.labelPhoneNumber.Name = "labelPhoneNumber";
            this.labelPhoneNumber.Size = new System.Drawing.Size(76, 13);
            this.labelPhoneNumber.TabIndex = 1;
            this.labelPhoneNumber.Text = "Phone number";
            // 
            // labelIpAddress
            // 
            this.labelIpAddress.AutoSize = true;
            this.labelIpAddress.Location = new System.Drawing.Point(13, 91);
            this.labelIpAddress.Name = "labelIpAddress";
            this.labelIpAddress.Size = new System.Drawing.Size(58, 13);
            this.labelIpAddress.TabIndex = 0;
            this.labelIpAddress.Text = "IP Address";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonFindServer);
            this.groupBox1.Controls.Add(this.labelPhoneNumber);
            this.groupBox1.Controls.Add(this.textBoxPinCode);
            this.groupBox1.Controls.Add(this.labelIpAddress);
            this.groupBox1.Controls.Add(this.textBoxPhoneNumber);
            this.groupBox1.Controls.Add(this.labelPinCode);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(250, 157);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            // 
            // FormAppSettings
            // 
            this.AcceptButton = this.buttonSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(274, 219);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormAppSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
