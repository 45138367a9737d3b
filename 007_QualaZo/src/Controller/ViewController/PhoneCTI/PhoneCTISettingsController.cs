/*
 * Connects the PhoneCTI settings window to the stored application settings. It copies
 * Settings.Default into a CfgCtip edit buffer, gives that buffer to the window, and on
 * confirmation checks it and writes it back field by field, then saves and reconnects SIP when
 * needed. Window events become commands from the CommandFactory for XMPP accounts, web CTI tokens,
 * test rings, echo tests, dialogs and shutdown. Service contacts removed in the window are queued
 * and only sent to the database when the configuration is saved. ShowSettings has to run before a
 * save, because it reloads the buffer and creates the pending service lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.View.ViewApi;
using QualaZo.Properties;
using QualaZo.View.GUI.GUIPhoneCTI.AppSettings;
using QualaZo.Controller.AppSettings;
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Services;
using SeldaRix.Data;
using PrivaTia.WPF.Tools;
using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;
using QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.Controller.Model;
using System.Windows.Threading;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using System.Windows;
using QualaZo.QUALAVIK.View;
using QualaZo.QUALAVIK.Control;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Controller.ViewController;
using QualaZo.View.GUI;
using QualaZo.Controller.Model.XMPPControllerCommands;
using System.Diagnostics;
using QualaZo.Controller.ViewController.Dialogs;
using Galrolia.Localization;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.PhoneCTI;
using QualaZo.Controller.ViewController.AppSettingsControllerCommands;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Controller.Model.SfxController;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using Settings = QualaZo.Properties.GalroliaSettings;
using PAppSettings = QualaZo.View.GUI.GUIPhoneCTI.AppSettings.AppSettings;
using SetServiceCmd = QualaZo.Controller.ViewController.Commands.PhoneCTI.SetServiceCmd;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    /// <summary>
    /// Serves as the settings controller and observes contact-button additions and removals, so the
    /// window's service list follows the services group. The window is typed as IAppSettings, but
    /// several members cast it to PAppSettings, so they only work with that concrete window.
    /// </summary>
    class PhoneCTISettingsController : IAppSettingsController, IAppSettingsControllerElement, ICBAddAndRemoveObserver
    {
        public event EventHandler OnCloseSettings;
        /// <summary>
        /// Clone taken when an existing XMPP account is opened for editing, or null when a new
        /// account is being created. XMPPEditAccount_OnResult reads it to choose between logging
        /// the old session out and in again, or a first login.
        /// </summary>
        private XMPPAccount xmppaccount_before_edit;
        private IAppSettings control = null;
        /// <summary>
        /// Edit buffer shared with the window. LoadSettings or LoadDefaultSettings fill it,
        /// AssignData hands it to the window for editing, and control_OnSettingsChangedEvent
        /// compares it with Settings.Default and copies it back.
        /// </summary>
        private CfgCtip settings = new CfgCtip();
        private AppConfiguration appSettings = new AppConfiguration();
        private CommandFactory commandFactory = null;
        /// <summary>
        /// Reads and writes the user object held by the window. The as-cast gives null when control
        /// is not a PAppSettings, so any access then throws a NullReferenceException.
        /// </summary>
        public AppUser AppUser { get { return (control as PAppSettings).AppUser; } set { (control as PAppSettings).AppUser = value; } }

        /// <summary>
        /// Last connection state reported by CTIController. It is written only through the window's
        /// dispatcher and read by control_OnGoToWebCTI to decide whether a web token may be
        /// requested.
        /// </summary>
        private bool IsConnectedToServer = false;
        /// <summary>
        /// Stores the window and the factory and attaches the service handlers first. It then
        /// subscribes to the window events and to three outside sources: property changes of
        /// Settings.Default, the static CTIController connection event, and SIP registration
        /// changes.
        /// </summary>
        internal PhoneCTISettingsController(IAppSettings window, CommandFactory commandFactory)
        {
            control = window;
            this.commandFactory = commandFactory;
            InitServices();
            control.OnRunQualavikEvent += new EventHandler(control_OnRunQualavikEvent);
            control.OnSettingsChangedEvent += new EventHandler(control_OnSettingsChangedEvent);
            control.OnVOIPConnectEvent += new EventHandler(control_OnVOIPConnectEvent);
            control.OnVOIPTestEcho += new EventHandler<DataEventArgs<bool>>(control_OnVOIPTestEcho);
            control.OnVOIPConnectClickEvent += new EventHandler<DataEventArgs<bool>>(control_OnVOIPConnectClickEvent);
            control.OnNoSettingsChangeEvent += new EventHandler(control_OnNoSettingsChangeEvent);
            control.OnCancelLogging += new EventHandler(control_OnCancelLogging);
            control.OnDefaultSettings += new EventHandler(control_OnDefaultSettings);
            control.OnShutdown += new EventHandler<DataEventArgs<int>>(control_OnShutdown);
            control.OnShowManualEvent += new EventHandler(control_OnShowManualEvent);
            control.OnChangePassword += new EventHandler(control_OnChangePassword);
            control.OnGoToWebCTI += new EventHandler(control_OnGoToWebCTI);
            control.OnXMPPAccountEdit += new EventHandler<DataEventArgs<XMPPAccount>>(control_OnXMPPAccountEdit);
            control.OnXMPPAccountDelete += new EventHandler<DataEventArgs<XMPPAccount>>(control_OnXMPPAccountDelete);
            control.OnXMPPAccountLogin += new EventHandler<DataEventArgs<XMPPAccount>>(control_OnXMPPAccountLogin);
            control.OnXMPPAccountLogout += new EventHandler<DataEventArgs<XMPPAccount>>(control_OnXMPPAccountLogout);
            control.OnRefreshSettings += new EventHandler(control_OnRefreshSettings);
            control.OnPasswordRemind += new EventHandler(control_OnPasswordRemind);
            control.OnStartPlayTestRing += new EventHandler<DataEventArgs<ERingType?>>(control_OnStartPlayTestRing);
            control.OnTestRingVolumeChange += new EventHandler<DataEventArgs<float>>(control_OnTestRingVolumeChange);
            control.OnCloseSpecialWindowsRequest += new EventHandler<DataEventArgs<List<SpecialWindow>>>(control_OnCloseSpecialWindowsRequest);
            Settings.Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);
            CTIController.OnConnectedChange += new EventHandler<DataEventArgs<bool>>(CTIController_OnConnectedChange);
            commandFactory.SIPFactory.OnRegisterStateChange += new EventHandler(SIPFactory_OnRegisterStateChange);
        }

        /// <summary>
        /// Stores the VoIP on/off choice in Settings.Default and saves it at once, bypassing the
        /// edit buffer. It then reconnects SIP, so the toggle takes effect without saving the other
        /// edited settings.
        /// </summary>
        private void control_OnVOIPConnectClickEvent(object sender, DataEventArgs<bool> e)
        {
            Settings.Default.IsUsingVOIP = e.Data;
            Settings.Default.Save();
            commandFactory.SIPFactory.Reconnect();
        }

        /// <summary>
        /// The sender is expected to be the echo ToggleButton. Turning it on starts the echo test
        /// and sets the button's checked state to what TestEcho returns, so a test that fails to
        /// start leaves the button unchecked. Turning it off stops the test.
        /// </summary>
        private void control_OnVOIPTestEcho(object sender, DataEventArgs<bool> e)
        {
            if (e.Data)
            {
                (sender as ToggleButton).IsChecked = commandFactory.SIPFactory.TestEcho();
            }
            else
            {
                commandFactory.SIPFactory.StopTestEcho();
            }
        }

        /// <summary>
        /// Copies the VoIP login, password, server, port and alternative-address flag from the edit
        /// buffer into Settings.Default, switches VoIP on and reconnects SIP. The connect button
        /// therefore works with the values typed in the window even before the settings are saved.
        /// No Save call is made here, so these values reach storage only with a later save.
        /// </summary>
        void control_OnVOIPConnectEvent(object sender, EventArgs e)
        {
            Settings.Default.VOIPLogin = settings.VOIPLogin;
            Settings.Default.VOIPPassword = settings.VOIPPassword;
            Settings.Default.VOIPServerIP = settings.VOIPServerIP;
            Settings.Default.VOIPServerPort = settings.VOIPServerPort;
            Settings.Default.IsUsingVOIP = true;
            Settings.Default.UseAlternativeVoIPAddress = settings.UseAlternativeVoIPAddress;
            commandFactory.SIPFactory.Reconnect();
        }

        /// <summary>
        /// Turns a SIP registration change into a localized status line in the window log. Only a
        /// SIPhone.Wrapper.SIPAccount sender is inspected. For any other sender, formatted stays
        /// empty and an empty information message is still added.
        /// </summary>
        private void SIPFactory_OnRegisterStateChange(object sender, EventArgs e)
        {
            string formatted = string.Empty;
            
            if (sender is SIPhone.Wrapper.SIPAccount)
            {
                AccountInfo info = (sender as SIPhone.Wrapper.SIPAccount).getInfo();
                // Only TRYING and OK get their own text. The listed failure codes and every
                // unlisted status share the default branch, so UNAUTHORIZED, SERVICE_UNAVAILABLE
                // or any other code all show "Login error".
                switch (info.regStatus)
                {
                    case (pjsip_status_code.PJSIP_SC_TRYING):
                        formatted = I18N._("Trying to connect");
                        break;
                    case (pjsip_status_code.PJSIP_SC_OK):
                        formatted = I18N._("Connected");
                        break;
                    case (pjsip_status_code.PJSIP_SC_BAD_REQUEST):
                    case (pjsip_status_code.PJSIP_SC_UNAUTHORIZED):
                    case (pjsip_status_code.PJSIP_SC_FORBIDDEN):
                    case (pjsip_status_code.PJSIP_SC_NOT_FOUND):
                    case (pjsip_status_code.PJSIP_SC_METHOD_NOT_ALLOWED):
                    case (pjsip_status_code.PJSIP_SC_NOT_ACCEPTABLE):
                    case (pjsip_status_code.PJSIP_SC_PROXY_AUTHENTICATION_REQUIRED):
                    case (pjsip_status_code.PJSIP_SC_REQUEST_TIMEOUT):
                    case (pjsip_status_code.PJSIP_SC_GONE):
                    case (pjsip_status_code.PJSIP_SC_SERVICE_UNAVAILABLE):
                    case (pjsip_status_code.PJSIP_SC_SERVER_TIMEOUT):
                    case (pjsip_status_code.PJSIP_SC_DECLINE):
                    case (pjsip_status_code.PJSIP_SC_DOES_NOT_EXIST_ANYWHERE):
                    case (pjsip_status_code.PJSIP_SC_NOT_ACCEPTABLE_ANYWHERE):
                    default:
                        formatted = I18N._("Login error");
                        break;
                }
            }
            // The message is tagged as LOGGING information, whatever the registration result was.
            control.AddMessage(formatted, EMessageType.Information, EMsgSource.LOGGING);
        }

        /// <summary>
        /// Reopening reloads the buffer from Settings.Default and resets the pending service lists,
        /// so unsaved edits in the window are discarded.
        /// </summary>
        void control_OnRefreshSettings(object sender, EventArgs e)
        {
            ShowWindow(true);
        }

        /// <summary>
        /// Passes the account to the XMPP logout command. This is also called with a null sender
        /// after a delete and when an edited account must be logged in again.
        /// </summary>
        void control_OnXMPPAccountLogout(object sender, DataEventArgs<XMPPAccount> e)
        {
            XMPPLogoutCmd cmd = commandFactory.XMPPControllerCommandsFactory.GetXMPPLogoutCmd();
            cmd.Param = e.Data;
            cmd.Execute();   
        }

        /// <summary>
        /// Passes the account to the XMPP login command. XMPPEditAccount_OnResult also calls it
        /// directly for new and changed accounts.
        /// </summary>
        void control_OnXMPPAccountLogin(object sender, DataEventArgs<XMPPAccount> e)
        {
            XMPPLoginCmd cmd = commandFactory.XMPPControllerCommandsFactory.GetXMPPLoginCmd();
            cmd.Param = e.Data;
            cmd.Execute();
        }

        /// <summary>
        /// An existing account, one with an Id, is cloned before the edit dialog changes it, so the
        /// result handler can still log out the old session. A new account has no Id and leaves the
        /// clone null, which later leads straight to a login. The dialog reports back through
        /// XMPPEditAccount_OnResult.
        /// </summary>
        void control_OnXMPPAccountEdit(object sender, DataEventArgs<XMPPAccount> e)
        {
            if (e.Data.Id.HasValue)
                xmppaccount_before_edit = (XMPPAccount)e.Data.Clone();
            else
                xmppaccount_before_edit = null;
            XMPPEditAccountCmd cmd = commandFactory.AppCommandFactory.XMPPEditAccountControllerCommandFactory.GetXMPPEditAccountCmd();
            cmd.OnResult = XMPPEditAccount_OnResult;
            cmd.Account = e.Data;
            cmd.Execute();
        }

        /// <summary>
        /// Deletes only after a yes in the warning dialog. The account is removed from the stored
        /// list when that list exists; the save, logout and window refresh run in either case.
        /// </summary>
        void control_OnXMPPAccountDelete(object sender, DataEventArgs<XMPPAccount> e)
        {
            IDialogControl dialogCtr = commandFactory.GuiDialog.GetDialogControl();
            dialogCtr.Type = DialogType.DIALOG_YESNO;
            dialogCtr.Icon = DialogIcon.ICON_WARNING;
            if (dialogCtr.ShowModal(I18N._("Do you really want to delete XMPP account?"), String.Empty))
            {
                if (Settings.Default.XMPPAccounts!=null)
                    Settings.Default.XMPPAccounts.Accounts.Remove(e.Data);
                Settings.Default.Save();
                control_OnXMPPAccountLogout(null, new DataEventArgs<XMPPAccount>(e.Data));
                control.RefreshXMPPAccounts();
            }
        }

        /// <summary>
        /// Stores the result of the edit dialog. A new account gets the next id and joins the
        /// stored list. The session is then started or restarted, the default flag is kept on a
        /// single account, and the list is saved and shown again.
        /// </summary>
        private void XMPPEditAccount_OnResult(object sender, DataEventArgs<XMPPAccount> e)
        {
            XMPPAccount account = e.Data;
            // Creates the account container the first time an account is stored, so the Max and
            // Add calls below always have a list.
            if (Settings.Default.XMPPAccounts == null)
                Settings.Default.XMPPAccounts = new XMPPAccounts();

            if (!account.Id.HasValue)
            {
                // Max over nullable ids returns null on an empty list, which gives id 1. With ids
                // 1 and 3 stored, the maximum is 3 and the new id is 4.
                int? maxId = Settings.Default.XMPPAccounts.Accounts.Max(p => p.Id);
                int? id;
                if (!maxId.HasValue)
                    id = 1;
                else
                    id = Convert.ToInt32(maxId) + 1;
                account.Id = id;
                // Overwrites whatever default flag the dialog set: true only when the list was
                // empty before this add, so the first stored account becomes the default.
                account.IsDefault = Settings.Default.XMPPAccounts.Accounts.Count == 0 ? true : false;
                Settings.Default.XMPPAccounts.Accounts.Add(account);
            }
            // For an edited account, the clone is logged out and the edited object logged in
            // whenever the != comparison of XMPPAccount finds them different. A new account, whose
            // clone is null, is simply logged in.
            if (xmppaccount_before_edit!=null)
            {
                if (xmppaccount_before_edit!=account)
                {
                    control_OnXMPPAccountLogout(null, new DataEventArgs<XMPPAccount>(xmppaccount_before_edit));
                    control_OnXMPPAccountLogin(null, new DataEventArgs<XMPPAccount>(account));
                }
            }
            else
            {
                control_OnXMPPAccountLogin(null, new DataEventArgs<XMPPAccount>(account));
            }
            // When this account is the default, every other stored account loses the flag, so this
            // one is the only default.
            if (account.IsDefault)
            {
                foreach (XMPPAccount item in Settings.Default.XMPPAccounts.Accounts)
                    if (item != account)
                        item.IsDefault = false;
            }
            Settings.Default.Save();
            control.RefreshXMPPAccounts();
        }

        /// <summary>
        /// The new state is queued on the window's dispatcher at normal priority.
        /// IsConnectedToServer therefore changes only on the UI thread, and code that runs right
        /// after the event can still see the old value.
        /// </summary>
        void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
        {
            control.DispatcherObject.BeginInvoke(DispatcherPriority.Normal, (Action)delegate()
            {
                IsConnectedToServer = e.Data;
            });
        }

        /// <summary>
        /// Asks before closing the special windows the window listed. An empty list returns at once
        /// without a dialog. After a yes, every window is closed and the list is emptied; the
        /// caller holds the same list object and so sees it empty. After a no, the list keeps its
        /// items.
        /// </summary>
        void control_OnCloseSpecialWindowsRequest(object sender, DataEventArgs<List<SpecialWindow>> e)
        {
            QueryDialogCmd cmd = commandFactory.GetQueryDialogCmd();
            if (e.Data.Count > 0)
            {
                cmd.Message = I18N._("In order to log the open windows should be closed.\nDo you want to continue?");
                cmd.Modal = true;
                if (cmd.Execute())
                {
                    e.Data.ForEach(delegate(SpecialWindow w)
                    {
                        w.Close();
                    });
                    e.Data.Clear();
                }
            }
        }

        /// <summary>
        /// Opens the web CTI password-reset page in the default browser through the shell. The
        /// address is built from the stored server IP and web port, not from the values being
        /// edited.
        /// </summary>
        void control_OnPasswordRemind(object sender, EventArgs e)
        {
            Process p = new Process();
            string ip = Settings.Default.IpAddress;
            string port = Settings.Default.WebPort.ToString();
            p.StartInfo.FileName = "http://" + ip + ":" + port + "/webcti/login_reset.php";
            p.StartInfo.UseShellExecute = true;
            p.Start();
        }

        /// <summary>
        /// After a yes, the buffer is filled with defaults, the window resets its controls, and the
        /// settings-changed handler runs at once. The defaults are thus checked and saved without a
        /// second confirmation, and the exception that handler can throw passes up through this
        /// one.
        /// </summary>
        void control_OnDefaultSettings(object sender, EventArgs e)
        {
            IDialogControl dialogCtr = commandFactory.GuiDialog.GetDialogControl();
            dialogCtr.Type = DialogType.DIALOG_YESNO;
            dialogCtr.Icon = DialogIcon.ICON_WARNING;
            bool result = dialogCtr.ShowModal(I18N._("Do you really want to set default values to all settings?"), String.Empty);
            if (result)
            {
                LoadDefaultSettings();
                control.DefaultAllSettings();
                control_OnSettingsChangedEvent(this, null);
            }
        }

        /// <summary>
        /// Forwards the window's cancel to OnCancelLogging listeners, with this controller as the
        /// sender.
        /// </summary>
        void control_OnCancelLogging(object sender, EventArgs e)
        {
            if (OnCancelLogging != null)
            {
                OnCancelLogging(this, EventArgs.Empty);
            }
        }
       
        /// <summary>
        /// Requests a web token only while connected. The outcome comes back through three handlers
        /// subscribed on this command instance: feedback opens the browser, result reports
        /// refusals, timeout shows a warning. Without a connection, a warning is shown and no
        /// command is sent.
        /// </summary>
        void control_OnGoToWebCTI(object sender, EventArgs e)
        {
            if (IsConnectedToServer)
            {
                GetWebTokenCmd cmd = commandFactory.Ctip2ControllerCommandsFactory.GetGetWebTokenCmd();
                cmd.OnGetWebTokenFeedback += cmd_OnGetWebTokenFeedback;
                cmd.OnResult += cmd_OnResult;
                cmd.OnTimeOut += cmd_OnTimeOut;
                cmd.Execute();
            }
            else
            {
                WarningDialogCmd dialogCmd = commandFactory.GetWarrningDialogCmd();
                dialogCmd.Message = I18N._("You have to be connected to perform this operation.");
                dialogCmd.Execute();
            }
        }

        /// <summary>
        /// The server did not answer the token request in time; the user is only told to try again
        /// and no retry is made.
        /// </summary>
        void cmd_OnTimeOut(object sender, DataEventArgs<IGetWebTokenCmd> e)
        {
            WarningDialogCmd dialogCmd = commandFactory.GetWarrningDialogCmd();
            dialogCmd.Message = I18N._("Sorry, but your operation was not processed by the server\nTry again");
            dialogCmd.Execute();
        }

        /// <summary>
        /// Only a negative result whose code is not NO_ERROR raises a dialog. NoResources gets the
        /// database-limit text and every other code gets the access text. Other result types are
        /// ignored here, since the browser is opened by the feedback event.
        /// </summary>
        void cmd_OnResult(object sender, DataEventMultiArgs<IGetWebTokenCmd, ICmdResult> e)
        {
            CmdNegativeResult result = e.Data2 as CmdNegativeResult;
            if (result != null)
            {
                if (result.Code != NACode.NO_ERROR)
                {
                    if (result.Code == NACode.NoResources)
                    {
                        WarningDialogCmd warnCmd = commandFactory.GetWarrningDialogCmd();
                        warnCmd.Message = I18N._("Sorry but records limit in database has been reached");
                        warnCmd.Execute();
                    }
                    else
                    {
                        WarningDialogCmd warnCmd = commandFactory.GetWarrningDialogCmd();
                        warnCmd.Message = I18N._("You do not have sufficient access to perform this operation");
                        warnCmd.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the web CTI page in the default browser and passes the token as the uid query
        /// parameter. Server IP and port come from Settings.Default. e.Data is expected to be a
        /// GetWebTokenResult.
        /// </summary>
        void cmd_OnGetWebTokenFeedback(object sender, DataEventArgs<object> e)
        {
            GetWebTokenResult result = e.Data as GetWebTokenResult;
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            string ip = Settings.Default.IpAddress;
            string port = Settings.Default.WebPort.ToString();
            p.StartInfo.FileName = "http://" + ip + ":" + port + "/webcti/?uid="+result.Token;
            p.StartInfo.UseShellExecute = true;
            p.Start();
        }
        /// <summary>
        /// Closing without changes still applies the stored playback volume, which replaces any
        /// level set on the device by the test-ring volume slider.
        /// </summary>
        void control_OnNoSettingsChangeEvent(object sender, EventArgs e)
        {
            SetAudioVolume();
        }
        /// <summary>
        /// Reacts to changes in Settings.Default, including those made by the bulk copy in
        /// control_OnSettingsChangedEvent. A volume change is applied to the sound device, and each
        /// inactivity time is sent to the service inactivity monitor with its service type. A phone
        /// number change reopens the settings window when the connect button was clicked. The
        /// monitor command is fetched for every change but only run in the inactivity branches.
        /// </summary>
        void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetServicesInactivityMonitorCmd cmd = commandFactory.GetSetServicesInactivityMonitorCmd();
            // Property names are compared as literal strings, so renaming one of these settings
            // stops its branch from ever matching.
            if (e.PropertyName == "PlaybackVolumeLevel")
            {
                SetAudioVolume();
            }
            else if (e.PropertyName == "FWDinactivityTime")
            {
                cmd.ServiceType = EServices.Fwd;
                cmd.Time = Settings.Default.FWDinactivityTime;
                cmd.Execute();
            }
            else if (e.PropertyName == "FwdAllInactivityTime")
            {
                cmd.ServiceType = EServices.FwdAll;
                cmd.Time = Settings.Default.FwdAllInactivityTime;
                cmd.Execute();
            }
            else if (e.PropertyName == "FwdOnBusyInactivityTime")
            {
                cmd.ServiceType = EServices.FwdOnBusy;
                cmd.Time = Settings.Default.FwdOnBusyInactivityTime;
                cmd.Execute();
            }
            else if (e.PropertyName == "FwdNoAnswerInactivityTime")
            {
                cmd.ServiceType = EServices.FwdNoAnswer;
                cmd.Time = Settings.Default.FwdNoAnswerInactivityTime;
                cmd.Execute();
            }
            else if (e.PropertyName == "DNDinactivityTime")
            {
                cmd.ServiceType = EServices.Dnd;
                cmd.Time = Settings.Default.DNDinactivityTime;
                cmd.Execute();
            }
            else if (e.PropertyName == "PhoneNumber")
            {
                // Reopening reloads the buffer, so the window shows the newly stored phone number.
                if (control != null && (control as PAppSettings).ConnectButtonClicked)
                {
                    ShowWindow(true);
                }
            }

        }

        /// <summary>
        /// Sets the multimedia device volume straight from the slider value and leaves
        /// Settings.Default unchanged. SetAudioVolume sets the stored level again when the window
        /// closes without changes or when PlaybackVolumeLevel changes.
        /// </summary>
        void control_OnTestRingVolumeChange(object sender, DataEventArgs<float> e)
        {
            SetSfxMultimediaDeviceVolumeCmd cmd = commandFactory.GetSetSfxMultimediaDeviceVolumeCmd();
            cmd.Volume = e.Data;
            cmd.Execute();
        }
        void control_OnStartPlayTestRing(object sender, DataEventArgs<ERingType?> e)
        {
            DirectBellCmd cmd = commandFactory.GetDirectBellCmd();
            cmd.IsTestModeEnabled = true;
            // A null ring type plays the test with ERingType.NONE.
            cmd.TermState = e.Data ?? ERingType.NONE;
            cmd.Execute();
        }
        /// <summary>
        /// Opens the password edit dialog with a localized title. This controller stores nothing
        /// itself.
        /// </summary>
        void control_OnChangePassword(object sender, EventArgs e)
        {
            EditPasswordCmd cmd = commandFactory.AppCommandFactory.EditPasswordControllerCommandFactory.GetEditPasswordCmd();
            cmd.Title = I18N._("Change password");
            cmd.Execute();
        }
        
        /// <summary>
        /// After a yes, the settings window is hidden and the online user manual is opened through
        /// the shell.
        /// </summary>
        void control_OnShowManualEvent(object sender, EventArgs e)
        {
            QueryDialogCmd cmd = commandFactory.GetQueryDialogCmd();
            cmd.Message = I18N._("User manual requires internet connection and will be openen in a web browser. Do you want to continue?");
            if (cmd.Execute())
            {
                control.Visible = false;
                Process.Start("http://manual.example/pubwiki/index.php/Instrukcja_Obs%C5%82ugi_TouchCTI");
            }
        }
        
        internal void OpenConfiguration()
        {
        }

        /// <summary>
        /// Sends queued service removals and additions to the database, then lets appSettings write
        /// its configuration. ShowSettings must have run first, because the queues stay null until
        /// InitLTo creates them.
        /// </summary>
        internal void SaveConfiguration()
        {
            SaveServicesChanges();
            appSettings.Update();
        }

        /// <summary>
        /// Opens the login configuration panel with its tabs shown, as the hide-tabs argument is
        /// false.
        /// </summary>
        public void ShowWindow(bool dialogMode)
        {
            ShowSettings(dialogMode, SettingsType.LoginConfiguration, false);
        }
        /// <summary>
        /// Opens the login configuration panel and passes true as the hide-tabs argument to
        /// ShowSettings.
        /// </summary>
        public void ShowWindow(bool dialogMode, bool hidetabs)
        {
            ShowSettings(dialogMode, SettingsType.LoginConfiguration, true);
        }

        /// <summary>
        /// Runs the shutdown command from the factory.
        /// </summary>
        void control_OnShutdown(object sender, DataEventArgs<int> e)
        {
            commandFactory.GetShutdownCmd().Execute();
        }

        void control_OnRunQualavikEvent(object sender, EventArgs e)
        {
            // The using block disposes the QUALAVIK object after the chooser dialog returns its data.
            using ( var qualavik = new QUALAVIK.Control.QUALAVIK() )
            {
              // The request is sent before the chooser dialog opens, and whatever the dialog
              // returns is handed to the window.
              qualavik.SendRqst();
              control.SetQualavikData(qualavik.ShowWpfChoosDialog());
            }
        }

        /// <summary>
        /// Divides the stored level by 100 for the device command; for example, a stored 75 becomes
        /// 0.75.
        /// </summary>
        void SetAudioVolume()
        {
            SetSfxMultimediaDeviceVolumeCmd cmd = commandFactory.GetSetSfxMultimediaDeviceVolumeCmd();
            cmd.Volume = (float)Settings.Default.PlaybackVolumeLevel / ((float)100f);
            cmd.Execute();
        }

        /// <summary>
        /// Applies the edited buffer in this order: language change, forward-number check, either
        /// connection fields or forwarding service states, bulk copy, service and configuration
        /// save, Settings save, SIP reconnect, then OnCloseSettings. A failed forward-number check
        /// shows "No FWD number" and throws a plain Exception. That leaves Settings.Default
        /// unsaved, and OnCloseSettings is not raised.
        /// </summary>
        void control_OnSettingsChangedEvent(object sender, EventArgs e)
        {
            // The language is stored as an int and sent to the server as the ETypeOfLanguage enum
            // name. The new value reaches Settings.Default only in the bulk copy below. The server
            // command has already gone out even if a later check throws.
            if (!(Settings.Default.Language == settings.Language))
            {
                ChangeLangCmd cmdClientLang = commandFactory.Ctip2ControllerCommandsFactory.GetChangeLangCmd();
                cmdClientLang.Param.Language = ((ETypeOfLanguage)settings.Language).ToString();
                cmdClientLang.Execute();
                InformDialogCmd dialogCmd = commandFactory.GetInformDialogCmd();
                dialogCmd.Message = I18N._("Language change will take effect after apllication restart");
                dialogCmd.Modal = true;
                dialogCmd.Execute();
            }
            ErrorDialogCmd dialogTextCmd = commandFactory.GetErrorDialogCmd();
            dialogTextCmd.Message = I18N._("No FWD number");
            bool VerificationFWD = false;

            // The check runs only when the PBX type contains NCP, compared in upper case. It fails
            // when a forward kind is enabled on exit or on inactivity while the user's matching
            // forward object exists but has an empty number. For example, FwdAllOnExit true with
            // an empty AppUser.FwdAll.Number fails, while a null FwdAll passes.
            if (ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
            {
                VerificationFWD = ((settings.FwdAllOnExit || settings.FwdAllOnInactivity) && AppUser != null && AppUser.FwdAll != null && string.IsNullOrEmpty(AppUser.FwdAll.Number)) ||
                    ((settings.FwdOnBusyOnExit || settings.FwdOnBusyOnInactivity) && AppUser != null && AppUser.FwdOnBusy != null && string.IsNullOrEmpty(AppUser.FwdOnBusy.Number)) ||
                    ((settings.FwdNoAnswerOnExit || settings.FwdNoAnswerOnInactivity) && AppUser != null && AppUser.FwdNoAnswer != null && string.IsNullOrEmpty(AppUser.FwdNoAnswer.Number));
            }
            else
            {
                VerificationFWD = false;
            }
             
            // Throwing here happens before any value is copied into Settings.Default.
            if (VerificationFWD)
            {
                dialogTextCmd.Execute();
                throw new Exception();
            }

            // The VoIP server fields are copied ahead of the bulk copy when they differ from the
            // buffer or when the connect button was clicked. The bulk copy below writes them
            // again.
            if (Settings.Default.VOIPServerIP != settings.VOIPServerIP || Settings.Default.VOIPServerPort != settings.VOIPServerPort || Settings.Default.UseAlternativeVoIPAddress != settings.UseAlternativeVoIPAddress || (control != null && (control as PAppSettings).ConnectButtonClicked))
            {
                Settings.Default.VOIPServerIP = settings.VOIPServerIP;
                Settings.Default.VOIPServerPort = settings.VOIPServerPort;
                Settings.Default.UseAlternativeVoIPAddress = settings.UseAlternativeVoIPAddress;
            }
            Settings.Default.IsUsingVOIP = settings.IsUsingVOIP;
            // A changed server IP, phone number or PIN, or a click on connect, stores these
            // connection fields and clears the user's comment, and the forwarding states below are
            // then not sent. Otherwise the user's forwarding services are sent to the server.
            if (Settings.Default.IpAddress != settings.IpAddress || Settings.Default.PhoneNumber != settings.PhoneNumber || Settings.Default.Pin != settings.Pin || (control != null && (control as PAppSettings).ConnectButtonClicked == true))
            {
                Settings.Default.IpAddress = settings.IpAddress;
                Settings.Default.Pin = settings.Pin;
                Settings.Default.PhoneNumber = settings.PhoneNumber;
                if (AppUser!=null)
                {
                    AppUser.Comment = null;
                }
            }
            else
            {
                if (AppUser!=null)
                {
                    // The plain Fwd service is handled only when the PBX type does not contain
                    // NCP. Each forward kind follows the same rule: an empty number with the
                    // service on switches it off locally, shows the error and throws, so later
                    // services are not sent. Otherwise SetServiceCmd sends the current on state
                    // without opening the service configuration.
                    if (AppUser.Fwd != null && !ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                    {
                        if (ExtensionMethods.IsEmpty(AppUser.Fwd.Number))
                        {
                            if (AppUser.Fwd.IsOn == true)
                            {
                                AppUser.Fwd.IsOn = false;
                                dialogTextCmd.Execute();
                                throw new Exception();
                            }
                            else
                            {
                                SetServiceCmd cmdSock = commandFactory.AppCommandFactory.GetSetServiceCmd();
                                cmdSock.ServiceName = EServices.Fwd;
                                if (AppUser!=null)
                                {
                                    cmdSock.IsOn = AppUser.Fwd.IsOn;
                                    cmdSock.ShowConfig = false;
                                    cmdSock.Execute();
                                }
                            }
                        }
                        else
                        {
                             SetServiceCmd cmdSock = commandFactory.AppCommandFactory.GetSetServiceCmd();
                             cmdSock.ServiceName = EServices.Fwd;
                             if (AppUser!=null)
                             {
                              cmdSock.IsOn = AppUser.Fwd.IsOn;
                              cmdSock.ShowConfig = false;
                              cmdSock.Execute();
                             }
                        }
                    }
                    // Forward-all follows the same empty-number rule, on every PBX type.
                    if (AppUser.FwdAll != null)
                    {
                        if (ExtensionMethods.IsEmpty(AppUser.FwdAll.Number))
                        {
                            if (AppUser.FwdAll.IsOn == true)
                            {
                                AppUser.FwdAll.IsOn = false;
                                dialogTextCmd.Execute();
                                throw new Exception();
                            }
                            else
                            {
                                SetServiceCmd cmdSock = commandFactory.AppCommandFactory.GetSetServiceCmd();
                                cmdSock.ServiceName = EServices.FwdAll;
                                if (AppUser!=null)
                                {
                                    cmdSock.IsOn = AppUser.FwdAll.IsOn;
                                    cmdSock.ShowConfig = false;
                                    cmdSock.Execute();
                                }
                            }
                        }
                        else
                        {
                            SetServiceCmd cmdSock = commandFactory.AppCommandFactory.GetSetServiceCmd();
                            cmdSock.ServiceName = EServices.FwdAll;
                            if (AppUser!=null)
                            {
                                cmdSock.IsOn = AppUser.FwdAll.IsOn;
                                cmdSock.ShowConfig = false;
                                cmdSock.Execute();
                            }
                        }
                    }

                    // Forward on no answer follows the same rule and is sent after forward-all.
                    if (AppUser.FwdNoAnswer != null)
                    {
                        if (ExtensionMethods.IsEmpty(AppUser.FwdNoAnswer.Number))
                        {
                            if (AppUser.FwdNoAnswer.IsOn == true)
                            {
                                AppUser.FwdNoAnswer.IsOn = false;
                                dialogTextCmd.Execute();
                                throw new Exception();
                            }
                            else
                            {
                                SetServiceCmd cmdSock = commandFactory.AppCommandFactory.GetSetServiceCmd();
                                cmdSock.ServiceName = EServices.FwdNoAnswer;
                                if (AppUser!=null)
                                {
                                    cmdSock.IsOn = AppUser.FwdNoAnswer.IsOn;
                                    cmdSock.ShowConfig = false;
                                    cmdSock.Execute();
                                }
                            }
                        }
                        else
                        {
                            SetServiceCmd cmdSock = commandFactory.AppCommandFactory.GetSetServiceCmd();
                            cmdSock.ServiceName = EServices.FwdNoAnswer;
                            if (AppUser!=null)
                            {
                                cmdSock.IsOn = AppUser.FwdNoAnswer.IsOn;
                                cmdSock.ShowConfig = false;
                                cmdSock.Execute();
                            }
                        }
                    }

                    // Forward on busy is checked and sent last, so it is skipped when an earlier
                    // forward kind threw.
                    if (AppUser.FwdOnBusy != null)
                    {
                        if (ExtensionMethods.IsEmpty(AppUser.FwdOnBusy.Number))
                        {
                            if (AppUser.FwdOnBusy.IsOn == true)
                            {
                                AppUser.FwdOnBusy.IsOn = false;
                                dialogTextCmd.Execute();
                                throw new Exception();
                            }
                            else
                            {
                                SetServiceCmd cmdSock = commandFactory.AppCommandFactory.GetSetServiceCmd();
                                cmdSock.ServiceName = EServices.FwdOnBusy;
                                if (AppUser != null)
                                {
                                    cmdSock.IsOn = AppUser.FwdOnBusy.IsOn;
                                    cmdSock.ShowConfig = false;
                                    cmdSock.Execute();
                                }
                            }
                        }
                        else
                        {
                            SetServiceCmd cmdSock = commandFactory.AppCommandFactory.GetSetServiceCmd();
                            cmdSock.ServiceName = EServices.FwdOnBusy;
                            if (AppUser != null)
                            {
                                cmdSock.IsOn = AppUser.FwdOnBusy.IsOn;
                                cmdSock.ShowConfig = false;
                                cmdSock.Execute();
                            }
                        }
                    }
                }
            }
            // The reconnection decision is made before the bulk copy overwrites the compared
            // fields, and the reconnect itself runs only after the save.
            bool reconnectionNeeded = false;

            if (Settings.Default.IsUsingVOIP != settings.IsUsingVOIP ||
                Settings.Default.VOIPLogin != settings.VOIPLogin ||
                Settings.Default.VOIPPassword != settings.VOIPPassword ||
                Settings.Default.VOIPServerIP != settings.VOIPServerIP)
            {
                reconnectionNeeded = true;
            }

            // Each field here has a matching line in LoadSettings and LoadDefaultSettings, so a
            // new setting needs an entry in all three. Assigning the inactivity times or
            // PlaybackVolumeLevel can raise Default_PropertyChanged, which sends monitor or volume
            // commands while this copy runs.
            Settings.Default.AppHotKey = settings.AppHotKey;
            Settings.Default.BRBTimer = settings.BRBTimer;
            Settings.Default.SetStateBRB = settings.SetStateBRB;
            Settings.Default.SetStateBRBTime = settings.SetStateBRBTime;
            Settings.Default.SetStateBRBText = settings.SetStateBRBText;
            Settings.Default.WebPort = settings.WebPort;
            Settings.Default.AutoPhone = settings.AutoPhone;
            Settings.Default.HideTransferAlertingInQueue = settings.HideTransferAlertingInQueue;
            Settings.Default.ShowActivityDate = settings.ShowActivityDate;
            Settings.Default.ShowActivityTime = settings.ShowActivityTime;
            Settings.Default.UseDBClickInContacts = settings.UseDBClickInContacts;
            Settings.Default.ClearFilters = settings.ClearFilters;
            Settings.Default.RememberPassword = settings.RememberPassword;
            Settings.Default.ShowNumbers = settings.ShowNumbers;
            Settings.Default.ShowSplashScreenOnStartup = settings.ShowSplashScreenOnStartup;
            Settings.Default.WatchClipboard = settings.WatchClipboard;
            Settings.Default.ClearGroupFilters = settings.ClearGroupFilters;
            Settings.Default.UseAutostart = settings.UseAutostart;
            Settings.Default.TouchMode = settings.TouchMode;
            Settings.Default.DNDonExit = settings.DndOnExit;
            Settings.Default.FWDonExit = settings.FwdOnExit;
            Settings.Default.DNDonInactivity = settings.DndOnInactivity;
            Settings.Default.FWDonInactivity = settings.FwdOnInactivity;
            Settings.Default.DNDinactivityTime = settings.DndInactivityTime;
            Settings.Default.FWDinactivityTime = settings.FwdInactivityTime;
            Settings.Default.DoNotShowFwdSetup = settings.DoNotShowFwdSetup;
            Settings.Default.DisplayCallWindow = settings.DisplayCallWindow;
            Settings.Default.ShowOutgoingVideo = settings.ShowOutgoingVideo;
            Settings.Default.ShowIncomingVideo = settings.ShowIncomingVideo;
            Settings.Default.FwdAllInactivityTime = settings.FwdAllInactivityTime;
            Settings.Default.FwdAllOnExit = settings.FwdAllOnExit;
            Settings.Default.FwdAllOnInactivity = settings.FwdAllOnInactivity;
            Settings.Default.FwdAllOnOff = settings.FwdAllOnOff;
            Settings.Default.FwdNoAnswerInactivityTime = settings.FwdNoAnswerInactivityTime;
            Settings.Default.FwdNoAnswerOnOff = settings.FwdNoAnswerOnOff;
            Settings.Default.FwdNoAnswerOnExit = settings.FwdNoAnswerOnExit;
            Settings.Default.FwdNoAnswerOnInactivity = settings.FwdNoAnswerOnInactivity;
            Settings.Default.FwdNoAnswerRingTime = settings.FwdNoAnswerRingTime;
            Settings.Default.FwdOnBusyOnOff = settings.FwdOnBusyOnOff;
            Settings.Default.FwdOnBusyOnExit = settings.FwdOnBusyOnExit;
            Settings.Default.FwdOnBusyInactivityTime = settings.FwdOnBusyInactivityTime;
            Settings.Default.FwdOnBusyOnInactivity = settings.FwdOnBusyOnInactivity;
            Settings.Default.StartVideoCall = settings.StartVideoCall;
            Settings.Default.HideCallWnd = settings.HideCallWnd;
            Settings.Default.CallWndShowingTime = settings.CallWndShowingTime;
            Settings.Default.SmsNotificationTime = settings.SmsNotificationTime;
            Settings.Default.ShowBroken = settings.ShowBroken;
            Settings.Default.KeepInTray = settings.KeepInTray;
            Settings.Default.SmsValidity = settings.SmsValidity;
            Settings.Default.KeepOnTop = settings.KeepOnTop;
            Settings.Default.DoubleClickingAction = settings.DoubleClickingAction;
            Settings.Default.TrayClickingAction = settings.TrayClickingAction;
            
            Settings.Default.IsSoundNotfifycationEnabled = settings.IsSoundNotfifycationEnabled;
            Settings.Default.PlaybackVolumeLevel = settings.PlaybackVolumeLevel;
            Settings.Default.UseNewMsgSoundNotification = settings.UseNewMsgSoundNotification;
            Settings.Default.UseRingtoneSoundNotification = settings.UseRingtoneSoundNotification;
            Settings.Default.UseFirstMsgSoundNotification = settings.UseFirstMsgSoundNotification;
            
            Settings.Default.Dictionary = settings.Dictionary;
            Settings.Default.SpellCheckEnabled = settings.IsSpellCheckEnabled;
            // The language is written here, after the comparison at the top of this method has
            // already used the old stored value.
            Settings.Default.Language = settings.Language;
            
            Settings.Default.ShowLines = settings.ShowLines;
            Settings.Default.BusyStatePhone = settings.BusyStatePhone;
            Settings.Default.HandlingXMPPInBrowsers = settings.HandleXMPPInBrowsers;
            Settings.Default.HandlingCallToTel = settings.HandleCallToInBrowsers;
            Settings.Default.ShowInfo = settings.ShowInfo;
            Settings.Default.ApllicationIcons = settings.ApllicationIcons;
            Settings.Default.ShowComments = settings.ShowComments;
            
            Settings.Default.SetState = settings.SetState;
            Settings.Default.FWDonoff = settings.FwdOnOff;
            Settings.Default.AudioInDevice = settings.AudioInDevice;
            Settings.Default.AudioOutDevice = settings.AudioOutDevice;
            Settings.Default.RingAudioOutDevice = settings.RingAudioOutDevice;
            Settings.Default.JabraHIDDevice = settings.JabraHIDDevice;
            Settings.Default.VOIPLogin = settings.VOIPLogin;
            Settings.Default.VOIPPassword = settings.VOIPPassword;
            Settings.Default.VOIPServerIP = settings.VOIPServerIP;
            Settings.Default.VOIPServerPort = settings.VOIPServerPort;
            Settings.Default.UseAlternativeVoIPAddress = settings.UseAlternativeVoIPAddress;
            
            Settings.Default.BellType = settings.BellType;
            Settings.Default.GroupHistory = settings.GroupHistory;
            
            // Services and configuration are saved before Settings.Default, and SIP reconnects
            // only after both, so it picks up the saved values.
            SaveConfiguration();
            Settings.Default.Save();
            if (reconnectionNeeded)
            {
                commandFactory.SIPFactory.Reconnect();
            }
            // Raised only when every step above finished without throwing.
            if (OnCloseSettings != null)
            {
                OnCloseSettings(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Double dispatch: the command receives this controller through its
        /// VisitAppSettingsController and decides what to do with it.
        /// </summary>
        public void ServeAppSettingsController(QualaZo.Controller.ViewController.AppSettingsControllerCommands.IAppSettingsCmd cmd)
        {
            cmd.VisitAppSettingsController(this);
        }
        #region services

        /// <summary>
        /// Subscribes to the window's add, remove and configure service events. The constructor
        /// calls it before attaching its other handlers.
        /// </summary>
        private void InitServices()
        {
            control.OnAddService += new EventHandler<DataEventMultiArgs<EServices, Position>>(DoOnAddService);
            control.OnRemoveService += new EventHandler<DataEventArgs<Contact>>(DoOnRemoveService);
            control.OnConfigureService += new EventHandler<DataEventArgs<Contact>>(DoOnConfigureService);
        }

        /// <summary>
        /// Group whose contacts are the services listed in the window. Services sets it, and the
        /// observer callbacks compare against it by reference.
        /// </summary>
        private Group gServices=null;

        /// <summary>
        /// Stores the group and registers this controller as a contact-button observer through a
        /// command. It then adds each contact already in the group to the window.
        /// </summary>
        public void Services(Group gServices)
        {
            this.gServices = gServices;
            AddCBAddRemObserverCmd cmd = commandFactory.GetAddCBAddRemObserverCmd();
            cmd.Observer = this;
            cmd.Execute();
            foreach (Contact contact in this.gServices.Contacts)
            {
                control.ServiceAdded(contact);
            }
        }
        /// <summary>
        /// Contacts added to other groups are ignored; only the services group, matched by
        /// reference, updates the window.
        /// </summary>
        public void DoOnContactButtonAdded(Group parent, Contact cb)
        {
            if (parent == gServices)
            {
                control.ServiceAdded(cb);
            }
        }

        /// <summary>
        /// Mirrors removals from the services group into the window; other groups are ignored.
        /// </summary>
        public void DoOnContactButtonRemoved(Group parent, Contact cb)
        {
            if (parent == gServices)
            {
                control.ServiceRemoved(cb);
            }
       }

        private void DoOnAddService(object sender, DataEventMultiArgs<EServices, Position> e)
        {
        }

        /// <summary>
        /// Pending service changes since the window was last opened. InitLTo creates both lists
        /// empty during ShowSettings, and SaveServicesChanges sends them to the database.
        /// </summary>
        private List<Contact> lToAdd = null;
        private List<Contact> lToRemove = null;
        private void InitLTo()
        {
            lToAdd = new List<Contact>();
            lToRemove = new List<Contact>();
        }
        /// <summary>
        /// Removing a contact that was queued for adding cancels that addition. Otherwise the
        /// contact is queued for removal once. The window drops the contact only when one of the
        /// lists changed, so removing the same contact twice does nothing the second time.
        /// </summary>
        private void RemoveService(Contact cb)
        {
            bool b = false;
            if (lToAdd.Contains(cb))
            {
                lToAdd.Remove(cb);
                b = true;
            }
            else if (!lToRemove.Contains(cb))
            {
                lToRemove.Add(cb);
                b = true;
            }
            if (b)
            {
                control.ServiceRemoved(cb);
            }

        }
        /// <summary>
        /// Removals reach the database before additions. The lists are not cleared here; the next
        /// ShowSettings replaces them.
        /// </summary>
        private void SaveServicesChanges()
        {
            foreach (Contact cb in lToRemove)
            {
                RemoveServiceCmd cmd = commandFactory.DatabaseCommandFactory.GetRemoveServiceCmd();
                cmd.ServiceButton = cb;
                cmd.Execute();
            }
            foreach (Contact cb in lToAdd)
            {
                AddServiceCmd cmd = commandFactory.DatabaseCommandFactory.GetAddServiceCmd();
                cmd.ServiceButton = cb;             
                cmd.Execute();
            }
        }

        /// <summary>
        /// Only updates the pending lists and the window; the database changes when the settings
        /// are saved.
        /// </summary>
        private void DoOnRemoveService(object sender, DataEventArgs<Contact> e)
        {
            RemoveService(e.Data);
        }

        private void DoOnConfigureService(object sender, DataEventArgs<Contact> e)
        {
        }

        #endregion
        public void MultimediaEnabled(bool isAvailbe, bool store)
        {
            if (control != null)
            {
            }
        }

        public bool AudioActive
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        /// <summary>
        /// Opens window with PhoneCTI application settings.
        /// </summary>
        /// <param name="dialogMode">Enable to show window as ModalDialog.</param>
        /// <param name="settingsType">Type of settings panel to open.</param>
        public bool? ShowSettings(bool dialogMode, SettingsType settingsType, bool hidetabs)
        {
            // The buffer is reloaded from Settings.Default before AssignData hands it to the
            // window, together with the database configuration from appSettings. The pending
            // service lists are then reset, so queued changes from an earlier opening are dropped.
            // The window's nullable dialog result is returned unchanged.
            OpenConfiguration();
            LoadSettings();
            CfgDatabase cfgdatabase = appSettings.GetDatabase();
            CfgCtip cfgctip = appSettings.GetPbx();
            control.AssignData(settings, cfgdatabase);
            InitLTo();
            if (hidetabs)
            {
                return control.ShowSettings(dialogMode, settingsType, true);
            }
            else
            {
                return control.ShowSettings(dialogMode, settingsType);
            }
        }
        /// <summary>
        /// Copies the stored settings into the buffer and discards unsaved edits. Some names differ
        /// between the two sides: DNDonExit fills DndOnExit, HandlingCallToTel fills
        /// HandleCallToInBrowsers, and SpellCheckEnabled fills IsSpellCheckEnabled.
        /// </summary>
        void LoadSettings()
        {
            settings.IpAddress = Settings.Default.IpAddress;
            settings.AppHotKey = Settings.Default.AppHotKey;
            settings.WebPort = Settings.Default.WebPort;
            settings.BRBTimer = Settings.Default.BRBTimer;
            settings.SetStateBRB = Settings.Default.SetStateBRB;
            settings.SetStateBRBTime = Settings.Default.SetStateBRBTime;
            settings.SetStateBRBText = Settings.Default.SetStateBRBText;
            settings.PhoneNumber = Settings.Default.PhoneNumber;
            settings.Pin = Settings.Default.Pin;
            settings.AutoPhone = Settings.Default.AutoPhone;
            settings.HideTransferAlerting = Settings.Default.HideTransferAlerting;
            settings.HideTransferDone = Settings.Default.HideTransferDone;
            settings.HideTransferAlertingInQueue = Settings.Default.HideTransferAlertingInQueue;
            settings.ShowActivityDate = Settings.Default.ShowActivityDate;
            settings.ShowActivityTime = Settings.Default.ShowActivityTime;
            settings.UseDBClickInContacts = Settings.Default.UseDBClickInContacts;
            settings.ClearFilters = Settings.Default.ClearFilters;
            settings.WatchClipboard = Settings.Default.WatchClipboard;
            settings.ShowNumbers = Settings.Default.ShowNumbers;
            settings.ShowSplashScreenOnStartup = Settings.Default.ShowSplashScreenOnStartup;
            settings.RememberPassword = Settings.Default.RememberPassword;
            settings.ClearGroupFilters = Settings.Default.ClearGroupFilters;
            settings.UseAutostart = Settings.Default.UseAutostart;
            settings.TouchMode = Settings.Default.TouchMode;
            settings.DndOnExit = Settings.Default.DNDonExit;
            settings.FwdOnExit = Settings.Default.FWDonExit;
            settings.DndOnInactivity = Settings.Default.DNDonInactivity;
            settings.FwdOnInactivity = Settings.Default.FWDonInactivity;
            settings.DndInactivityTime = Settings.Default.DNDinactivityTime;
            settings.FwdInactivityTime = Settings.Default.FWDinactivityTime;
            settings.FwdAllInactivityTime = Settings.Default.FwdAllInactivityTime;
            settings.FwdAllOnExit = Settings.Default.FwdAllOnExit;
            settings.FwdAllOnInactivity = Settings.Default.FwdAllOnInactivity;
            settings.FwdAllOnOff = Settings.Default.FwdAllOnOff;
            settings.FwdNoAnswerInactivityTime = Settings.Default.FwdNoAnswerInactivityTime;
            settings.FwdNoAnswerOnOff = Settings.Default.FwdNoAnswerOnOff;
            settings.FwdNoAnswerOnExit = Settings.Default.FwdNoAnswerOnExit;
            settings.FwdNoAnswerOnInactivity = Settings.Default.FwdNoAnswerOnInactivity;
            settings.FwdNoAnswerRingTime = Settings.Default.FwdNoAnswerRingTime;
            settings.FwdOnBusyOnOff = Settings.Default.FwdOnBusyOnOff;
            settings.FwdOnBusyOnExit = Settings.Default.FwdOnBusyOnExit;
            settings.FwdOnBusyInactivityTime = Settings.Default.FwdOnBusyInactivityTime;
            settings.FwdOnBusyOnInactivity = Settings.Default.FwdOnBusyOnInactivity;
            settings.DoNotShowFwdSetup = Settings.Default.DoNotShowFwdSetup;
            settings.DisplayCallWindow = Settings.Default.DisplayCallWindow;
            settings.ShowOutgoingVideo = Settings.Default.ShowOutgoingVideo;
            settings.ShowIncomingVideo = Settings.Default.ShowIncomingVideo;
            settings.StartVideoCall = Settings.Default.StartVideoCall;
            settings.HideCallWnd = Settings.Default.HideCallWnd;
            settings.CallWndShowingTime = Settings.Default.CallWndShowingTime;
            settings.SmsNotificationTime = Settings.Default.SmsNotificationTime;
            settings.ShowBroken = Settings.Default.ShowBroken;
            settings.KeepInTray = Settings.Default.KeepInTray;
            settings.SmsValidity = Settings.Default.SmsValidity;
            settings.KeepOnTop = Settings.Default.KeepOnTop;
            settings.DoubleClickingAction = Settings.Default.DoubleClickingAction;
            settings.TrayClickingAction = Settings.Default.TrayClickingAction;
            settings.GroupHistory = Settings.Default.GroupHistory;
        
            settings.IsSoundNotfifycationEnabled = Settings.Default.IsSoundNotfifycationEnabled;
            settings.UseNewMsgSoundNotification = Settings.Default.UseNewMsgSoundNotification;
            settings.UseRingtoneSoundNotification = Settings.Default.UseRingtoneSoundNotification;
            settings.UseFirstMsgSoundNotification = Settings.Default.UseFirstMsgSoundNotification;
            settings.PlaybackVolumeLevel = Settings.Default.PlaybackVolumeLevel;
       
            settings.Dictionary = Settings.Default.Dictionary;
            settings.IsSpellCheckEnabled = Settings.Default.SpellCheckEnabled;
            settings.Language = Settings.Default.Language;
        
            settings.ShowLines = Settings.Default.ShowLines;
            settings.HandleXMPPInBrowsers = Settings.Default.HandlingXMPPInBrowsers;
            settings.BusyStatePhone = Settings.Default.BusyStatePhone;
            settings.HandleCallToInBrowsers = Settings.Default.HandlingCallToTel;
            settings.ShowInfo = Settings.Default.ShowInfo;
            settings.ApllicationIcons = Settings.Default.ApllicationIcons;
            settings.ShowComments = Settings.Default.ShowComments;
        
            settings.SetState = Settings.Default.SetState;
            settings.FwdOnOff = Settings.Default.FWDonoff;
            settings.AudioInDevice = Settings.Default.AudioInDevice;
            settings.AudioOutDevice = Settings.Default.AudioOutDevice;
            settings.RingAudioOutDevice = Settings.Default.RingAudioOutDevice;
            settings.JabraHIDDevice = Settings.Default.JabraHIDDevice;
            settings.IsUsingVOIP = Settings.Default.IsUsingVOIP;
            settings.UseAlternativeVoIPAddress = Settings.Default.UseAlternativeVoIPAddress;
            settings.VOIPLogin = Settings.Default.VOIPLogin;
            settings.VOIPPassword = Settings.Default.VOIPPassword;
            settings.VOIPServerIP = Settings.Default.VOIPServerIP;
            settings.VOIPServerPort = Settings.Default.VOIPServerPort;
            settings.BellType = Settings.Default.BellType;
        }
        /// <summary>
        /// Fills the buffer with each setting's declared default, looked up by a property-name
        /// string, so each string must match a Settings.Default property name. Only the buffer
        /// changes here; control_OnDefaultSettings then runs the settings-changed handler to store
        /// the defaults.
        /// </summary>
        void LoadDefaultSettings()
        {
            settings.IpAddress = (string)Settings.Default.GetDefault<string>("IpAddress");
            settings.AppHotKey = (AppHotKeySettings)Settings.Default.GetDefault<AppHotKeySettings>("AppHotKey");
            settings.WebPort = (int)Settings.Default.GetDefault<int>("WebPort");
            settings.BRBTimer = (int)Settings.Default.GetDefault<int>("BRBTimer");
            settings.SetStateBRB = (bool)Settings.Default.GetDefault<bool>("SetStateBRB");
            settings.SetStateBRBTime = (bool)Settings.Default.GetDefault<bool>("SetStateBRBTime");
            settings.SetStateBRBText = (string)Settings.Default.GetDefault<string>("SetStateBRBText");
            settings.PhoneNumber = (string)Settings.Default.GetDefault<string>("PhoneNumber");
            settings.Pin = (string)Settings.Default.GetDefault<string>("Pin");
            settings.AutoPhone = (bool)Settings.Default.GetDefault<bool>("AutoPhone");
            settings.HideTransferAlerting = (bool)Settings.Default.GetDefault<bool>("HideTransferAlerting");
            settings.HideTransferDone = (bool)Settings.Default.GetDefault<bool>("HideTransferDone");
            settings.HideTransferAlertingInQueue = (bool)Settings.Default.GetDefault<bool>("HideTransferAlertingInQueue");
            settings.ShowActivityDate = (bool)Settings.Default.GetDefault<bool>("ShowActivityDate");
            settings.ShowActivityTime = (bool)Settings.Default.GetDefault<bool>("ShowActivityTime");
            settings.UseDBClickInContacts = (bool)Settings.Default.GetDefault<bool>("UseDBClickInContacts");
            settings.ClearFilters = (bool)Settings.Default.GetDefault<bool>("ClearFilters");
            settings.WatchClipboard = (bool)Settings.Default.GetDefault<bool>("WatchClipboard");
            settings.ShowNumbers = (bool)Settings.Default.GetDefault<bool>("ShowNumbers");
            settings.ShowSplashScreenOnStartup = (bool)Settings.Default.GetDefault<bool>("ShowSplashScreenOnStartup");
            settings.RememberPassword = (bool)Settings.Default.GetDefault<bool>("RememberPassword");
            settings.ClearGroupFilters = (bool)Settings.Default.GetDefault<bool>("ClearGroupFilters");
            settings.UseAutostart = (bool)Settings.Default.GetDefault<bool>("UseAutostart");
            settings.TouchMode = (bool)Settings.Default.GetDefault<bool>("TouchMode");
            settings.DndOnExit = (bool)Settings.Default.GetDefault<bool>("DNDonExit");
            settings.FwdOnExit = (bool)Settings.Default.GetDefault<bool>("FWDonExit");
            settings.DndOnInactivity = (bool)Settings.Default.GetDefault<bool>("DNDonInactivity");
            settings.FwdOnInactivity = (bool)Settings.Default.GetDefault<bool>("FWDonInactivity");
            settings.DndInactivityTime = (int)Settings.Default.GetDefault<int>("DNDinactivityTime");
            settings.FwdInactivityTime = (int)Settings.Default.GetDefault<int>("FWDinactivityTime");
            settings.FwdAllInactivityTime = (int)Settings.Default.GetDefault<int>("FwdAllInactivityTime");
            settings.FwdAllOnExit = (bool)Settings.Default.GetDefault<int>("FwdAllOnExit");
            settings.FwdAllOnInactivity = (bool)Settings.Default.GetDefault<int>("FwdAllOnInactivity");
            settings.FwdAllOnOff = (bool)Settings.Default.GetDefault<int>("FwdAllOnOff");
            settings.FwdNoAnswerInactivityTime = (int)Settings.Default.GetDefault<int>("FwdNoAnswerInactivityTime");
            settings.FwdNoAnswerOnOff = (bool)Settings.Default.GetDefault<int>("FwdNoAnswerOnOff");
            settings.FwdNoAnswerOnExit = (bool)Settings.Default.GetDefault<int>("FwdNoAnswerOnExit");
            settings.FwdNoAnswerOnInactivity = (bool)Settings.Default.GetDefault<int>("FwdNoAnswerOnInactivity");
            settings.FwdNoAnswerRingTime = (int)Settings.Default.GetDefault<int>("FwdNoAnswerRingTime");
            settings.FwdOnBusyOnOff = (bool)Settings.Default.GetDefault<int>("FwdOnBusyOnOff");
            settings.FwdOnBusyOnExit = (bool)Settings.Default.GetDefault<int>("FwdOnBusyOnExit");
            settings.FwdOnBusyInactivityTime = (int)Settings.Default.GetDefault<int>("FwdOnBusyInactivityTime");
            settings.FwdOnBusyOnInactivity = (bool)Settings.Default.GetDefault<int>("FwdOnBusyOnInactivity");
            settings.DoNotShowFwdSetup = (bool)Settings.Default.GetDefault<bool>("DoNotShowFwdSetup");
            settings.DisplayCallWindow = (bool)Settings.Default.GetDefault<bool>("DisplayCallWindow");
            settings.ShowOutgoingVideo = (bool)Settings.Default.GetDefault<bool>("ShowOutgoingVideo");
            settings.ShowIncomingVideo = (bool)Settings.Default.GetDefault<bool>("ShowIncomingVideo");
            settings.StartVideoCall = (bool)Settings.Default.GetDefault<bool>("StartVideoCall");
            settings.HideCallWnd = (bool)Settings.Default.GetDefault<bool>("HideCallWnd");
            settings.CallWndShowingTime = (int)Settings.Default.GetDefault<int>("CallWndShowingTime");
            settings.SmsNotificationTime = (int)Settings.Default.GetDefault<int>("SmsNotificationTime");
            settings.ShowBroken = (bool)Settings.Default.GetDefault<bool>("ShowBroken");
            settings.KeepInTray = (bool)Settings.Default.GetDefault<bool>("KeepInTray");
            settings.SmsValidity = (int)Settings.Default.GetDefault<int>("SmsValidity");
            settings.KeepOnTop = (bool)Settings.Default.GetDefault<bool>("KeepOnTop");
            settings.DoubleClickingAction = (QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.DoubleClickAction)Settings.Default.GetDefault<QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.DoubleClickAction>("DoubleClickingAction");
            settings.TrayClickingAction = (QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.TrayClickAction)Settings.Default.GetDefault<QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.TrayClickAction>("TrayClickingAction");
            
            settings.IsSoundNotfifycationEnabled = (bool)Settings.Default.GetDefault<bool>("IsSoundNotfifycationEnabled");
            settings.UseNewMsgSoundNotification = (bool)Settings.Default.GetDefault<bool>("UseNewMsgSoundNotification");
            settings.UseRingtoneSoundNotification = (bool)Settings.Default.GetDefault<bool>("UseRingtoneSoundNotification");
            settings.UseFirstMsgSoundNotification = (bool)Settings.Default.GetDefault<bool>("UseFirstMsgSoundNotification");
            settings.PlaybackVolumeLevel = (double)Settings.Default.GetDefault<double>("PlaybackVolumeLevel");
            
            settings.Dictionary = (string)Settings.Default.GetDefault<string>("Dictionary");
            settings.IsSpellCheckEnabled = (bool)Settings.Default.GetDefault<bool>("SpellCheckEnabled");
            settings.Language = (int)Settings.Default.GetDefault<int>("Language");
            
            settings.ShowLines = (bool)Settings.Default.GetDefault<bool>("ShowLines");
            settings.BusyStatePhone = (bool)Settings.Default.GetDefault<bool>("BusyStatePhone");
            settings.HandleXMPPInBrowsers = (bool)Settings.Default.GetDefault<bool>("HandlingXMPPInBrowsers");
            settings.HandleCallToInBrowsers = (bool)Settings.Default.GetDefault<bool>("HandlingCallToTel");
            settings.ShowInfo = (bool)Settings.Default.GetDefault<bool>("ShowInfo");
            settings.ShowComments = (int)Settings.Default.GetDefault<int>("ShowComments");
            settings.ApllicationIcons = (int)Settings.Default.GetDefault<int>("ApllicationIcons");

            settings.SetState = (int)Settings.Default.GetDefault<int>("SetState");
            settings.FwdOnOff = (bool)Settings.Default.GetDefault<bool>("FWDonoff"); 
            settings.AudioInDevice = (string)Settings.Default.GetDefault<string>("AudioInDevice"); 
            settings.AudioOutDevice = (string)Settings.Default.GetDefault<string>("AudioOutDevice"); 
            settings.RingAudioOutDevice = (string)Settings.Default.GetDefault<string>("RingAudioOutDevice");
            settings.JabraHIDDevice = (ushort)Settings.Default.GetDefault<ushort>("JabraHIDDevice"); 
            settings.VOIPServerIP = (string)Settings.Default.GetDefault<string>("VOIPServerIP");
            settings.VOIPPassword = (string)Settings.Default.GetDefault<string>("VOIPPassword");
            settings.VOIPLogin = (string)Settings.Default.GetDefault<string>("VOIPLogin");
            settings.VOIPServerPort = (string)Settings.Default.GetDefault<string>("VOIPServerPort");
            settings.UseAlternativeVoIPAddress = (bool)Settings.Default.GetDefault<string>("UseAlternativeVoIPAddress");
            settings.IsUsingVOIP = (bool)Settings.Default.GetDefault<bool>("IsUsingVOIP");
            settings.BellType = (int)Settings.Default.GetDefault<int>("BellType"); 
            settings.GroupHistory = (bool)Settings.Default.GetDefault<bool>("GroupHistory"); 
        }

        /// <summary>
        /// Overload that opens the requested panel with its tabs shown.
        /// </summary>
        public bool? ShowSettings(bool dialogMode, SettingsType settingsType)
        {
            return ShowSettings(dialogMode, settingsType, false);
        }

        /// <summary>
        /// Raised by control_OnCancelLogging when the window cancels logging; it has no effect
        /// while no listener is attached.
        /// </summary>
        public event EventHandler OnCancelLogging;

    }
}
