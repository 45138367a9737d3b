/*
 * Runs the CTI II login sequence and forwards protocol commands for one controller instance. SetIP
 * asks the Connector singleton for a connection, and the connection comes back through
 * DoOnAssignConnection. Login then handshakes and sends a get-salt request that carries the login,
 * with the pin held in the command's UserObject. Either the salt feedback (encrypted password) or
 * a negative salt result (pin as given) leads to SendLogin. A positive login result starts the
 * allowed-app-type query, and the session counts as logged in only when an app type matching
 * PHONE_CTI or TOUCH_CTI fires ready mode.
 */
namespace QualaZo.Controller.Model
{
    using System;
    using System.Collections.Generic;
    using QualaZo.Controller.Commands;
    using QualaZo.Model.Communication.Protocols.Ctip2;
    using QualaZo.Model.Communication.Protocols.Ctip2.Calls;
    using QualaZo.Model.Communication.Protocols.Ctip2.Log;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
    using QualaZo.Model.ModelApi;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.ModelApi.Communication.Ctip2;
    using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
    using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
    using QualaZo.Model.ModelApi.Communication.Error;
    using QualaZo.QualaZo_II.log4net;
    using QualaZo.QualaZo_II.Tools;
    using QualaZo.Controller.ViewController;
    using QualaZo.Controller.Model.Ctip2ControllerCommands;
    using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
    using QualaZo.Controller.Model.Ctip2ControllerCommands.Log;
    using QualaZo.Controller.Model.Ctip2ControllerCommands.DB;
    using System.Collections.Concurrent;
    using SeldaRix.Data;
    using Galrolia.Localization;
    using QualaZo.Model.Logs;
    using Org.BouncyCastle.Utilities;
    using SeldaRix.Data.History;
    using QualaZo.Properties;
    using QualaZo.Main;

    /// <summary>
    /// Controller of CTI II protocol.
    /// </summary>
    internal partial class Ctip2Controller : ICtip2ControllerTimeout
    {
        #region Events
        /// <summary>
        /// Fires when getSalt is responded.
        /// </summary>
        public event EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGetSaltREQResult;
        /// <summary>
        /// Fires when gatSalt return some informations eg. salt. 
        /// </summary>
        public event EventHandler<DataEventArgs<object>> OnGetSaltREQFeedback;
        /// <summary>
        /// Fires when a log of ctip2 session has been established.
        /// </summary>
        public event EventHandler<DataEventArgs<IResTermType>> OnLogTermType;
        /// <summary>
        /// Fires when an app type for ctip2 session has been established.
        /// </summary>
        public event EventHandler<DataEventArgs<IResAppType>> OnLogAppType;
        #endregion

        #region Variables
        /// <summary>
        /// Passed to FireReadyMode once an accepted app type arrives.
        /// </summary>
        private ILogInfo logInfo = null;
        private IError lastError = null;
        private List<IServerInfoPart> versionCTIP2 = null;
        private IConnection iConnection = null;

        private CommandFactory commandFactory = null;
        /// <summary>
        /// Checked for null by IsProtocolVersionCorrect and the Perform methods, but Login
        /// dereferences it directly, so it must be set before Login is called.
        /// </summary>
        private IProtocolCtip2 protocolCtip2 = null;
        private List<ICtip2AsynCmd> lWaitingForResult = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commandFactory">Command factory param.</param>
        public Ctip2Controller(CommandFactory commandFactory)
        {
            // A null factory is rejected at once, because every command in the login chain is
            // created through it.
            if (commandFactory != null)
            {
                this.commandFactory = commandFactory;
              
                VersionCTIP2 = null;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns false when no protocol is attached, so callers never see a null protocol here.
        /// </summary>
        public bool IsProtocolVersionCorrect()
        {
            // Casts to the concrete ProtocolCtip2 to read CorrectProtocolVersion, which assumes
            // protocolCtip2 is that type.
            return protocolCtip2 != null ? (protocolCtip2 as ProtocolCtip2).CorrectProtocolVersion : false;
        }

        public void SetIP(string ip)
        {
            // The callback is registered before the request so the assignment from
            // GetNewConnection is not missed, and each call replaces any earlier handler.
            Connector.GetInstance().OnAssignConnection = DoOnAssignConnection;
            Connector.GetInstance().GetNewConnection(iConnection, ip);
        }

        public void Login(string login, string pin)
        {
            // Cleared first so the session stays logged out until DoOnAppType accepts an app type.
            IsLogedIn = false;
            protocolCtip2.Handshake();
            // 1. get salt
            GetSaltREQCmd saltCmd = commandFactory.Ctip2ControllerCommandsFactory.GetGetSaltCmd();
            saltCmd.Param = new GetSaltREQParam();
            saltCmd.Param.Login = login;
            // The pin rides in UserObject so that both salt handlers can read it back later,
            // either to encrypt it or to send it as it is.
            saltCmd.UserObject = pin;
            saltCmd.OnGetSaltFeedback += salt_OnGetSaltFeedback;
            saltCmd.OnResult += salt_OnResult;
            saltCmd.Execute();
        }

        /// <summary>
        /// A negative result whose code is not NO_ERROR means no salt is available, so the session
        /// is marked unencrypted and the login goes out with the stored pin. A negative result with
        /// NO_ERROR does nothing.
        /// </summary>
        void salt_OnResult(object sender, DataEventMultiArgs<GetSaltREQCmd, ICmdResult> e)
        {
            if (e.Data2 is CmdNegativeResult)
            {
                if ((e.Data2 as CmdNegativeResult).Code != NACode.NO_ERROR)
                {
                    App.IsConnectionEncrypted = false;
                    SendLogin(e.Data1.Param.Login, e.Data1.UserObject.ToString());
                }
            }           
        }

        /// <summary>
        /// Handles a returned salt: it marks the connection as encrypted and combines the pin, the
        /// salt and the embedded public key into the value sent as the password.
        /// </summary>
        void salt_OnGetSaltFeedback(object sender, DataEventArgs<object> e)
        {
            if (sender is GetSaltREQCmd)
            {
                GetSaltREQCmd cmd = sender as GetSaltREQCmd;
                string salt = (e.Data as GetSaltResult).Salt.ToString();
                App.IsConnectionEncrypted = true;
                try
                {
                    string dataToHash = GalroliaCrypto.EncryptGalroliaPassword(cmd.UserObject.ToString(), salt, "-----BEGIN PUBLIC KEY-----\nMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDq9CqA+GcB4o6hBNWfktwqEQdy\npxo62BEfZNEVOlCbe6BhQbnat9ercCkR1xYTxZKVv+c3ML3zg7vbt7axgi+QZHNW\nyRa4ud2Db1+2gLxoZPyqrylgWOBO64wLYWhI8nIMXvWMztOUaW9M61GZAvvu7vxg\nxkMWR0HeZaQXw9X+MwIDAQAB\n-----END PUBLIC KEY-----", true);
                    // An empty result is turned into an exception, so the catch below handles it
                    // the same way as an encryption failure.
                    if (String.IsNullOrEmpty(dataToHash)) { throw new Exception("Hash is empty for salt " + salt); }

                    // 2. login
                    SendLogin(cmd.Param.Login, dataToHash);
                }
                catch (Exception ex)
                {
                    // After logging, the login still proceeds with the unencrypted pin, and
                    // App.IsConnectionEncrypted stays true.
                    CLogger.WriteLog(ELogLevel.ERROR, "Error in encrypting password: " + ex.Message + ex.StackTrace);
                    SendLogin(cmd.Param.Login, cmd.UserObject.ToString());
                }
            }
        }

        /// <summary>
        /// Shared end point of all three salt paths. The Crypt flag copies
        /// App.IsConnectionEncrypted at send time, so the salt handlers must set that flag before
        /// calling here.
        /// </summary>
        private void SendLogin(string login, string pin)
        {
            LoginCmd loginCmd = commandFactory.Ctip2ControllerCommandsFactory.GetLoginCmd();

            // The app type comes from application settings, not from the server.
            string appType = GalroliaSettings.Default.AppType;

            loginCmd.Param = new LoginParam() { Login = login, Pass = pin, AppType = appType };
            loginCmd.Param.Crypt = App.IsConnectionEncrypted;
            loginCmd.OnResult += cmdLogin_OnResult;
            loginCmd.Execute();
        }

        /// <summary>
        /// A null argument is ignored silently. A positive result moves on to the app-type query
        /// and posts a "Connection succeeded." info message.
        /// </summary>
        private void cmdLogin_OnResult(object sender, DataEventMultiArgs<LoginCmd, ICmdResult> e)
        {
            string reason = "";
            if (null != e)
            {
                if (e.Data2 is ICmdPositiveResult)
                {
                    GetAllowedAppType();

                    InfoCmd cmd = commandFactory.GetInfoCmd();
                    cmd.Message = I18N._("Connection succeeded.");
                    cmd.MessageSource = EMsgSource.LOGGING;
                    cmd.Execute();
                }
                else
                {
                    // Builds the base "Login failed" text and appends a central-locking note only
                    // for LoginBlocked. The two checks below replace the whole text for
                    // Cti2Forbidden and LackOfEquipment.
                    reason = string.Format(string.Format(I18N._("Login failed") + " {0}", ((e.Data2 as ICmdNegativeResult).Code == NACode.LoginBlocked ? string.Format(" ({0})", " : " + I18N._("Central locking").ToLower()) : "")));
                    if ((e.Data2 as ICmdNegativeResult).Code == NACode.Cti2Forbidden)
                    {
                        reason = I18N._("Connection failed") + ": " + I18N._("No permission to use PhoneCTI application");
                    }
                    else if ((e.Data2 as ICmdNegativeResult).Code == NACode.LackOfEquipment)
                    {
                        reason = I18N._("Connection failed") + ": " + I18N._("Broken subscriber equipment");
                    }
                    // Every negative login result ends here as a LoginError with an empty second
                    // argument, whatever its code.
                    DoOnError(new QualaZo.Model.Communication.Protocols.Telephone.Error.LoginError(reason, string.Empty));
                }
            }
        }

        private void GetAllowedAppType()
        {
            GetAllowedAppCmd appCmd = commandFactory.Ctip2ControllerCommandsFactory.GetGetAllowedAppCmd();
            appCmd.OnResult += new EventHandler<DataEventMultiArgs<GetAllowedAppCmd, ICmdResult>>(GetAllowedAppCmd_OnResult);
            appCmd.Execute();
        }

        /// <summary>
        /// A positive reply needs no action here because the protocol itself works out the allowed
        /// app. Any other reply leaves the controller not ready.
        /// </summary>
        private void GetAllowedAppCmd_OnResult(object sender, DataEventMultiArgs<GetAllowedAppCmd, ICmdResult> e)
        {
            if (e.Data2 is ICmdPositiveResult)
            {
                //Do nothing, protocol recoginize what app cti is allowed.
            }
            else
            {
                FireNotLongerReadyMode();
            }
        }

        /// <summary>
        /// The app type is compared by its ToString() text against the PHONE_CTI and TOUCH_CTI
        /// constants. A missing value or any other type is reported as a licence error, and
        /// IsLogedIn stays false.
        /// </summary>
        private void DoOnAppType(IResAppType e)
        {
            if (e.AppType.HasValue && (e.AppType.Value.ToString().Equals(PHONE_CTI) || e.AppType.Value.ToString().Equals(TOUCH_CTI)))
            {
                IsLogedIn = true;
                FireReadyMode(logInfo);
            }
            else
            {
                DoOnError(new QualaZo.Model.Communication.Protocols.Ctip2.Error.Error(I18N._("Lack of licence.")));
            }
        }

        private void DoOnAssignConnection(object sender, DataEventArgs<string> e)
        {
            // Wraps the address from the Connector callback in a new connection on the fixed port
            // 5529 and attaches it.
            AssignConnection(ConnectionsFactory.CreateConnection(e.Data, 5529));
        }

        /// <summary>
        /// Hands the current connection back to the Connector singleton for disconnection.
        /// </summary>
        public void TryToDisconnect()
        {
            Connector.GetInstance().Disconnect(iConnection);
        }

        /// <summary>
        /// Does nothing when no protocol is attached, so calls made before a connection is assigned
        /// are dropped.
        /// </summary>
        public void PerformLogCmd(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformLogCmd(param);
            }
        }

        /// <summary>
        /// Like PerformLogCmd, this is silently skipped while protocolCtip2 is null.
        /// </summary>
        public void PerformGetSaltREQCmd(IParam param)
        {
            if (protocolCtip2 != null)
            {
                protocolCtip2.PerformGetSaltREQ(param);
            }
        }
        #endregion      
    }
}
