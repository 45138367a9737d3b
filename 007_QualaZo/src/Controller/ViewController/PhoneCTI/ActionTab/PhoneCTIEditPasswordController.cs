/*
 * Runs the change-password dialog. EditPassword shows the control, and when the user confirms, the
 * old and new passwords arrive in control_OnClose. On an encrypted connection a salt is requested
 * first, and both passwords are encrypted with it before they are sent. Otherwise, or if the salt
 * request fails, they are sent as typed. SendLogin issues the change command. A failed result
 * warns the user, while a successful one confirms and saves the new password as the stored PIN.
 * LastStoredPassword holds the plain new password across these asynchronous steps.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands;
using QualaZo.Main;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Properties;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi;
using System;
using Galrolia.Localization;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    internal class PhoneCTIEditPasswordController : IEditPasswordController
    {
        /// <summary>
        /// Holds the plain new password between sending the change and the server's answer. It is
        /// written to the settings only after a successful result.
        /// </summary>
        private string LastStoredPassword = String.Empty;

        private IEditPasswordControl control = null;
        private CommandFactory cFactory = null;
        /// <summary>
        /// Both dependencies are required. The dialog's close and cancel events are hooked here for
        /// the whole life of the controller.
        /// </summary>
        public PhoneCTIEditPasswordController(IEditPasswordControl control, CommandFactory cFactory)
        {
            if (control != null && cFactory != null)
            {
                this.control = control;
                this.control.OnClose += new EventHandler<DataEventMultiArgs<string, string>>(control_OnClose);
                this.control.OnCancel += new EventHandler(control_OnCancel);
                this.cFactory = cFactory;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// A cancel is simply forwarded to this controller's own subscribers.
        /// </summary>
        void control_OnCancel(object sender, EventArgs e)
        {
            if (OnCancel != null)
                OnCancel(this, EventArgs.Empty);
        }

        #region IEditPasswordControllerElement Members

        public event EventHandler OnCancel;

        #endregion

        #region IEditPasswordController Members

        /// <summary>
        /// This only opens the window. The outcome arrives later through control_OnClose, so the
        /// value returned here is always false.
        /// </summary>
        public bool EditPassword(string sTitle, bool temporaryPassword)
        {
            bool res = false;
            control.ChangePassword(sTitle, temporaryPassword);
            control.ShowWindow(true);

            return res;
        }

        /// <summary>
        /// Data1 is the old password and Data2 the new one, matching SendLogin's argument order.
        /// The dialog arguments are kept in UserObject so that the salt callbacks can recover both
        /// passwords.
        /// </summary>
        void control_OnClose(object sender, DataEventMultiArgs<string, string> e)
        {
            if (App.IsConnectionEncrypted)
            {
                GetSaltREQCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetGetSaltCmd();
                cmd.Param = new GetSaltREQParam();
                cmd.Param.Login = QualaZo.Properties.GalroliaSettings.Default.PhoneNumber;
                cmd.UserObject = e;
                cmd.OnGetSaltFeedback += new EventHandler<DataEventArgs<object>>(salt_OnGetSaltFeedback);
                cmd.OnResult += new EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>>(salt_OnResult);
                cmd.Execute();
            }
            else
            {
                LastStoredPassword = e.Data2;
                SendLogin(e.Data1, e.Data2);
            }
        }

        /// <summary>
        /// Only a negative result with a real error code takes this branch. The passwords stored in
        /// UserObject are then sent through SendLogin exactly as typed.
        /// </summary>
        void salt_OnResult(object sender, DataEventMultiArgs<GetSaltREQCmd, ICmdResult> e)
        {
            CmdNegativeResult negativeResult = e.Data2 as CmdNegativeResult;
            if (negativeResult != null && negativeResult.Code != NACode.NO_ERROR)
            {
                LastStoredPassword = (e.Data1.UserObject as DataEventMultiArgs<string, string>).Data2;
                SendLogin((e.Data1.UserObject as DataEventMultiArgs<string, string>).Data1, (e.Data1.UserObject as DataEventMultiArgs<string, string>).Data2);
            }
        }

        void salt_OnGetSaltFeedback(object sender, DataEventArgs<object> e)
        {
            if (sender is GetSaltREQCmd)
            {
                GetSaltREQCmd cmd = sender as GetSaltREQCmd;
                // The feedback payload is expected to be a GetSaltResult, and its salt is used for
                // both passwords.
                string salt = (e.Data as GetSaltResult).Salt.ToString();
                // This is set before encrypting so that SendLogin marks the change request as
                // encrypted.
                App.IsConnectionEncrypted = true;
                try
                {
                    // Each password is encrypted separately with the same salt and public key. An
                    // empty output for either one raises an exception, which is caught below.
                    string passwordpart1 = Org.BouncyCastle.Utilities.GalroliaCrypto.EncryptGalroliaPassword((cmd.UserObject as DataEventMultiArgs<string, string>).Data1, salt, "-----BEGIN PUBLIC KEY-----\nMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDq9CqA+GcB4o6hBNWfktwqEQdy\npxo62BEfZNEVOlCbe6BhQbnat9ercCkR1xYTxZKVv+c3ML3zg7vbt7axgi+QZHNW\nyRa4ud2Db1+2gLxoZPyqrylgWOBO64wLYWhI8nIMXvWMztOUaW9M61GZAvvu7vxg\nxkMWR0HeZaQXw9X+MwIDAQAB\n-----END PUBLIC KEY-----", false);
                    string passwordpart2 = Org.BouncyCastle.Utilities.GalroliaCrypto.EncryptGalroliaPassword((cmd.UserObject as DataEventMultiArgs<string, string>).Data2, salt, "-----BEGIN PUBLIC KEY-----\nMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDq9CqA+GcB4o6hBNWfktwqEQdy\npxo62BEfZNEVOlCbe6BhQbnat9ercCkR1xYTxZKVv+c3ML3zg7vbt7axgi+QZHNW\nyRa4ud2Db1+2gLxoZPyqrylgWOBO64wLYWhI8nIMXvWMztOUaW9M61GZAvvu7vxg\nxkMWR0HeZaQXw9X+MwIDAQAB\n-----END PUBLIC KEY-----", false);
                    if (String.IsNullOrEmpty(passwordpart1) || String.IsNullOrEmpty(passwordpart2))
                    {
                        throw new Exception("Hash is empty for salt " + salt);
                    }
                    LastStoredPassword = (cmd.UserObject as DataEventMultiArgs<string, string>).Data2;
                    SendLogin(passwordpart1, passwordpart2);
                }
                catch (Exception ex)
                {
                    CLogger.WriteLog(ELogLevel.ERROR, "Error in encrypting password during change: " + ex.Message);
                    WarningDialogCmd warnCmd = cFactory.GetWarrningDialogCmd();
                    warnCmd.Message = Galrolia.Localization.I18N._("Sorry, but your operation was not processed by the server\nTry again");
                    warnCmd.Execute();
                }
            }
        }

        /// <summary>
        /// The first argument becomes PassOld and the second PassNew. The result and the time-out
        /// are handled by the two handlers below, and each one opens a dialog.
        /// </summary>
        private void SendLogin(string oldpass, string newpass)
        {
            ChangePassCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetChangePassCmd();
            cmd.Param.PassOld = oldpass;
            cmd.Param.PassNew = newpass;
            cmd.Param.Crypt = App.IsConnectionEncrypted;
            cmd.OnResult += new EventHandler<DataEventMultiArgs<IChangePassCmd, ICmdResult>>(cmd_OnResult);
            cmd.OnTimeOut += new EventHandler<DataEventArgs<IChangePassCmd>>(cmd_OnTimeOut);
            cmd.Execute();
        }

        /// <summary>
        /// A time-out shows the same try-again warning and leaves the stored PIN unchanged.
        /// </summary>
        void cmd_OnTimeOut(object sender, DataEventArgs<IChangePassCmd> e)
        {
            WarningDialogCmd warnCmd = cFactory.GetWarrningDialogCmd();
            warnCmd.Message = Galrolia.Localization.I18N._("Sorry, but your operation was not processed by the server\nTry again");
            warnCmd.Execute();
        }

        /// <summary>
        /// Anything other than a negative result with an error code counts as success, including a
        /// null result, because the cast then yields null.
        /// </summary>
        void cmd_OnResult(object sender, DataEventMultiArgs<IChangePassCmd, ICmdResult> e)
        {
            CmdNegativeResult negativeResult = e.Data2 as CmdNegativeResult;
            if (negativeResult != null && negativeResult.Code != NACode.NO_ERROR)
            {
                WarningDialogCmd warnCmd = cFactory.GetWarrningDialogCmd();
                warnCmd.Message = Galrolia.Localization.I18N._("Sorry, but your operation was not processed by the server\nTry again");
                warnCmd.Execute();
            }
            else
            {
                InformDialogCmd informCmd = cFactory.GetInformDialogCmd();
                informCmd.Message = Galrolia.Localization.I18N._("Password changed successfully");
                informCmd.Modal = false;
                informCmd.Execute();

                // This stores the plain password kept earlier, not the encrypted form that was
                // sent.
                GalroliaSettings.Default.Pin = LastStoredPassword;
            }
        }
        #endregion
        #region IUIController Members

        /// <summary>
        /// Double dispatch: the command calls back the visit method that matches this controller.
        /// </summary>
        public void ServeEditPasswordController(IEditPasswordControllerCmd cmd)
        {
            cmd.VisitEditPasswordController(this);
        }

        public void RestoreState()
        {
            control.RestoreState();
        }

        #endregion
    }
}
