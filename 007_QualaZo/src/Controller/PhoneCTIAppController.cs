/*
 * Acts as the application's root controller. Its constructor builds the model and view controllers
 * in a fixed order, registers them or their command factories on the shared CommandFactory, and
 * wires their events, so commands created by that factory come back through the Serve methods to
 * the controller that owns them. Start-up and every reconnect go through EstablishConnection,
 * which may start a silent update check and then continues into GetPhoneCTIUpdate_UpdateResult,
 * where credentials are checked and the CTI controller is given the server IP. CTI errors restart
 * a reconnect timer whose expiry calls EstablishConnection again, and a randomised timer repeats
 * the update check. Closing the main window disposes the CTI, database and sfx controllers.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Galrolia.Localization;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.BookCollectorControllerCommands;
using QualaZo.Controller.Model.CTIControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Stream;
using QualaZo.Controller.Model.JabraHID;
using QualaZo.Controller.Model.PhoneCTI;
using QualaZo.Controller.Model.SIP;
using QualaZo.Controller.Model.SfxController;
using QualaZo.Controller.Model.VoIP;
using QualaZo.Controller.Model.XMPPControllerCommands;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.AccControllerCommands;
using QualaZo.Controller.ViewController.AppSettingsControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.Settings;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Controller.ViewController.FwdControllerCommands;
using QualaZo.Controller.ViewController.LockControllerCommands;
using QualaZo.Controller.ViewController.MainUIControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.ViewController.Voip;
using QualaZo.Main;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.QualaZo_II;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Mail;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;

namespace QualaZo.Controller
{
    /// <summary>
    /// main processing class
    /// </summary>
    internal class PhoneCTIAppController : IMainController,
        IContentFacade
    {

        /// <exception cref="Exception">
        /// PhoneStateController.InitReadyMadeObservation
        /// </exception>
        public PhoneCTIAppController()
        {
            // The GUI and command factory come first because most Init methods below pass
            // commandFactory on to the controllers they build, and several read their views from
            // iGUI.
            iGUI = GUIFactory.GetPhoneCTI();
            commandFactory = new CommandFactory(this, iGUI);

            System.Diagnostics.Trace.Assert(iGUI != null, "iGui can't be null!");

            ISplashScreen splashScreen = iGUI.GetSplashScreen();

            // When the setting is on, the splash stays visible during the long initialisation
            // below; ShowMainWindow hides it once the first post-update call shows the main
            // window.
            if (Properties.GalroliaSettings.Default.ShowSplashScreenOnStartup)
            {
                iGUI.GetSplashScreen().ShowWindow(false);
            }

            //order of initialization is important!
            InitJabraHIDController();
            // The reconnect timer is built before the CTI controller, so reconnectTimer exists
            // before any CTI error event can reach ReconnectPerform.
            InitReconnectTimer();
            InitCTIController();
            // Client info must exist before the terminal type controller, whose init casts
            // clientInfoController and sets its ValidateTermType callback.
            InitClientInfoController();
            InitTerminalTypeController();
            // The route state assembler and the phone state controller each register their own
            // command factory on commandFactory here.
            InitRouteStateAssembler();
            InitPhoneStateController();
            InitDatabaseController();
            InitNotificationController();
            InitPropertiesController();
            InitBookController();  //books depends on calls_state_controller
            InitXMPPController();
            InitSIPController();

            // The settings, CTI and database controllers must all exist before
            // InitPhoneCTIController passes them to the PhoneCTIController constructor.
            InitAppSettingsController();
            //inject controllers
            commandFactory.DatabaseCommandFactory = new Model.DatabaseControllerCommands.DatabaseCommandFactory(databaseController);
            commandFactory.BookCommandFactory = new BookCommandFactory(bookController);
            // The forwarding controller uses the app settings form as its view, the same form
            // given to PhoneCTISettingsController.
            InitFwdController();
            InitAccController();
            InitLockController();
            InitSfxController();

            //finally
            InitPhoneCTIController();

            // This factory is set only after appController exists;
            // ctiController_OnConnectionOpened and the N hotkey draw their commands from it.
            commandFactory.MainUIControllerCommandsFactory = new MainUIControllerCommandsFactory(appController);


            //Register event handlers
            Window mainWindow = GetMainWindow().GetWindow();
            // Closing the main window runs MainFormClosed, which disposes controllers; Shutdown
            // reaches that path by closing the window.
            mainWindow.Closed += new EventHandler(MainFormClosed);
            mainWindow.KeyDown +=  showLogMonitor_HotKeyDown;

            //link controllers
            propertiesController.RegisterTelephoneController(ctiController);

            // Audio detection: when the devices query succeeds, multimedia is switched on only if
            // audio is available, and StoreSettings is true only in the no-audio case. When the
            // query fails, nothing is changed.
            GetDevicesAvailbeCmd getDevicesAvailbeCmd = commandFactory.VoIPCommandFactory.GetGetDevicesAvailbeCmd();
            if (getDevicesAvailbeCmd.Execute())
            {
                SetMultimediaCmd setMultiMediaCmd = commandFactory.AppCommandFactory.GetSetMultimediaCmd();
                setMultiMediaCmd.IsActive = getDevicesAvailbeCmd.AudioAvailbe;
                setMultiMediaCmd.StoreSettings = !getDevicesAvailbeCmd.AudioAvailbe;
                setMultiMediaCmd.Execute();
            }

            LinkVoIPControllerToLog();

            // UpdateResult goes to the dialog handler, which acts only on true; TerminateAndUpdate
            // closes the app unless a download is still running.
            GetPhoneCTIUpdate.InitEventHooks(commandFactory);
            GetPhoneCTIUpdate.UpdateResult += new EventHandler<DataEventArgs<bool>>(GetPhoneCTIUpdateDialog_UpdateResult);
            GetPhoneCTIUpdate.TerminateAndUpdate += new EventHandler(GetPhoneCTIUpdate_TerminateAndUpdate);

            if (UpdateCheckTimer == null)
            {
                UpdateCheckTimer = new System.Windows.Forms.Timer();
                // Next excludes its upper bound, so the interval lies between 3,600,000 and
                // 5,399,999 ms, about 60 to just under 90 minutes. It is drawn once and reused for
                // every later tick.
                int tickMin = 3600000;   //1h
                int tickMax = 5400000;   //1.5h
                // The seed is the current tick count truncated to int, so the interval varies with
                // the start time.
                Random random = new Random((int)DateTime.Now.Ticks);
                int timerVal = random.Next(tickMin, tickMax);

                UpdateCheckTimer.Interval = timerVal;
                UpdateCheckTimer.Tick += new EventHandler(UpdateCheckTimer_Tick);
                UpdateCheckTimer.Start();
            }

            // The periodic check stops when appController signals it;
            // GetPhoneCTIUpdateDialog_UpdateResult also stops it once an update is found.
            appController.OnUpdateCheckStop += new EventHandler(appController_OnUpdateCheckStop);
        }
        //------------------------------------ Update --------------------------

        private void appController_OnUpdateCheckStop(object sender, EventArgs e)
        {
            UpdateCheckTimer.Stop();
        }

        /// <summary>
        /// When no download is running and the CTIP2 link is down, re-enters the post-update path
        /// with false. That path ends in a fresh SetIP if the credentials are complete.
        /// </summary>
        private void ConnectionCheck_Tick(object sender, EventArgs e)
        {
            if (!GetPhoneCTIUpdate.DownloadInProgress)
            {
                if (CTIController.CTIP2Connected == false)
                {
                    GetPhoneCTIUpdate_UpdateResult(this, new DataEventArgs<bool>(false));
                }
            }
        }

        /// <summary>
        /// Periodic update check. It is skipped when no server IP is configured, when updates are
        /// disabled globally, or while a download is already running. The request URL combines the
        /// configured IP, the web port and a fixed update script path, and the switches ask the
        /// installer to run silently.
        /// </summary>
        private void UpdateCheckTimer_Tick(object sender, EventArgs e)
        {
            string ip = Properties.GalroliaSettings.Default.IpAddress;
            string port = Properties.GalroliaSettings.Default.WebPort.ToString();

            if ((!string.IsNullOrEmpty(ip)) && (Main.App.UPDATE_DISABLED == false))
            {
                if (GetPhoneCTIUpdate.DownloadInProgress == false)
                {
                    DownloadBinaryFile.Init();
                    GetPhoneCTIUpdate.UpdateCurrentVersion(
                        "http://" + ip + ":" + port + "/webcti/update.php",
                        "/SILENT /SMS /SUPPRESSMSGBOXES");
                }
            }
        }
 

        /// <summary>
        /// Closes the application for the installer only when no download is still running.
        /// </summary>
        private void GetPhoneCTIUpdate_TerminateAndUpdate(object sender, EventArgs e)
        {
            if (!GetPhoneCTIUpdate.DownloadInProgress)
            {
                appController.KillMainWindow();
            }
        }

        /// <summary>
        /// Connect or reconnect; called by the reconnect timer and after any settings change. Right
        /// after UpdateCurrentVersion returns, it calls GetPhoneCTIUpdate_UpdateResult(false), so
        /// login goes ahead whatever the check finds. An update that is found arrives separately
        /// through the UpdateResult event.
        /// </summary>
        public void EstablishConnection()
        {
            string pin = Properties.GalroliaSettings.Default.Pin;
            string phoneNumber = Properties.GalroliaSettings.Default.PhoneNumber;
            string ip = Properties.GalroliaSettings.Default.IpAddress;
            string port = Properties.GalroliaSettings.Default.WebPort.ToString();

            try
            {
                // Same gate as the periodic check: a server IP must be set, updates must be
                // enabled, and no download may be in progress.
                if ((!string.IsNullOrEmpty(ip)) && (Main.App.UPDATE_DISABLED == false))
                {
                    if (GetPhoneCTIUpdate.DownloadInProgress == false)
                    {
                        DownloadBinaryFile.Init();
                        GetPhoneCTIUpdate.UpdateCurrentVersion(
                            "http://" + ip + ":" + port + "/webcti/update.php",
                            "/SILENT /SMS /SUPPRESSMSGBOXES");
                        GetPhoneCTIUpdate_UpdateResult(this, new DataEventArgs<bool>(false));
                    }
                }
                else
                {
                    // Without the update path, a leftover in-progress flag is cleared so later
                    // checks from the timer are not blocked.
                    if (GetPhoneCTIUpdate.DownloadInProgress)
                    {
                        GetPhoneCTIUpdate.DownloadInProgress = false;
                    }
                    GetPhoneCTIUpdate_UpdateResult(this, new DataEventArgs<bool>(false));
                }
            }
            catch
            {
                // An exception from the update call still falls through to the connection path, so
                // a failing update request cannot block login.
                GetPhoneCTIUpdate_UpdateResult(this, new DataEventArgs<bool>(false));
            }
        }

        /// <summary>
        /// Only a positive result acts. The periodic timer is stopped and an OK warning dialog
        /// announces the install; its QueryResult starts the installer.
        /// </summary>
        private void GetPhoneCTIUpdateDialog_UpdateResult(object sender, DataEventArgs<bool> e)
        {
            if (e.Data)
            {
                UpdateCheckTimer.Stop();

                IDialogControl cmd = commandFactory.GuiDialog.GetDialogControl();

                cmd.Icon = DialogIcon.ICON_WARNING;
                cmd.Type = DialogType.DIALOG_OK;

                string msg = I18N._("There is a new PhoneCTI update waiting\nand it will be installed right now.\nApplication will be restarted.");

                cmd.QueryResult += new EventHandler<DataEventArgs<bool>>(cmd_QueryResult);
                cmd.Show(msg, string.Empty);
            }
        }

        /// <summary>
        /// The dialog answer in e is not read; LaunchUpdate alone decides whether the main window
        /// is killed.
        /// </summary>
        private void cmd_QueryResult(object sender, DataEventArgs<bool> e)
        {
            if (GetPhoneCTIUpdate.LaunchUpdate())
                appController.KillMainWindow();
        }

        /// <summary>
        /// Continues start-up after an update check. With false, it enforces a minimum Internet
        /// Explorer version, shows the main window once, picks credentials and, if they are
        /// complete, switches VoIP off and hands the IP to the CTI controller. With true, the main
        /// window is killed so the update can run.
        /// </summary>
        private void GetPhoneCTIUpdate_UpdateResult(object sender, DataEventArgs<bool> e)
        {
            try
            {
                // The version is split on '-', ' ' and '.', and the first part is taken as the
                // major number. For example, "6.0.2900" gives 6, which is below 7 and triggers the
                // dialog, while "11.0" passes. An empty version string also triggers it.
                string ieVersion = GetVersion.GetIEVersion();
                char[] separators = new char[] { '-', ' ', '.' };
                string[] versionParts = ieVersion.Split(separators);
                if (e.Data == false && (string.IsNullOrEmpty(ieVersion) || (versionParts != null && versionParts.Count() >= 1 && Convert.ToInt32(versionParts[0]) < 7)))
                {
                    IDialogControl dialog = commandFactory.GuiDialog.GetDialogControl();
                    dialog.Icon = DialogIcon.ICON_WARNING;
                    dialog.Type = DialogType.DIALOG_CANCEL;
                    string link = I18N._("http://windows.microsoft.com/en-US/internet-explorer/downloads/ie");
                    string message = I18N._("PhoneCTI needs to update your Internet Explorer version to work properly\nClick the link below then download and install newer version");
                    dialog.ShowModal(message, link);
                    // After the modal dialog closes, the app shuts down and this method returns
                    // without connecting.
                    Shutdown();
                    return;
                }
            }
            catch
            {
            }

            // Any exception in the version check, such as a non-numeric first part, is swallowed
            // and start-up continues as if the check had passed. isShown limits ShowMainWindow to
            // the first call, because this method runs again on every reconnect.
            if (!isShown)
            {
                isShown = true;
                try
                {
                    ShowMainWindow();
                }
                catch
                {
                }
            }


            // Saved settings are used unless App.LOGIN_ID, LOGIN_IP and LOGIN_PIN are all
            // non-empty. In that case those values replace the settings values in memory and
            // RememberPassword is forced on.
            string pin = Properties.GalroliaSettings.Default.Pin;
            string phoneNumber = Properties.GalroliaSettings.Default.PhoneNumber;
            string ip = Properties.GalroliaSettings.Default.IpAddress;
            bool remember = Properties.GalroliaSettings.Default.RememberPassword;
            //use mail login credentails
            if (!String.IsNullOrEmpty(Main.App.LOGIN_ID) && !String.IsNullOrEmpty(Main.App.LOGIN_IP) && !String.IsNullOrEmpty(Main.App.LOGIN_PIN))
            {
                pin = Main.App.LOGIN_PIN;
                phoneNumber = Main.App.LOGIN_ID;
                ip = Main.App.LOGIN_IP;
                Properties.GalroliaSettings.Default.RememberPassword = true;
                Properties.GalroliaSettings.Default.Pin = pin;
                Properties.GalroliaSettings.Default.PhoneNumber = phoneNumber;
                Properties.GalroliaSettings.Default.IpAddress = ip;
            }

            if (e.Data == false)
            {
                // A missing IP, PIN or phone number opens the settings window instead of
                // connecting.
                if (String.IsNullOrEmpty(ip) || (String.IsNullOrEmpty(pin) || String.IsNullOrEmpty(phoneNumber)))
                {
                    try
                    {
                        appSettingsController.ShowWindow(true, true);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // lastPin, lastPhoneNumber and lastIP start as empty strings, so Equals is
                    // never called on null; afterwards they hold the latest complete credentials.
                    bool restart = !lastPin.Equals(pin) || !lastPhoneNumber.Equals(phoneNumber) || !lastIP.Equals(ip);
                    bool isLogedIn = ctiController.IsLogedIn;

                    lastPin = pin;
                    lastPhoneNumber = phoneNumber;
                    lastIP = ip;

                    // VoIP is switched off before the CTI controller gets the IP. Login itself
                    // follows later, in ctiController_OnConnectionOpened.
                    DisableVoIPConnection();

                    ctiController.SetIP(ip);
                }
            }
            else
            {
                // A true result means an update is pending, so the main window is closed for it.
                appController.KillMainWindow();
            }

        }

        /// <summary>
        /// Shutdown, CloseMainWindow, ShowMainWindow and the constructor's event wiring all reach
        /// the CTI window through this method.
        /// </summary>
        public virtual IMainWindow GetMainWindow()
        {
            return iGUI.GetCTIWindow();
        }

        public ICrashWindow GetCrashWindow()
        {
            return iGUI.GetCrashWindow();
        }

        public IMailSenderObserver GetMailProgressWindow()
        {
            return iGUI.GetMailProgressWindow();
        }

        /// <summary>
        /// Shows msg in a warning dialog built by the command factory.
        /// </summary>
        public void ShowMessage(string msg)
        {
            WarningDialogCmd cmd = commandFactory.GetWarrningDialogCmd();
            cmd.Message = msg;
            cmd.Execute();
        }

        /// <summary>
        /// Created only once; the null guard keeps the existing controller on repeated calls, like
        /// the other guarded Init methods.
        /// </summary>
        private void InitAccController()
        {

            if (accConfigController == null)
            {
                accConfigController = new PhoneCTIAccConfigController(
                    iGUI.GetAccConfigControl(),
                    commandFactory
                    );
            }
        }

        private void InitFwdController()
        {


            if (fwdConfigController == null)
            {
                fwdConfigController = new PhoneCTIFwdConfigController(
                    iGUI.GetFormAppSettings(),
                    commandFactory
                    );
            }

        }



        private void InitLockController()
        {

            if (lockConfigController == null)
            {
                lockConfigController = new PhoneCTILockConfigController(
                    iGUI.GetLockConfigControl(),
                    commandFactory
                    );
            }

        }

        /// <summary>
        /// Not guarded: each call replaces clientInfoController with a new instance.
        /// </summary>
        private void InitClientInfoController()
        {
            clientInfoController = new ClientInfoController(commandFactory);
        }
        /// <summary>
        /// Links terminal validation into client info: the cast needs the concrete
        /// ClientInfoController created just before, and an arriving ID is passed to
        /// terminalTypeController.OnIdArrive.
        /// </summary>
        private void InitTerminalTypeController()
        {
            terminalTypeController = new Model.TerminalTypeController.TerminalTypeController(commandFactory);
            terminalTypeController.OnInvalidTerminalEvent += new EventHandler(terminalTypeController_OnInvalidTerminalEvent);
            ((ClientInfoController)clientInfoController).ValidateTermType = terminalTypeController.OnIdArrive;
        }

        /// <summary>
        /// Handles a forbidden terminal. invalidTerminal is set, so later socket or watchdog errors
        /// take the other branches of the error handler; the error is recorded in the log monitor,
        /// the connection is dropped, and an error dialog is shown.
        /// ctiController_OnConnectionOpened clears the flag again.
        /// </summary>
        private void terminalTypeController_OnInvalidTerminalEvent(object sender, EventArgs e)
        {
            invalidTerminal = true;
            string errorMessage = I18N._("Forbidden terminal type.");

            CLogger.WriteLog(ELogLevel.DEBUG, errorMessage);
            iLogCtip2Monitor.Error(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>(
                        new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error(
                            errorMessage)));
            Disconnect();

            ErrorDialogCmd cmd = commandFactory.GetErrorDialogCmd();
            cmd.Message = I18N._("Galrolia PhoneCTI application supports only system phones! Connecting into phone exchange has been canceled.");
            cmd.Execute();

        }

        /// <summary>
        /// Built last because its constructor takes the CTI, settings and database controllers
        /// along with iGUI and commandFactory.
        /// </summary>
        private void InitPhoneCTIController()
        {

            if (appController == null)
            {
                appController = new PhoneCTIController(
                    ctiController, appSettingsController, databaseController, iGUI, commandFactory);
            }

        }

        private void InitConferenceController()
        {
        }

        /// <summary>
        /// Creates the CTI controller and its command factory, then attaches the log monitor before
        /// this class's own handlers. Because multicast delegates run in subscription order, the
        /// monitor sees errors and opened connections first.
        /// </summary>
        private void InitCTIController()
        {
            if (ctiController == null)
            {
                ctiController = new CTIController(commandFactory);
                commandFactory.CTIControllerCommandsFactory =
                    new CTIControllerCommandsFactory(ctiController);

                InitLogCtip2Monitor();
                ctiController.OnErrorStateCtip2Event += new EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>>(telephoneController_OnErrorStateEvent);
                ctiController.OnConnectionOpenedCtip2Event += new EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.ConnectionOpened>>(ctiController_OnConnectionOpened);
                ctiController.OnContactSyncEnded += new EventHandler(ctiController_OnContactSyncEnded);
            }
        }

        /// <summary>
        /// Once the contact sync ends, XMPP login starts for the active accounts.
        /// </summary>
        void ctiController_OnContactSyncEnded(object sender, EventArgs e)
        {
            ActivateAllXMPPAccounts();
        }

        /// <summary>
        /// Subscribes the connection-change handler, then runs one XMPPLoginCmd per stored account
        /// with IsActive set. If there is no stored account list, no login is attempted.
        /// </summary>
        private void ActivateAllXMPPAccounts()
        {
            XMPPController.OnXMPPAccountConnectionChange += new EventHandler<DataEventArgs<SeldaRix.Data.XMPPAccount>>(
                XMPPController_OnXMPPAccountConnectionChange);
            if (Properties.GalroliaSettings.Default.XMPPAccounts != null)
            {
                foreach (SeldaRix.Data.XMPPAccount account in
                    Properties.GalroliaSettings.Default.XMPPAccounts.Accounts.Where(
                        p => p.IsActive))
                {
                    XMPPLoginCmd cmd = commandFactory.XMPPControllerCommandsFactory.GetXMPPLoginCmd();
                    cmd.Param = account;
                    cmd.Execute();
                }
            }
        }

        public void KillMainWindow()
        {
            appController.KillMainWindow();
        }

        /// <summary>
        /// Last state written by the connection-change handler; this one value is shared by all
        /// XMPP accounts.
        /// </summary>
        private SeldaRix.Data.XMPPState last_state;
        /// <summary>
        /// Applies a state change to the stored account with the same user name and server; events
        /// for unknown accounts change nothing. While last_state is NONE, only CONNECTED or NONE
        /// updates are copied; otherwise every update is copied. last_state then takes the
        /// account's state, whether or not it was updated, and a CONNECTED event also marks the
        /// account active.
        /// </summary>
        private void XMPPController_OnXMPPAccountConnectionChange(object sender, DataEventArgs<SeldaRix.Data.XMPPAccount> e)
        {
            if (Properties.GalroliaSettings.Default.XMPPAccounts != null)
            {
                SeldaRix.Data.XMPPAccount acc = Properties.GalroliaSettings.Default.XMPPAccounts.Accounts.Where(p =>
                    p.UserName.Equals(e.Data.UserName) && p.Server.Equals(e.Data.Server)).FirstOrDefault();

                if (acc != null)
                {
                    if (last_state == SeldaRix.Data.XMPPState.NONE)
                    {
                        if (e.Data.StateType == SeldaRix.Data.XMPPState.CONNECTED ||
                            e.Data.StateType == SeldaRix.Data.XMPPState.NONE)
                        {
                            acc.State = e.Data.State;
                            acc.StateType = e.Data.StateType;
                        }
                    }
                    else
                    {
                        acc.State = e.Data.State;
                        acc.StateType = e.Data.StateType;
                    }
                    last_state = acc.StateType;
                    if (e.Data.StateType == SeldaRix.Data.XMPPState.CONNECTED)
                        acc.IsActive = true;
                }
            }
        }

        /// <summary>
        /// On each new connection, the invalid-terminal flag is cleared and the main UI state is
        /// restored. Login then uses the phone number and PIN from settings, which may hold login
        /// values copied in by GetPhoneCTIUpdate_UpdateResult.
        /// </summary>
        private void ctiController_OnConnectionOpened(object sender, DataEventArgs<QualaZo.Model.ModelApi.Communication.ConnectionOpened> e)
        {
            invalidTerminal = false;
            RestoreStateCmd cmd = commandFactory.MainUIControllerCommandsFactory.GetRestoreStateCmd();
            cmd.Execute();
            ctiController.Login(Properties.GalroliaSettings.Default.PhoneNumber, Properties.GalroliaSettings.Default.Pin);
        }

        /// <summary>
        /// Every branch, including the catch, ends in ReconnectPerform, so any CTI error restarts
        /// the reconnect timer; the conditions only choose which debug lines are logged. The first
        /// branch covers socket and watchdog errors that are not login errors while the terminal is
        /// valid.
        /// </summary>
        private void telephoneController_OnErrorStateEvent(object sender, DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError> e)
        {
            try
            {
                if (!(e.Data is QualaZo.Model.ModelApi.Communication.Error.ILoginError) && !invalidTerminal &&
                    (e.Data is QualaZo.Model.Connections.TCPIP.Error.SocketError ||
                    e.Data is QualaZo.Model.Communication.Protocols.Ctip2.Error.WatchdogTimeoutError))
                {
                    ReconnectPerform();
                }
                else if (!(e.Data is QualaZo.Model.Communication.Protocols.Ctip2.Error.TimeoutError))
                {
                    CLogger.WriteLog(ELogLevel.DEBUG, "Skip reconnect timer");
                    ReconnectAbandon();
                    ReconnectPerform();
                }
                else
                {
                    CLogger.WriteLog(ELogLevel.DEBUG, "Skip reconnect timer II");
                    ReconnectAbandon();
                    ReconnectPerform();
                }
            }
            catch
            {
                CLogger.WriteLog(ELogLevel.DEBUG, "Skip reconnect timer III");
                ReconnectAbandon();
                ReconnectPerform();
            }
        }
        /// <summary>
        /// Only writes a log line; it leaves the reconnect timer untouched.
        /// </summary>
        private static void ReconnectAbandon()
        {
            CLogger.WriteLog(ELogLevel.DEBUG, "Skip reconnect timer - login error");
        }
        /// <summary>
        /// Restarts the TimeoutTimer; its expiry runs reconnectTimer_OnTimeoutElapsed, which calls
        /// EstablishConnection.
        /// </summary>
        private void ReconnectPerform()
        {
            CLogger.WriteLog(ELogLevel.DEBUG, "Restarting reconnect timer");
            reconnectTimer.Restart();
        }

        /// <summary>
        /// Adds 0 to 2999 ms to the configured ReconnectTimeout. For example, a 5000 ms setting
        /// with an offset of 1200 gives 6200 ms. Random is seeded with 0, so the offset is the same
        /// on every start. The timeout is fixed here, so later changes to the setting do not reach
        /// the timer.
        /// </summary>
        private void InitReconnectTimer()
        {
            Random random = new Random(0);
            int randomMs = random.Next(3000);
            reconnectTimer = new TimeoutTimer((uint)(Properties.GalroliaSettings.Default.ReconnectTimeout + randomMs));
            reconnectTimer.OnTimeoutElapsed += new TimeoutElapsed(reconnectTimer_OnTimeoutElapsed);
            CLogger.WriteLog(ELogLevel.DEBUG, "Initializing reconnect timer");
        }

        /// <summary>
        /// Reconnect attempt. If EstablishConnection throws, the connection path is still entered
        /// with no update pending.
        /// </summary>
        private void reconnectTimer_OnTimeoutElapsed()
        {
            CLogger.WriteLog(ELogLevel.DEBUG, "Elapsed reconnect timer event");
            try
            {
                EstablishConnection();
            }
            catch (Exception e)
            {
                CLogger.WriteLog(ELogLevel.DEBUG, "Elapsed reconnect timer event + Establish connection error + " + e.Message);
                GetPhoneCTIUpdate_UpdateResult(this, new DataEventArgs<bool>(false));
            }

        }

        private void InitDatabaseController()
        {

            if (databaseController == null)
            {
                // The database controller's licence-change event keeps the splash screen's licence
                // display current.
                databaseController = new PhoneCTIDatabaseController(commandFactory);
                databaseController.OnLicenceChange += new EventHandler(databaseController_OnLicenceChange);
            }

        }

        /// <summary>
        /// Copies the current user's licence onto the concrete SplashScreen view whenever the
        /// database reports a licence change.
        /// </summary>
        void databaseController_OnLicenceChange(object sender, EventArgs e)
        {
            ISplashScreen splash = iGUI.GetSplashScreen();
            if (splash != null)
            {
                (splash as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.SplashScreen).Licence = databaseController.AppUser.Licence;
            }
        }

        private void InitBookController()
        {

            if (bookController == null)
            {
                bookController = new Model.BookCollectorController(15);
            }
        }

        private void InitRouteStateAssembler()
        {
            if (routeStateAsseblerController == null)
            {
                // The assembler's command factory is registered right away, so later controllers
                // built in the constructor can request its commands.
                routeStateAsseblerController = new QualaZo.Model.CallsState.StateAssemberController(
                    commandFactory
                    );

                commandFactory.StateAssemblerCommandFactory =
                    new Model.StateAssemblerControllerCommands.StateAssemblerCmdFactory(routeStateAsseblerController);
            }
        }

        /// <summary>
        /// Takes the GUI's log window and feeds it CTIP2 log, error, connection-opened and
        /// connection-closed events. Frames typed into the monitor are sent out through
        /// SendFrameCmd.
        /// </summary>
        private void InitLogCtip2Monitor()
        {
            if (iLogCtip2Monitor == null)
            {

                iLogCtip2Monitor = iGUI.GetLogCtip2Window();

                ((ILogMonitor)iLogCtip2Monitor).ChangeTitle("LogCtip2");
                ctiController.OnLogCtip2Event += iLogCtip2Monitor.Log;
                ctiController.OnErrorStateCtip2Event += new EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>>(iLogCtip2Monitor.Error);
                ctiController.OnConnectionOpenedCtip2Event += new EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.ConnectionOpened>>(iLogCtip2Monitor.ConnectionOpened);
                ctiController.OnConnectionClosedCtip2Event += new EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.ConnectionClosed>>(iLogCtip2Monitor.ConnectionClosed);
                iLogCtip2Monitor.OnSendFrameRequest += new EventHandler<DataEventArgs<string>>(PhoneCTIAppController_OnSendFrameRequest);
            }
        }

        private void InitXMPPController()
        {
            // Fetches the log window again, overwriting iLogCtip2Monitor with whatever the GUI
            // returns now, and routes XMPP log items into it. The XMPP command factory registered
            // here is what ActivateAllXMPPAccounts uses.
            iLogCtip2Monitor = iGUI.GetLogCtip2Window();
            xmppController = new XMPPController(commandFactory);
            commandFactory.XMPPControllerCommandsFactory = new XMPPControllerCommandsFactory(xmppController);
            xmppController.OnXMPPLog += new EventHandler<DataEventArgs<QualaZo.Model.Logs.IXMPPLogItem>>(iLogCtip2Monitor.Log);
        }

        /// <summary>
        /// The monitor's frame text is passed unchanged as the CTIP2 frame content.
        /// </summary>
        void PhoneCTIAppController_OnSendFrameRequest(object sender, DataEventArgs<string> e)
        {
            SendFrameCmd cmd = commandFactory.Ctip2ControllerCommandsFactory.GetSendFrameCmd();
            cmd.FrameContent = e.Data;
            cmd.Execute();
        }

        /// <summary>
        /// LogState and LogError do nothing until the log monitor exists.
        /// </summary>
        public void LogState(QualaZo.Model.Tracing.IAppStateItem state)
        {
            if (iLogCtip2Monitor != null)
            {
                iLogCtip2Monitor.UpdateConnState(state);
            }
        }
        public void LogError(string message)
        {
            if (iLogCtip2Monitor != null)
            {
                iLogCtip2Monitor.Error(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>(
                        new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error(message)));
            }
        }

        /// <summary>
        /// Debug hotkeys, all with Left Ctrl and Left Alt held: F1 or 1 opens the log monitor, R
        /// writes the PIN back to itself and saves, M toggles a hidden cursor, C opens a camera
        /// window, N runs the window mode command, F2 or 2 opens the config folder, and Q flips the
        /// style flag and saves. Keys are checked in that order, so only the first held key acts.
        /// </summary>
        private void showLogMonitor_HotKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.IsKeyDown(Key.LeftAlt) && e.KeyboardDevice.IsKeyDown(Key.LeftCtrl))
            {
                if (e.KeyboardDevice.IsKeyDown(Key.F1) || e.KeyboardDevice.IsKeyDown(Key.D1))
                {
                    iLogCtip2Monitor.ShowWindow(false);
                }
                else if (e.KeyboardDevice.IsKeyDown(Key.R))
                {
                    Properties.GalroliaSettings.Default.Pin = Properties.GalroliaSettings.Default.Pin; Properties.GalroliaSettings.Default.Save();
                }
                else if (e.KeyboardDevice.IsKeyDown(Key.M))
                {
                    if (Mouse.OverrideCursor != null)
                    {
                        Mouse.OverrideCursor = null;
                    }
                    else
                    {
                        Mouse.OverrideCursor = Cursors.None;
                    }
                }
                else if (e.KeyboardDevice.IsKeyDown(Key.C))
                {
                    (new CamVideoWindowWFVLC()).Show();
                }
                else if (e.KeyboardDevice.IsKeyDown(Key.N))
                {
                    WindowModeCmd cmd = commandFactory.MainUIControllerCommandsFactory.GetWindowModeCmd();
                    cmd.Execute();
                }
                else if (e.KeyboardDevice.IsKeyDown(Key.F2) || e.KeyboardDevice.IsKeyDown(Key.D2))
                {
                    FileManager.OpenFolder(Properties.GalroliaSettings.Default.ConfigFileDirectory);
                }
                else if (e.KeyboardDevice.IsKeyDown(Key.Q))
                {
                    Properties.GalroliaSettings.Default.IsPeldavexStyle = !Properties.GalroliaSettings.Default.IsPeldavexStyle;
                    Properties.GalroliaSettings.Default.Save();
                }
            }
            else if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) && e.KeyboardDevice.IsKeyDown(Key.M))
            {
                // Left Ctrl plus M without Alt toggles the hidden cursor the same way.
                if (Mouse.OverrideCursor != null)
                {
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    Mouse.OverrideCursor = Cursors.None;
                }

            }
        }

        private void InitAppSettingsController()
        {
            if (appSettingsController == null)
            {
                appSettingsController = new PhoneCTISettingsController(
                    iGUI.GetFormAppSettings(), commandFactory);
            }

        }

        private void InitPhoneStateController()
        {
            if (phoneStateController == null)
            {
                // The phone state controller's command factory is registered right after it is
                // built, mirroring the route state assembler.
                phoneStateController = new Model.PhoneStateController.PhoneStateController(
                    commandFactory
                    );

                commandFactory.PhoneStateCtrlCmdsFactory = new
                    Model.PhoneStateController.Commands.PhoneStateCtrlCmdsFactory(
                    phoneStateController
                    );
            }
        }



        private void InitNotificationController()
        {
            if (notificationsController == null)
            {
                notificationsController = new NotificationsController(
                    iGUI.GetNotificationsWindow(),
                    commandFactory
                    );
            }
        }

        /// <summary>
        /// Not guarded: each call creates a new PropertiesController and subscribes to it.
        /// </summary>
        private void InitPropertiesController()
        {
            propertiesController = new
                PropertiesController();

            propertiesController.SettingsChanged +=
                new EventHandler<DataEventArgs<bool>>
                (
                    propertiesController_SettingsChanged
                );
        }

        /// <summary>
        /// Any settings change runs a full EstablishConnection, so new credentials or a new IP take
        /// effect at once.
        /// </summary>
        void propertiesController_SettingsChanged(object sender, DataEventArgs<bool> e)
        {
            CLogger.WriteLog(ELogLevel.DEBUG, "Disabling reconnect timer");
            EstablishConnection();
        }

        private void InitSfxController()
        {
            sfxController = new SfxController(
                commandFactory
                );
        }

        private void SetVoipSettingsVisibility(bool isVisible)
        {
        }

        /// <summary>
        /// Initialised first in the constructor; the controller itself is registered as
        /// commandFactory.JabraHIDFactory.
        /// </summary>
        private void InitJabraHIDController()
        {
            jabraHIDController = new JabraHIDController(commandFactory);
            jabraHIDController.Initialize();
            commandFactory.JabraHIDFactory = jabraHIDController;
        }

        /// <summary>
        /// The SIP controller is registered as the SIP factory and as a ready-mode observer on the
        /// CTIP2 side. If that registration fails, the exception propagates out of the constructor.
        /// </summary>
        private void InitSIPController()
        {
            sIPController = new SIPController(commandFactory);
            sIPController.Init();
            commandFactory.SIPFactory = sIPController;

            //logs to debug log
            sIPController.OnLogMessageIncoming += new EventHandler(sIPController_OnLogMessageIncoming);

            Model.Ctip2ControllerCommands.AddReadyModeObserverCmd cmd = commandFactory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            cmd.ReadyMadeObserver = sIPController;
            if (!cmd.Execute())
            {
                throw new Exception("PhoneStateController.InitReadyMadeObservation");
            }
        }

        /// <summary>
        /// Only LogEntry senders are logged: the entry arrives as the sender, not in the EventArgs,
        /// and its message and level are copied into a VOIPLogItem for the monitor.
        /// </summary>
        private void sIPController_OnLogMessageIncoming(object sender, EventArgs e)
        {
            if (sender != null && sender is LogEntry)
            {
                QualaZo.Model.Logs.IVOIPLogItem logEntry = new QualaZo.Model.Logs.VOIPLogItem((sender as LogEntry).msg, (sender as LogEntry).level);
                iLogCtip2Monitor.Log(this, new DataEventArgs<QualaZo.Model.Logs.IVOIPLogItem>(logEntry));
            }
        }

        private void LinkVoIPControllerToLog()
        {
        }

        /// <summary>
        /// Disposes only the CTI, database and sfx controllers, each guarded against null.
        /// </summary>
        private void MainFormClosed(object sender, EventArgs e)
        {
            //clean/release
            if (ctiController != null)
            {
                ctiController.Dispose();
            }
            if (databaseController != null)
            {
                databaseController.Dispose();
            }
            if (sfxController != null)
            {
                sfxController.Dispose();
            }

        }

        /// <summary>
        /// ShowAboutCmd is handled here by opening the About screen. Other commands go to
        /// appController and are dropped if it does not exist yet.
        /// </summary>
        public void ServeAppController(BaseCmd command)
        {
            if (command is ShowAboutCmd)
            {
                iGUI.GetAboutScreen().ShowAbout();
            }
            else if (appController != null)
            {
                appController.ServeAppController(command);
            }
        }

        public void ServeAppController(AppCommand command)
        {
        }

        /// <summary>
        /// These forwarders pass each command to the controller that owns it without a null check,
        /// unlike ServeSfxController, so they rely on the constructor having built those
        /// controllers.
        /// </summary>
        public void ServeDatabaseController(Model.DatabaseControllerCommands.DatabaseCmd command)
        {
            databaseController.ServeDatabaseController(command);
        }

        public void ServePropertiesController(Model.PropertiesControllerCommands.IPropertiesCmd cmd)
        {
            propertiesController.ServePropertiesController(cmd);
        }

        public void ServeAppSettingsController(IAppSettingsCmd cmd)
        {
            appSettingsController.ServeAppSettingsController(cmd);
        }

        public void ServeNotificationsController(BaseCmd command)
        {
            notificationsController.ServeNotificationsController(command);
        }

        public void ServeCTIController(ICtiCmd command)
        {
            ctiController.ServeCTIController(command);
        }

        /// <summary>
        /// CTIP2 and services commands are served by the same CTI controller as plain CTI commands.
        /// </summary>
        public void ServeCtip2Controller(Model.Ctip2ControllerCommands.ICtip2Cmd command)
        {
            ctiController.ServeCtip2Controller(command);
        }

        public void ServeAccConfigController(IAccCtrlCmd command)
        {
            accConfigController.ServeAccConfigController(command);
        }

        public void ServeFwdConfigController(IFwdCtrlCmd command)
        {
            fwdConfigController.ServeFwdConfigController(command);
        }

        public void ServeLockConfigController(ILockCtrlCmd command)
        {
            lockConfigController.ServeLockConfigController(command);
        }

        public void ServeServicesController(Model.ServicesControllerCommends.IServicesCmd command)
        {
            ctiController.ServeServicesController(command);
        }

        public void ServeBookCollectorController(IBookCmd command)
        {
            bookController.ServeBookCollectorController(command);
        }


        public void ServeClientInfoController(Model.ClientInfoControllerCommands.IClientInfoCmd command)
        {
            clientInfoController.ServeClientInfoController(command);
        }

        /// <summary>
        /// Visitor dispatch: the command calls back into this controller for whatever it needs.
        /// </summary>
        public void ServeMainController(MainControllerCommands.IMainCtrlCmd cmd)
        {
            cmd.VisitMainController(this);
        }




        /// <summary>
        /// Always returns true. The close is only queued, so the window may still be open when this
        /// returns.
        /// </summary>
        public bool Shutdown()
        {
            bool result = true;
            CloseMainWindow();
            return result;
        }

        /// <summary>
        /// BeginInvoke at Background priority queues Close on the window's dispatcher behind
        /// pending higher-priority work. The resulting Closed event reaches MainFormClosed.
        /// </summary>
        private void CloseMainWindow()
        {

            Window main = GetMainWindow().GetWindow();
            main.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                (DispatcherOperationCallback)
                delegate
                {
                    main.Close();
                    return null;
                }, null);
        }

        public void ServeSfxController(ISfxCmd command)
        {
            if (sfxController != null)
            {
                sfxController.ServeSfxController(command);
            }
        }

        public void ServeMainUIController(IMainUICmd cmd)
        {
            cmd.VisitMainUIController(appController);
        }

        /// <summary>
        /// On first start, the splash is hidden and the cleared FirstStart flag is saved before the
        /// window appears. On later starts, the window is shown first and the splash hidden
        /// afterwards.
        /// </summary>
        public void ShowMainWindow()
        {
            if (Properties.GalroliaSettings.Default.FirstStart)
            {
                iGUI.GetSplashScreen().Visible = false; ;
                Properties.GalroliaSettings.Default.FirstStart = false;
                Properties.GalroliaSettings.Default.Save();

                GetMainWindow().GetWindow().Show();
            }
            else
            {
                GetMainWindow().GetWindow().Show();
                iGUI.GetSplashScreen().Visible = false;
            }
        }

        public void ServeMultimediaController(AppCommand command)
        {
        }



        public void ServeVoIPController(IVoIPCmd command)
        {
            // The command visits the SIP controller, which handles VoIP commands.
            command.VisitVoIPController(sIPController);
        }

        /// <summary>
        /// Switches the VoIP connection off through ManageVoIPConnectionCmd.
        /// </summary>
        private void DisableVoIPConnection()
        {
            ManageVoIPConnectionCmd cmd = commandFactory.VoIPCommandFactory.GetManageVoIPConnectionCmd();
            cmd.On = false;
            cmd.Execute();

        }

        /// <summary>
        /// If VoIP is enabled in properties but the PBX reports no VoIP, the last error is shown
        /// and the connection is left as it is. Otherwise, the connection is switched on or off to
        /// match the enabled setting.
        /// </summary>
        private void VoIPManageConnection()
        {
            bool ok = true;
            GetVoIPPbxAvailbeCmd cmd = commandFactory.VoIPCommandFactory.GetGetVoIPPbxAvailbeCmd();
            cmd.Execute();
            if (propertiesController.GetVoIPEnabled() && !cmd.VoIPAvailbe)
            {
                ok = false;
                ShowLastErrorCmd showLastError = commandFactory.VoIPCommandFactory.GetShowLastErrorCmd();
                showLastError.Execute();
            }

            if (ok)
            {
                //Audio+Video codecs enabled
                ManageVoIPConnectionCmd voIPCmd = commandFactory.VoIPCommandFactory.GetManageVoIPConnectionCmd();
                voIPCmd.On = propertiesController.GetVoIPEnabled();
                voIPCmd.Execute();
            }

        }

        /// <summary>
        /// Logs out before dropping the connection; the closing call only writes a log line.
        /// </summary>
        internal void Disconnect()
        {
            ctiController.Logout();
            ctiController.TryToDisconnect();
            ReconnectAbandon();
        }





        /// <summary>
        /// The controller fields below are filled by the Init methods in constructor order, and the
        /// Serve methods assume they are set.
        /// </summary>
        PhoneCTISettingsController appSettingsController;

        PhoneCTIController appController = null;

        CTIController ctiController = null;

        QualaZo.Controller.Model.IXMPPController xmppController = null;

        /// <summary>
        /// True between a forbidden-terminal event and the next opened connection; read by the CTI
        /// error handler.
        /// </summary>
        bool invalidTerminal = false;
        PhoneCTIDatabaseController databaseController = null;

        ILogMonitor iLogCtip2Monitor = null;

        QualaZo.Model.CallsState.StateAssemberController routeStateAsseblerController = null;




        Model.PhoneStateController.IPhoneStateController phoneStateController = null;
        NotificationsController notificationsController = null;
        Model.IClientInfoController clientInfoController = null;
        Model.TerminalTypeController.TerminalTypeController terminalTypeController = null;
        Model.IBookCollectorController bookController = null;
        Model.PropertiesController propertiesController = null;
        IAccConfigController accConfigController = null;
        IFwdConfigController fwdConfigController = null;
        ILockConfigController lockConfigController = null;


        SIPController sIPController = null;
        IJabraHIDController jabraHIDController = null;


        ISfxController sfxController = null;

        /// <summary>
        /// Source of every view used here: windows, dialogs, log monitor and splash screen.
        /// </summary>
        internal IGUI iGUI = null;
        CommandFactory commandFactory = null;

        /// <summary>
        /// Set on the first GetPhoneCTIUpdate_UpdateResult call so the main window is shown only
        /// once.
        /// </summary>
        bool isShown = false;

        /// <summary>
        /// A Windows Forms timer, which raises Tick on the thread that created it, here the
        /// constructor's thread.
        /// </summary>
        public System.Windows.Forms.Timer UpdateCheckTimer = null;




        /// <summary>
        /// Credentials from the last complete connection attempt.
        /// </summary>
        string lastPin = string.Empty;
        string lastPhoneNumber = string.Empty;
        string lastIP = string.Empty;

        /// <summary>
        /// Created by InitReconnectTimer with a fixed timeout, and restarted by ReconnectPerform
        /// after CTI errors.
        /// </summary>
        TimeoutTimer reconnectTimer = null;

    }

}
