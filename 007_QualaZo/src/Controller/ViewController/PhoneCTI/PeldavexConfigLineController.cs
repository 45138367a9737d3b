/*
 * Manages two configuration windows for Peldavex lines and the flow that adds lines to the current
 * user. The first window edits, adds and deletes entries in the saved PeldavexLines settings
 * collection. The second window lists the user's LinesToSelect. Adding a line runs as a chain of
 * asynchronous commands: a line list request fills AddLineListWindow, and the user's pick and
 * password go through an optional salt request, then line login, then registration. The final step
 * adds or updates an entry in AppUser.Lines and saves settings. The Connected flag, the AppUser
 * reference and the LinePasswords map (keyed by extension number) are shared across these
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaZo.View.ViewApi;
using QualaZo.Controller.Commands;
using Galrolia.Localization;
using QualaZo.Properties;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools;
using System.Collections.ObjectModel;
using QualaZo.QUALAVIK.View;
using QualaZo.Model;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.CallsState;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Log;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Controller.Model;
using QualaZo.QualaZo_II.log4net;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using Org.BouncyCastle.Utilities;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using System.Windows;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    class PeldavexConfigLineController : IPeldavexConfigLineController, IPeldavexLinesConfigControllerElement
    {
        private IPeldavexLinesConfigWindow linesConfigWindow;
        private IPeldavexOutLinesConfigWindow outLinesConfigWindow;
        private CommandFactory cmdf;
        /// <summary>
        /// Starts false, so neither Show nor ShowOutLinesWindow opens anything until a
        /// connection-change event reports true.
        /// </summary>
        private bool Connected = false;
        /// <summary>
        /// Holds the password typed for each extension number between the salt request and the
        /// registration answer. An entry is overwritten when the same extension is added again and
        /// removed once registration info for that ExtNo arrives.
        /// </summary>
        Dictionary<string, string> LinePasswords = new Dictionary<string, string>();
        public event EventHandler RefreshPeldavexLines;
        /// <summary>
        /// Set through UpdateAppUser. Many handlers skip their work while this is null, but
        /// UpdateDatabase reads it without a check.
        /// </summary>
        public SeldaRix.Data.AppUser AppUser;
        private AddLineListWindow LineListWindow;

        public PeldavexConfigLineController(IPeldavexLinesConfigWindow linesConfigWindow, CommandFactory cmdf)
        {
            // Both windows are created here, before the argument check below, so an
            // ArgumentNullException is thrown only after they exist.
            if (outLinesConfigWindow == null)
                outLinesConfigWindow = new PeldavexOutLinesConfigWindow();

            if (LineListWindow == null)
            {
                LineListWindow = new AddLineListWindow();
                // Fires when the user confirms a line and password in the list window. This starts
                // the salt/login/registration chain.
                LineListWindow.OnLineAdd += new EventHandler<DataEventMultiArgs<LineParam, string>>(LineListWindow_OnLineAdd);
            }

            if (linesConfigWindow != null && cmdf != null)
            {
                this.linesConfigWindow = linesConfigWindow;
                this.cmdf = cmdf;
            }
            else throw new ArgumentNullException();


            // Reloading on SettingsLoaded keeps the first window in step with the PeldavexLines
            // collection read from settings.
            Properties.GalroliaSettings.Default.SettingsLoaded += new System.Configuration.SettingsLoadedEventHandler(Default_SettingsLoaded);

            // Connection state drives visibility: see CTIController_OnConnectedChange.
            QualaZo.Controller.Model.CTIController.OnConnectedChange += new EventHandler<DataEventArgs<bool>>(CTIController_OnConnectedChange);

            this.linesConfigWindow.OnPeldavexLineDelete += new EventHandler<DataEventArgs<PeldavexLine>>(linesConfigWindow_OnPeldavexLineDelete);
            this.linesConfigWindow.OnPeldavexLineEdit += new EventHandler<DataEventArgs<PeldavexLine>>(linesConfigWindow_OnPeldavexLineEdit);
            this.linesConfigWindow.OnPeldavexLineAdd += new EventHandler<DataEventArgs<PeldavexLine>>(linesConfigWindow_OnPeldavexLineAdd);

            outLinesConfigWindow.OnPeldavexLineAdd += new EventHandler<DataEventArgs<LineItem>>(outLinesConfigWindow_OnPeldavexLineAdd);
            outLinesConfigWindow.OnPeldavexLineDelete += new EventHandler<DataEventArgs<LineItem>>(outLinesConfigWindow_OnPeldavexLineDelete);
        }

        /// <summary>
        /// Adding goes through the same edit command as editing, with no null check on the line.
        /// The result handler then reloads both views.
        /// </summary>
        private void linesConfigWindow_OnPeldavexLineAdd(object sender, DataEventArgs<PeldavexLine> e)
        {
            PeldavexLine al = e.Data;
            PeldavexLinesConfigControllerCommands.PeldavexLinesConfigEditCmd cmd = cmdf.AppCommandFactory.PeldavexLinesConfigEditControllerCommandFactory.GetPeldavexLinesConfigEditCmd();
            cmd.PeldavexLine = al;
            cmd.OnResult = new OnPeldavexEditResultHandler(PeldavexLineEdit_OnResult);
            cmd.Execute();
        }

        private void linesConfigWindow_OnPeldavexLineEdit(object sender, DataEventArgs<PeldavexLine> e)
        {
            PeldavexLine al = e.Data;

            if (al != null)
            {
                PeldavexLinesConfigControllerCommands.PeldavexLinesConfigEditCmd cmd = cmdf.AppCommandFactory.PeldavexLinesConfigEditControllerCommandFactory.GetPeldavexLinesConfigEditCmd();
                cmd.PeldavexLine = al;
                cmd.OnResult = new OnPeldavexEditResultHandler(PeldavexLineEdit_OnResult);
                cmd.Execute();
                return;
            }

            // Reached only when no line was selected.
            IDialogControl dialog = cmdf.GuiDialog.GetDialogControl();
            dialog.Type = DialogType.DIALOG_OK;
            dialog.Icon = DialogIcon.ICON_INFORMATION;
            dialog.ShowModal(I18N._("You have to select line for edit"), string.Empty);
        }

        /// <summary>
        /// Reloads the config window first, then raises RefreshPeldavexLines so other views pick up
        /// the changed collection.
        /// </summary>
        void PeldavexLineEdit_OnResult(object sender, DataEventArgs<PeldavexLine> e)
        {
            linesConfigWindow.ReloadPeldavexLines();
            RefreshLinesInLinesUC();
        }

        private void linesConfigWindow_OnPeldavexLineDelete(object sender, DataEventArgs<PeldavexLine> e)
        {
            IDialogControl dialog = cmdf.GuiDialog.GetDialogControl();
            // Checked before the selection, so with a single saved line the user gets this warning
            // even if nothing is selected.
            if (GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Count == 1)
            {
                dialog.Type = DialogType.DIALOG_OK;
                dialog.Icon = DialogIcon.ICON_WARNING;
                dialog.ShowModal(I18N._("You can't delete this line, it has to be at least one line."), string.Empty);
                return;
            }
            PeldavexLine al = e.Data;

            if (al != null)
            {
                dialog.Type = DialogType.DIALOG_YESNO;
                dialog.Icon = DialogIcon.ICON_WARNING;
                if (dialog.ShowModal(I18N._("Do you really want to delete this line?"), string.Empty))
                {
                    // History clearing is best effort: any exception is swallowed so the line is
                    // still removed from settings.
                    try
                    {
                        if (AppUser != null)
                        {
                            foreach (int l in al.LineList)
                            {
                                // Line ids are stored as ints in LineList but history is keyed by
                                // their string form, e.g. 12 becomes "12".
                                AppUser.ClearHistoryForLineID(l.ToString());
                            }
                        }
                    }
                    catch { }
                    GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Remove(al);
                    // ForceSave is set before Save so the removal is written out.
                    GalroliaSettings.Default.ForceSave = true;
                    GalroliaSettings.Default.Save();
                    al = null;
                    linesConfigWindow.ReloadPeldavexLines();
                    RefreshLinesInLinesUC();
                }
            }
            else
            {
                dialog.Type = DialogType.DIALOG_OK;
                dialog.Icon = DialogIcon.ICON_INFORMATION;
                dialog.ShowModal(I18N._("You have to select line to delete"), string.Empty);
            }
        }

        private void RefreshLinesInLinesUC()
        {
            // Raised with null event args. Subscribers get only the sender.
            if (RefreshPeldavexLines != null)
                RefreshPeldavexLines(this, null);
        }

        void Default_SettingsLoaded(object sender, System.Configuration.SettingsLoadedEventArgs e)
        {
            linesConfigWindow.ReloadPeldavexLines();
        }

        public void Show()
        {
            // Both the window and an active connection are needed. Otherwise the call does
            // nothing.
            if (linesConfigWindow != null && Connected)
                linesConfigWindow.ShowWindow();
        }

        public void Hide()
        {
            if (linesConfigWindow != null)
                linesConfigWindow.HideWindow();
        }

        void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
        {
            // On disconnect both windows are hidden before the flag changes. On reconnect nothing
            // is shown again automatically.
            if (!e.Data)
            {
                Hide();
                HideOutLines();
            }
            Connected = e.Data;
        }

        private void HideOutLines()
        {
            if (outLinesConfigWindow != null)
                outLinesConfigWindow.HideWindow();
        }

        public void ServePeldavexLinesConfigController(AppCommand cmd)
        {
            // Double dispatch: the command decides which controller operation to run by calling
            // back with this instance.
            cmd.VisitPeldavexLinesConfigController(this);
        }

        public void ShowOutLinesWindow()
        {
            if (outLinesConfigWindow != null && Connected)
            {
                // Showing happens before reloading, so the list is refreshed each time the window
                // opens.
                outLinesConfigWindow.ShowWindow();
                outLinesConfigWindow.ReloadPeldavexLines();
            }
        }

        void outLinesConfigWindow_OnPeldavexLineDelete(object sender, DataEventArgs<LineItem> e)
        {
            if (AppUser != null)
            {
                IDialogControl dialog = cmdf.GuiDialog.GetDialogControl();
                dialog.Type = DialogType.DIALOG_YESNO;
                dialog.Icon = DialogIcon.ICON_WARNING;
                if (dialog.ShowModal(I18N._("Do you really want to delete selected lines?"), string.Empty))
                {
                    // Iterates from the end so RemoveAt does not shift items not yet visited. For
                    // example, with three items where indices 1 and 2 are checked, index 2 goes
                    // first, then index 1, leaving only index 0.
                    for (int i = AppUser.LinesToSelect.Count - 1; i >= 0; i--)
                    {
                        if (AppUser.LinesToSelect[i].Checked)
                        {
                            AppUser.LinesToSelect.RemoveAt(i);
                        }

                    }
                    // Only the window is reloaded here. Settings are not saved by this handler.
                    outLinesConfigWindow.ReloadPeldavexLines();
                }
            }
        }

        void outLinesConfigWindow_OnPeldavexLineAdd(object sender, DataEventArgs<LineItem> e)
        {
            // Three outcomes are wired: timeout, the line list answer (which opens the picker) and
            // the command result (which reports access errors).
            GetLineListReqCmd cmd = cmdf.Ctip2ControllerCommandsFactory.GetLineListReqCmd();
            cmd.OnTimeOut += new EventHandler<DataEventArgs<GetLineListReqCmd>>(cmd_OnTimeOut);
            cmd.OnRegisterLineListAnswer += new EventHandler<DataEventArgs<ILineList>>(cmd_OnRegisterLineListAnswer);
            cmd.OnResult += new EventHandler<DataEventMultiArgs<GetLineListReqCmd, ICmdResult>>(cmd_OnResult);
            cmd.Execute();
        }

        void cmd_OnResult(object sender, DataEventMultiArgs<GetLineListReqCmd, ICmdResult> e)
        {
            // Only a negative result with a code other than NO_ERROR produces a warning. Any other
            // result is ignored.
            CmdNegativeResult res = e.Data2 as CmdNegativeResult;
            if (res != null)
            {
                if (res.Code != NACode.NO_ERROR)
                {
                    WarningDialogCmd cmd = cmdf.GetWarrningDialogCmd();
                    cmd.Message = I18N._("You do not have sufficient access to perform this operation");
                    cmd.Execute();
                }
            }
        }

        void cmd_OnRegisterLineListAnswer(object sender, DataEventArgs<ILineList> e)
        {
            if (LineListWindow != null && LineListWindow.LineList != null)
            {
                // Clears the previous list, password and selection so a reopened picker starts
                // empty.
                LineListWindow.LineList.Clear();
                LineListWindow.Password = string.Empty;
                LineListWindow.SelectedLine = null;
                if (e.Data != null && e.Data.Lines != null && e.Data.Lines.Count > 0)
                {
                    foreach (LineParam item in e.Data.Lines)
                    {
                        LineListWindow.LineList.Add(item);
                    }
                }
                // The picker is shown even when the answer holds no lines.
                LineListWindow.Show();
            }
        }

        void cmd_OnTimeOut(object sender, DataEventArgs<GetLineListReqCmd> e)
        {
            WarningDialogCmd cmd = cmdf.GetWarrningDialogCmd();
            cmd.Message = I18N._("Sorry, but your operation was not processed by the server\nTry again");
            cmd.Execute();
        }

        private void LineListWindow_OnLineAdd(object sender, DataEventMultiArgs<LineParam, string> e)
        {
            // With encryption on, a salt is requested first and the password waits in both
            // UserObject and LinePasswords. Without encryption the password is sent as both hash
            // and pass, which makes SendLogin mark it unencrypted.
            if (QualaZo.Main.App.IsConnectionEncrypted)
            {
                GetSaltREQCmd cmd = cmdf.Ctip2ControllerCommandsFactory.GetGetSaltCmd();
                cmd.Param = new GetSaltREQParam();
                cmd.Param.Login = e.Data1.ExtNo;
                cmd.UserObject = e.Data2;
                // Keyed by ExtNo because salt_OnGetSaltFeedback looks the password up by the Login
                // returned with the salt.
                LinePasswords[e.Data1.ExtNo] = e.Data2;
                cmd.OnGetSaltFeedback += new EventHandler<DataEventArgs<object>>(salt_OnGetSaltFeedback);
                cmd.OnResult += new EventHandler<DataEventMultiArgs<GetSaltREQCmd, ICmdResult>>(salt_OnResult);
                cmd.Execute();
            }
            else SendLogin(e.Data1.ExtNo, e.Data2, e.Data2);
        }

        void salt_OnResult(object sender, DataEventMultiArgs<GetSaltREQCmd, ICmdResult> e)
        {
            CmdNegativeResult res = e.Data2 as CmdNegativeResult;
            if (res != null)
            {
                if (res.Code != NACode.NO_ERROR)
                {
                    // If the salt request fails, the line logs in with the plain password taken
                    // from UserObject, so Crypt ends up false.
                    SendLogin(e.Data1.Param.Login, e.Data1.UserObject.ToString(), e.Data1.UserObject.ToString());
                }
            }

        }

        private void salt_OnGetSaltFeedback(object sender, DataEventArgs<object> e)
        {
            // Feedback whose Login is null or empty is ignored, and no login is sent for it.
            if (sender is GetSaltREQCmd && !string.IsNullOrEmpty((e.Data as GetSaltResult).Login))
            {
                GetSaltREQCmd cmd = sender as GetSaltREQCmd;
                string salt = (e.Data as GetSaltResult).Salt.ToString();
                string pass = LinePasswords[(e.Data as GetSaltResult).Login];
                // Set to true here, which keeps later line additions on the salt path.
                QualaZo.Main.App.IsConnectionEncrypted = true;
                try
                {
                    string hash = Org.BouncyCastle.Utilities.GalroliaCrypto.EncryptGalroliaPassword(pass, salt, "-----BEGIN PUBLIC KEY-----" + '\n' +
"MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDq9CqA+GcB4o6hBNWfktwqEQdy" + '\n' +
"pxo62BEfZNEVOlCbe6BhQbnat9ercCkR1xYTxZKVv+c3ML3zg7vbt7axgi+QZHNW" + '\n' +
"yRa4ud2Db1+2gLxoZPyqrylgWOBO64wLYWhI8nIMXvWMztOUaW9M61GZAvvu7vxg" + '\n' +
"xkMWR0HeZaQXw9X+MwIDAQAB" + '\n' +
"-----END PUBLIC KEY-----", false);
                    // An empty hash is treated as a failure, so the catch block falls back to the
                    // plain password.
                    if (string.IsNullOrEmpty(hash))
                        throw new Exception("Hash is empty for salt " + salt);
                    SendLogin(cmd.Param.Login, hash, pass);
                }
                catch (Exception ex)
                {
                    CLogger.WriteLog(ELogLevel.ERROR, "Error in encrypting password: " + ex.Message);
                    // Fallback login: hash and pass are equal, so Crypt is false.
                    SendLogin(cmd.Param.Login, pass, pass);
                }
            }
        }

        private void SendLogin(string p, string hash, string pass)
        {
            LineLogCmd cmd = cmdf.Ctip2ControllerCommandsFactory.GetLineLogCmd();
            // Crypt is derived by comparing the two strings. For example, SendLogin("201", "x9f…",
            // "secret") sends Crypt true, while SendLogin("201", "secret", "secret") sends Crypt
            // false.
            cmd.Param = new LineLoginParam() { Crypt = pass == hash ? (bool?)false : true, Login = p, Pass = hash };
            // The plain password travels on the command so lineLoginCmd_OnRegisterInfoAnswer can
            // use it if LinePasswords has no entry.
            cmd.UserObject = pass;
            cmd.OnRegisterInfoAnswer += new EventHandler<DataEventArgs<ILineLogInfo>>(lineLoginCmd_OnRegisterInfoAnswer);
            cmd.OnResult += new EventHandler<DataEventMultiArgs<LineLogCmd, ICmdResult>>(lineLoginCmd_OnResult);
            cmd.OnTimeOut += new EventHandler<DataEventArgs<LineLogCmd>>(lineLoginCmd_OnTimeOut);
            cmd.Execute();
        }

        void lineLoginCmd_OnTimeOut(object sender, DataEventArgs<LineLogCmd> e)
        {

        }

        void lineLoginCmd_OnResult(object sender, DataEventMultiArgs<LineLogCmd, ICmdResult> e)
        {
            CmdNegativeResult res = e.Data2 as CmdNegativeResult;
            if (res != null)
            {
                // A line that is already registered or already logged in is not treated as an
                // error.
                if (res.Code != NACode.NO_ERROR && res.Code != NACode.ObjectAlreadyRegistered && res.Code != NACode.AlreadyLoggedIn)
                {
                    WarningDialogCmd cmd = cmdf.GetWarrningDialogCmd();
                    cmd.Message = I18N._("Error logging to line ") + e.Data1.Param.Login;
                    cmd.Execute();
                }
            }
        }

        void lineLoginCmd_OnRegisterInfoAnswer(object sender, DataEventArgs<ILineLogInfo> e)
        {

            RegisterCmd cmd = cmdf.Ctip2ControllerCommandsFactory.GetCallRegisterCmd();
            // A missing Id is sent as an empty string.
            cmd.Param = new RegisterParam() { Id = e.Data.Id.HasValue ? e.Data.Id.Value.ToString() : string.Empty };
            string pass;
            // LinePasswords is looked up by the answer's Number. If there is no entry, the
            // password stored on the login command is used instead.
            if (!LinePasswords.TryGetValue(e.Data.Number, out pass) && sender is LineLogCmd)
                pass = (sender as LineLogCmd).UserObject as string;
            // The password is kept only when the sender is a LineLogCmd. Otherwise UserObject is
            // null.
            cmd.UserObject = sender is LineLogCmd ? pass : null;
            // The login info is carried along so the registration answer can read RecAccess from
            // it.
            cmd.UserObject2 = e.Data;
            cmd.OnTimeOut += new EventHandler<DataEventArgs<RegisterCmd>>(callRegisterCmd_OnTimeOut);
            cmd.OnResult += new EventHandler<DataEventMultiArgs<RegisterCmd, ICmdResult>>(callRegisterCmd_OnResult);
            cmd.OnRegisterInfoAnswer += new EventHandler<DataEventArgs<IRegisterInfo>>(callRegisterCmd_OnRegisterInfoAnswer);
            cmd.Execute();
        }

        void callRegisterCmd_OnRegisterInfoAnswer(object sender, DataEventArgs<IRegisterInfo> e)
        {
            if (e.Data is RegisterInfo && AppUser != null && AppUser.LinesToSelect != null)
            {
                // Duplicates are checked against LinesToSelect by Id. A match stops the flow with
                // a warning, and the picker stays open.
                if (AppUser.LinesToSelect.Where(l => l.Id == e.Data.Id).ToList().Count > 0)
                {
                    WarningDialogCmd cmd = cmdf.GetWarrningDialogCmd();
                    cmd.Message = I18N._("Selected line is already on the line list");
                    cmd.Execute();
                    return;
                }
                LineItem i = new LineItem();
                i.Comment = e.Data.Comment;
                i.ObjectNum = e.Data.ObjectNum;
                i.ExtNo = e.Data.ExtNo;
                // RecAccess comes from the ILineLogInfo stored in UserObject2 by the login step.
                // It is false when the sender or that object has another type.
                i.RecAccess = sender is RegisterCmd ? (sender as RegisterCmd).UserObject2 is ILineLogInfo ? ((sender as RegisterCmd).UserObject2 as ILineLogInfo).RecAccess : false : false;
                // Registration info has arrived, so the password for this extension is no longer
                // needed.
                LinePasswords.Remove(e.Data.ExtNo);
                try
                {
                    // The state is matched by name, ignoring case. An unknown name leaves Status
                    // unset and only writes to the console.
                    i.Status = (ELineItemState)Enum.Parse(typeof(ELineItemState), e.Data.State.ToString(), true);
                }
                catch (ArgumentException)
                {
                    Console.WriteLine("'{0}' is not a member of the ELineItemState enumeration.",
                        e.Data.State.ToString());
                }
                i.Id = e.Data.Id;
                i.ChannelsNumber = e.Data.ChannelMax;
                i.Channels = new ObservableCollection<ChannelItem>();
                // Channels are numbered from 1. With ChannelMax 3 the indices are 1, 2 and 3, and
                // with 0 or less no channels are created.
                for (int j = 1; j <= i.ChannelsNumber; j++)
                {
                    ChannelItem chi = new ChannelItem();
                    chi.Index = j;
                    chi.ParentId = e.Data.Id;
                    chi.ParentComment = e.Data.Comment;
                    chi.ExtNo = e.Data.ExtNo;
                    i.Channels.Add(chi);
                }
                LineItem lit = null;
                try
                {
                    // First throws when no line matches. The empty catch leaves lit null, which
                    // leads to the add branch below.
                    lit = AppUser.Lines.Where(l => l.Id == e.Data.Id).First();
                }
                catch { }
                if (lit != null)
                {
                    lit.ChannelsNumber = i.ChannelsNumber;
                    lit.Comment = i.Comment;
                    lit.ExtNo = i.ExtNo;
                    lit.Id = i.Id;
                    lit.Status = i.Status;
                    lit.RecAccess = i.RecAccess;
                    try
                    {
                        // Channels are replaced only when the count differs, so matching existing
                        // ChannelItem objects stay in place. Exceptions here, such as a null
                        // Channels collection, are swallowed.
                        if (lit.Channels.Count != e.Data.ChannelMax)
                        {
                            lit.Channels = i.Channels;
                        }
                    }
                    catch { }
                    AppUser.NotifyLinesCollectionChanged();
                }
                else
                {
                    AppUser.Lines.Add(i);
                    AppUser.NotifyLinesCollectionChanged();
                }
                // Closing the picker comes after the model update, and the success notice is
                // non-modal.
                LineListWindow.Close();

                InformDialogCmd dcmd = cmdf.GetInformDialogCmd();
                dcmd.Message = I18N._("Line added successfully");
                dcmd.Modal = false;
                dcmd.Execute();
                CollectionChanged();
            }
        }

        /// <summary>
        /// Recomputes PeldavexLineDisplayType for every saved Peldavex line from the current state
        /// of AppUser.Lines, then persists and reloads.
        /// </summary>
        private void CollectionChanged()
        {
            if (AppUser != null && AppUser.Lines != null && AppUser.Lines.Any())
            {
                if (GalroliaSettings.Default.PeldavexLines != null && GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection != null && GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Any())
                {
                    foreach (PeldavexLine peldavexLine in GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection)
                    {
                        foreach (int id in peldavexLine.LineList)
                        {
                            // A line counts as active when its Status is Idle or Connected. The
                            // first active id sets type 2 and stops the loop. Each inactive id
                            // before it sets 1. For example, with LineList [5, 7], where 5 is
                            // inactive and 7 is active, the type goes 1 then 2. An empty LineList
                            // leaves the type unchanged.
                            if (AppUser.Lines.Any(l => l.Id == id.ToString() && l.Status != null && (l.Status == ELineItemState.Idle || l.Status.Value == ELineItemState.Connected)))
                            {
                                peldavexLine.PeldavexLineDisplayType = 2;
                                break;
                            }
                            else
                            {
                                peldavexLine.PeldavexLineDisplayType = 1;
                            }
                        }
                    }
                }
            }

            // Runs even when no display types were recomputed.
            UpdateDatabase();
            outLinesConfigWindow.ReloadPeldavexLines();
        }

        private void UpdateDatabase()
        {
            UpdateDatabaseCmd uDB = cmdf.AppCommandFactory.GetUpdateDatabaseCmd();
            uDB.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts;
            uDB.Execute();

            // LinesToSelect is written into settings as PeldavexOutLines before saving.
            GalroliaSettings.Default.PeldavexOutLines = AppUser.LinesToSelect;
            GalroliaSettings.Default.Save();
        }

        void callRegisterCmd_OnResult(object sender, DataEventMultiArgs<RegisterCmd, ICmdResult> e)
        {
            CmdNegativeResult res = e.Data2 as CmdNegativeResult;
            if (res != null)
            {
                WarningDialogCmd cmd = cmdf.GetWarrningDialogCmd();
                // Every negative result gets a message here, but the dialog is shown only when the
                // code is not NO_ERROR.
                switch (res.Code)
                {
                    case NACode.ObjectIdIncorrect:
                        cmd.Message = I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + I18N._("Incorrect Object Id"); break;
                    case NACode.MaxObjectQuantity:
                        cmd.Message = I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + I18N._("Maximum number of registered objects reached"); break;
                    case NACode.InvalidPasskey:
                        cmd.Message = I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + I18N._("Invalid password"); break;
                    default:
                        cmd.Message = I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + I18N._("You do not have sufficient access to perform this operation");
                        break;
                }

                if (res.Code != NACode.NO_ERROR)
                    cmd.Execute();
            }
        }

        void callRegisterCmd_OnTimeOut(object sender, DataEventArgs<RegisterCmd> e)
        {
            WarningDialogCmd cmd = cmdf.GetWarrningDialogCmd();
            cmd.Message = I18N._("Sorry, but your operation was not processed by the server\nTry again");
            cmd.Execute();
        }


        /// <summary>
        /// Replaces the user and refills the out-lines window from it. Later handlers use this
        /// instance.
        /// </summary>
        public void UpdateAppUser(AppUser appUser)
        {
            AppUser = appUser;
            if (outLinesConfigWindow != null)
            {
                outLinesConfigWindow.Fill(appUser);
            }
        }
    }
}
