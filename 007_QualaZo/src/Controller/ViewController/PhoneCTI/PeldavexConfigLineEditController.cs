/*
 * Drives the dialog that edits a configured group of phone lines. EditConfigLine asks the server
 * for the available lines, fills the edit window and shows it when the list arrives. Removing a
 * line from the group is done locally. Adding a line opens a password window, then logs into the
 * line, fetching a salt and encrypting the password first when the connection is encrypted, and
 * then registers it. After that the line id is added to the group and the line to the user's line
 * list. Typed passwords wait in LinePasswords between these callbacks, and AddedId and EditedLine
 * remember the single line currently being added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Org.BouncyCastle.Utilities;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Controller.ViewController.Commands.PeldavexLinesConfigControllerCommands;
using QualaZo.Model.CallsState;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Log;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;
using Galrolia.Localization;
using QualaZo.Properties;
using QualaZo.Main;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
   internal class PeldavexConfigLineEditController : IPeldavexConfigLineEditController, IPeldavexConfigLineEditControllerElement, IUIController
   {
      private IPeldavexLinesConfigEditWindow linesConfigEditWindow;
      private CommandFactory cmdf;



      /// <summary>
      /// Forwards to the edit window through a cast to the concrete PeldavexLinesConfigEditWindow;
      /// with another implementation of the interface the cast gives null and both accessors throw
      /// NullReferenceException.
      /// </summary>
      public AppUser AppUser
      {
         get { return (linesConfigEditWindow as PeldavexLinesConfigEditWindow).AppUser; }
         set { (linesConfigEditWindow as PeldavexLinesConfigEditWindow).AppUser = value; }
      }

      private IPeldavexLinesConfigPasswordWindow linesConfigPasswordWindow;
      /// <summary>
      /// Mirrors the last value reported by CTIController.OnConnectedChange.
      /// </summary>
      private bool Connected = false;
      /// <summary>
      /// Caller's handler stored by EditConfigLine and invoked after a successful save.
      /// </summary>
      private OnPeldavexEditResultHandler OnResult;
      /// <summary>
      /// Group that the line being added will join; set when a password is confirmed and read by
      /// the login and registration callbacks.
      /// </summary>
      private PeldavexLine EditedLine;

      public PeldavexConfigLineEditController(IPeldavexLinesConfigEditWindow linesConfigEditWindow, IPeldavexLinesConfigPasswordWindow linesConfigPasswordWindow, CommandFactory cmdf)
      {
         // Only the edit window and the command factory are checked; subscribing below still
         // requires a non-null password window.
         if (linesConfigEditWindow != null && cmdf != null)
         {
            this.linesConfigEditWindow = linesConfigEditWindow;
            this.linesConfigPasswordWindow = linesConfigPasswordWindow;
            this.cmdf = cmdf;

            linesConfigEditWindow.OnResult += linesConfigEditWindow_OnResult;
            linesConfigEditWindow.OnAddLine += linesConfigEditWindow_OnAddLine;

            linesConfigPasswordWindow.OnResult += linesConfigPasswordWindow_OnResult;
         }
         else
         {
            throw new ArgumentNullException();
         }

         // Subscribes to a static event, so CTIController keeps a reference to this controller for
         // as long as that subscription exists.
         CTIController.OnConnectedChange += CTIController_OnConnectedChange;
      }

      /// <summary>
      /// Id of the line being added, kept as a string and parsed with Convert.ToInt32 when it is
      /// added to a group.
      /// </summary>
      string AddedId = string.Empty;
      /// <summary>
      /// Passwords keyed by extension number; later looked up by GetSaltResult.Login,
      /// ILineLogInfo.Number and the registration ExtNo, so those values must match the ExtNo used
      /// here.
      /// </summary>
      private Dictionary<string, string> LinePasswords = new Dictionary<string, string>();
      /// <summary>
      /// Password window confirmation: Data1 is the chosen line, Data2 the typed password, Data3
      /// the group being edited.
      /// </summary>
      void linesConfigPasswordWindow_OnResult(object sender, DataEventMultiArgs<LineParam, string, PeldavexLine> e)
      {
         // On an encrypted connection a salt is requested first; the plain password rides in
         // UserObject so that salt_OnResult can fall back to a plain login.
         if (App.IsConnectionEncrypted)
         {
            GetSaltREQCmd getSaltCmd = cmdf.Ctip2ControllerCommandsFactory.GetGetSaltCmd();
            getSaltCmd.Param = new GetSaltREQParam();
            getSaltCmd.Param.Login = e.Data1.ExtNo;
            getSaltCmd.UserObject = e.Data2;

            AddedId = e.Data1.Id;
            EditedLine = e.Data3;

            try
            {
               // Inserts or overwrites, so entering a password again for the same extension
               // replaces the earlier one.
               if (LinePasswords.ContainsKey(e.Data1.ExtNo))
               {
                  LinePasswords[e.Data1.ExtNo] = e.Data2;
               }
               else
               {
                  LinePasswords.Add(e.Data1.ExtNo, e.Data2);
               }

               // Handlers are attached before Execute, so a reply raised during Execute is still
               // handled.
               getSaltCmd.OnGetSaltFeedback += new EventHandler<DataEventArgs<object>>(salt_OnGetSaltFeedback);
               getSaltCmd.OnResult += salt_OnResult;
               getSaltCmd.Execute();
            }
            catch
            {
               WarningDialogCmd warningDialog = this.cmdf.GetWarrningDialogCmd();
               warningDialog.Message = I18N._("Error logging to line ") + e.Data1.ExtNo;
               warningDialog.Execute();
            }
         }
         else
         {
            AddedId = e.Data1.Id;
            EditedLine = e.Data3;
            LinePasswords[e.Data1.ExtNo] = e.Data2;
            // The password is passed as both hash and pass, which makes SendLogin send it with
            // Crypt false.
            SendLogin(e.Data1.ExtNo, e.Data2, e.Data2);
         }
      }

      /// <summary>
      /// If the salt request fails with any code other than NO_ERROR, logs in with the plain
      /// password from UserObject; on success nothing happens here because the salt arrives through
      /// the feedback event.
      /// </summary>
      void salt_OnResult(object sender, DataEventMultiArgs<GetSaltREQCmd, ICmdResult> e)
      {
         CmdNegativeResult result = e.Data2 as CmdNegativeResult;
         if (result != null)
         {
            if (result.Code != NACode.NO_ERROR)
            {
               SendLogin(e.Data1.Param.Login, e.Data1.UserObject.ToString(), e.Data1.UserObject.ToString());
            }
         }
      }

      private void salt_OnGetSaltFeedback(object sender, DataEventArgs<object> e)
      {
         // Feedback with an empty login is ignored, since the password lookup is keyed by that
         // login.
         if (sender is GetSaltREQCmd && !string.IsNullOrEmpty((e.Data as GetSaltResult).Login))
         {
            GetSaltREQCmd cmd = sender as GetSaltREQCmd;
            string strSalt = (e.Data as GetSaltResult).Salt.ToString();

            try
            {
               // A missing key throws KeyNotFoundException, which the outer catch turns into a
               // warning dialog.
               string pass = LinePasswords[(e.Data as GetSaltResult).Login];
               // Receiving a salt marks the connection as encrypted for the whole application.
               App.IsConnectionEncrypted = true;
               try
               {
                  // Combines the password and salt with the PEM public key passed here; the
                  // returned string is sent in place of the password.
                  string hash = GalroliaCrypto.EncryptGalroliaPassword(pass, strSalt, "-----BEGIN PUBLIC KEY-----\nMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDq9CqA+GcB4o6hBNWfktwqEQdy\npxo62BEfZNEVOlCbe6BhQbnat9ercCkR1xYTxZKVv+c3ML3zg7vbt7axgi+QZHNW\nyRa4ud2Db1+2gLxoZPyqrylgWOBO64wLYWhI8nIMXvWMztOUaW9M61GZAvvu7vxg\nxkMWR0HeZaQXw9X+MwIDAQAB\n-----END PUBLIC KEY-----", false);
                  // An empty result counts as a failure and goes to the catch below.
                  if (string.IsNullOrEmpty(hash))
                  {
                     throw new Exception("Hash is empty for salt " + strSalt);
                  }
                  SendLogin(cmd.Param.Login, hash, pass);
               }
               catch (Exception ex)
               {
                  CLogger.WriteLog(ELogLevel.ERROR, "Error in encrypting password: " + ex.Message);
                  // Falls back to a plain login: hash and pass are the same string, so Crypt ends
                  // up false.
                  SendLogin(cmd.Param.Login, pass, pass);
               }
            }
            catch
            {
               // couldn't find line id in LinePasswords dictionary
               WarningDialogCmd warningDialog = this.cmdf.GetWarrningDialogCmd();
               warningDialog.Message = I18N._("Error logging to line ") + (e.Data as GetSaltResult).Login;
               warningDialog.Execute();
            }
         }
      }

      /// <summary>
      /// p is the login (extension number). Crypt is true only when hash differs from pass: an
      /// encrypted value against "secret" gives true, and the plain path passes "secret" twice,
      /// which gives false. UserObject keeps the plain password for the register step.
      /// </summary>
      void SendLogin(string p, string hash, string pass)
      {
         LineLogCmd lineLoginCmd = cmdf.Ctip2ControllerCommandsFactory.GetLineLogCmd();

         lineLoginCmd.Param = new LineLoginParam() { Crypt = !(pass == hash), Login = p, Pass = hash };
         lineLoginCmd.UserObject = pass;
         lineLoginCmd.OnRegisterInfoAnswer += new EventHandler<DataEventArgs<ILineLogInfo>>(lineLoginCmd_OnRegisterInfoAnswer);
         lineLoginCmd.OnResult += new EventHandler<DataEventMultiArgs<LineLogCmd, ICmdResult>>(lineLoginCmd_OnResult);
         lineLoginCmd.OnTimeOut += new EventHandler<DataEventArgs<LineLogCmd>>(lineLoginCmd_OnTimeOut);
         lineLoginCmd.Execute();
      }

      private void lineLoginCmd_OnTimeOut(object sender, DataEventArgs<LineLogCmd> e)
      {
         
      }

      /// <summary>
      /// NO_ERROR, ObjectAlreadyRegistered and AlreadyLoggedIn raise no warning; every other
      /// negative code does.
      /// </summary>
      private void lineLoginCmd_OnResult(object sender, DataEventMultiArgs<LineLogCmd, ICmdResult> e)
      {
         CmdNegativeResult result = e.Data2 as CmdNegativeResult;
         if (result != null)
         {
            if (result.Code != NACode.NO_ERROR && result.Code != NACode.ObjectAlreadyRegistered && result.Code != NACode.AlreadyLoggedIn)
            {
               WarningDialogCmd warningDialog = this.cmdf.GetWarrningDialogCmd();
               warningDialog.Message = I18N._("Error logging to line ") + e.Data1.Param.Login;
               warningDialog.Execute();
            }
         }

         if (result != null)
         {
            // Already logged in means no registration info will follow, so the line id is added to
            // the group right here, without duplicates. For example AddedId "12" becomes 12, while
            // a non-numeric id throws FormatException.
            if (result.Code == NACode.AlreadyLoggedIn)
            {
               linesConfigPasswordWindow.HideWindow();
               if(!EditedLine.LineList.Contains(Convert.ToInt32(AddedId)))
               {
                  EditedLine.LineList.Add(Convert.ToInt32(AddedId));
               }
               linesConfigEditWindow.UpdateLineUsed();
            }
         }
      }

      /// <summary>
      /// After a successful login, registers the line; a null Id in the login info is sent as an
      /// empty string.
      /// </summary>
      private void lineLoginCmd_OnRegisterInfoAnswer(object sender, DataEventArgs<ILineLogInfo> e)
      {
         // add to user lines
         RegisterCmd callRegisterCmd = cmdf.Ctip2ControllerCommandsFactory.GetCallRegisterCmd();
         callRegisterCmd.Param = new RegisterParam()
         {
            Id = e.Data.Id.HasValue ? e.Data.Id.Value.ToString() : string.Empty
         };
         try
         {
            // The password is found by the login info's Number; a missing entry throws and is
            // caught below as a warning.
            string password = LinePasswords[e.Data.Number];
            // The password is kept only when the sender is a LineLogCmd; it later becomes the
            // stored password of an existing line item.
            callRegisterCmd.UserObject = (sender is LineLogCmd) ? password : null;
            // The login info is carried along so that its RecAccess flag can be copied when the
            // registration info arrives.
            callRegisterCmd.UserObject2 = e.Data;

            callRegisterCmd.OnTimeOut += new EventHandler<DataEventArgs<RegisterCmd>>(callRegisterCmd_OnTimeOut);
            callRegisterCmd.OnResult += new EventHandler<DataEventMultiArgs<RegisterCmd, ICmdResult>>(callRegisterCmd_OnResult);
            callRegisterCmd.OnRegisterInfoAnswer += new EventHandler<DataEventArgs<IRegisterInfo>>(callRegisterCmd_OnRegisterInfoAnswer);
            callRegisterCmd.Execute();
         }
         catch
         {
            // couldn't find line id in LinePasswords dictionary
            WarningDialogCmd warningDialog = this.cmdf.GetWarrningDialogCmd();
            warningDialog.Message = I18N._("Error logging to line ") + e.Data.Number;
            warningDialog.Execute();
         }
      }

      /// <summary>
      /// Builds a LineItem from the registration info and merges it into AppUser.Lines, then adds
      /// the line id to both the command's group and EditedLine.
      /// </summary>
      private void callRegisterCmd_OnRegisterInfoAnswer(object sender, DataEventArgs<IRegisterInfo> e)
      {
         // adding new, prepared lineItem to User
         if (e.Data is RegisterInfo && AppUser != null && AppUser.Lines != null)
         {
            LineItem lineItem = new LineItem();
            lineItem.Comment = e.Data.Comment;
            lineItem.ExtNo = e.Data.ExtNo;
            lineItem.Id = e.Data.Id;
            // Read before the removal below; if the extension is absent this throws
            // KeyNotFoundException out of the handler.
            lineItem.Password = LinePasswords[e.Data.ExtNo];
            lineItem.RecAccess = ((sender is RegisterCmd) ? ((sender as RegisterCmd).UserObject2 is ILineLogInfo ? ((sender as RegisterCmd).UserObject2 as ILineLogInfo).RecAccess : false) : false);
            try
            {
               // Dictionary.Remove returns false instead of throwing for a missing key; removing
               // the entry keeps the password only as long as the login chain needs it.
               LinePasswords.Remove(e.Data.ExtNo);
            }
            catch
            {
            }        

            try
            {
               // Parses the state by name, ignoring case; an unknown name leaves Status at its
               // default and is only printed to the console.
               lineItem.Status = (ELineItemState)Enum.Parse(typeof (ELineItemState), e.Data.State.ToString(), true);
            }
            catch (ArgumentException)
            {
               Console.WriteLine("'{0}' is not a member of the ELineItemState enumeration.", e.Data.State.ToString());
            }

            lineItem.ChannelsNumber = e.Data.ChannelMax;
            lineItem.Channels = new ObservableCollection<ChannelItem>();
            // Channels are numbered from 1; ChannelMax 3 gives indexes 1, 2 and 3, and zero or a
            // negative count gives no channels.
            for (int i = 1; i <= lineItem.ChannelsNumber; i++)
            {
               ChannelItem channelItem = new ChannelItem();
               channelItem.Index = i;
               channelItem.ParentId = e.Data.Id;
               channelItem.ParentComment = e.Data.Comment;
               channelItem.ExtNo = e.Data.ExtNo;
               lineItem.Channels.Add(channelItem);
            }

            LineItem Found = null;
            try
            {
               // First throws InvalidOperationException when no line matches; the empty catch
               // leaves Found null so the new item is appended.
               Found = AppUser.Lines.First(l => l.Id == e.Data.Id);
            }
            catch
            {
            }

            // An existing item is updated in place, so references already held to it stay valid.
            if (Found != null)
            {
               Found.ChannelsNumber = lineItem.ChannelsNumber;
               Found.Comment = lineItem.Comment;
               Found.ExtNo = lineItem.ExtNo;
               Found.Id = lineItem.Id;
               Found.RecAccess = lineItem.RecAccess;
               // The password comes from the register command's UserObject and is null when
               // registration was not started by a login command.
               Found.Password = sender is RegisterCmd ? ((sender as RegisterCmd).UserObject != null ? (sender as RegisterCmd).UserObject.ToString() : null) : null;
               Found.Status = lineItem.Status;
               try
               {
                  // The channel collection is swapped only when the count changed, otherwise the
                  // existing ChannelItem objects are kept.
                  if (Found.Channels.Count != e.Data.ChannelMax)
                  {
                     Found.Channels = lineItem.Channels;
                  }
               }
               catch
               {
               }
            }
            else
            {
               AppUser.Lines.Add(lineItem);
            }
            linesConfigPasswordWindow.HideWindow();
            // Casts the sender without a check; the line id goes into the command's own group and
            // into EditedLine, each time only if absent.
            RegisterCmd command = sender as RegisterCmd;
            if (command.PeldavexLine != null && !command.PeldavexLine.LineList.Contains(Convert.ToInt32(e.Data.Id)))
            {
               command.PeldavexLine.LineList.Add(Convert.ToInt32(e.Data.Id));
            }
            if (EditedLine != null && EditedLine.LineList != null && !EditedLine.LineList.Contains(Convert.ToInt32(e.Data.Id)))
            {
               EditedLine.LineList.Add(Convert.ToInt32(e.Data.Id));
            }
            linesConfigEditWindow.UpdateLineUsed();
         }
      }

      /// <summary>
      /// Maps the negative code to a message, with every unlisted code shown as an access error; a
      /// negative result carrying NO_ERROR builds the message but shows nothing.
      /// </summary>
      void callRegisterCmd_OnResult(object sender, DataEventMultiArgs<RegisterCmd, ICmdResult> e)
      {
         CmdNegativeResult result = e.Data2 as CmdNegativeResult;
         if (result != null)
         {
            WarningDialogCmd warningDialog = this.cmdf.GetWarrningDialogCmd();
            switch (result.Code)
            {
               case NACode.ObjectIdIncorrect:
                  warningDialog.Message = I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + I18N._("Incorrect Object Id");
                  break;
               case NACode.MaxObjectQuantity:
                  warningDialog.Message = I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + I18N._("Maximum number of registered objects reached");
                  break;
               case NACode.InvalidPasskey:
                  warningDialog.Message = I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + I18N._("Invalid password");
                  break;
               default:
                  warningDialog.Message = I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + I18N._("You do not have sufficient access to perform this operation");
                  break;
            }
            if (result.Code != NACode.NO_ERROR)
            {
               warningDialog.Execute();
            }
         }
      }

      /// <summary>
      /// No reply from the server to the register request; the user is asked to try again.
      /// </summary>
      void callRegisterCmd_OnTimeOut(object sender, DataEventArgs<RegisterCmd> e)
      {
         WarningDialogCmd warningDialog = this.cmdf.GetWarrningDialogCmd();
         warningDialog.Message = I18N._("Sorry, but your operation was not processed by the server\nTry again");
         warningDialog.Execute();
      }

      /// <summary>
      /// Toggles a line in a group: Data1 is the group and Data2 the line, whose id must parse as
      /// an integer.
      /// </summary>
      void linesConfigEditWindow_OnAddLine(object sender, DataEventMultiArgs<PeldavexLine, LineParam> e)
      {
         try
         {
            Int32 LineIndex;
            if (e.Data2 != null && e.Data1 != null && e.Data1.LineList != null && Int32.TryParse(e.Data2.Id, out LineIndex))
            {
               // A line already in the group is removed, the window is refreshed and the user's
               // history for that line is cleared.
               if (e.Data1.LineList.Contains(LineIndex))
               {
                  e.Data1.LineList.Remove(LineIndex);
                  linesConfigEditWindow.UpdateLineUsed();
                  if(AppUser != null)
                  { 
                     AppUser.ClearHistoryForLineID(e.Data2.Id);
                  } 
               }
               else if (AppUser != null && AppUser.Lines != null)
               {
                  // Otherwise the password window is opened for the line and the group; the id is
                  // added to the group later, by the login and registration callbacks.
                  LineItem FoundLine = AppUser.Lines.Where(p => p.Id == e.Data2.Id).FirstOrDefault();

                  if (FoundLine == null && LineIndex > 0)
                  {
                     linesConfigPasswordWindow.Settings("Enter password", e.Data2, e.Data1);
                     linesConfigPasswordWindow.ShowWindow(true);
                  }
                  else
                  {
                     linesConfigPasswordWindow.Settings("Enter password", e.Data2, e.Data1);
                     linesConfigPasswordWindow.ShowWindow(true);
                  }
               }
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Save handler: a group with an empty name shows a warning and nothing is stored.
      /// </summary>
      void linesConfigEditWindow_OnResult(object sender, DataEventArgs<PeldavexLine> e)
      {
         if (!string.IsNullOrEmpty(e.Data.ButtonName))
         {
            PeldavexLine newLine = e.Data;

            if (GalroliaSettings.Default.PeldavexLines == null)
            {
               GalroliaSettings.Default.PeldavexLines = new PeldavexLines();
               GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Add(new PeldavexLine() { 
                  PeldavexLineDisplayType = PeldavexLineDispType.DEF_TYPE,
                  BusyChannels = 0,
                  ButtonName = I18N._("Own number"),
                  Id = 0,
                  InducedChannels = 0
               });
               GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection[0].LineList.Add(0);
            }

            // A null id marks a new group: it gets the largest existing id plus one (ids 0 and 3
            // give 4), or 1 in an empty collection, and is appended. Groups that already have an
            // id are not added again.
            if (newLine.Id == null)
            {
               if (GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Count > 0)
               {
                  newLine.Id = GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Max(p => p.Id) + 1;
               }
               else
               {
                  newLine.Id = 1;
               }

               GalroliaSettings.Default.PeldavexLines.PeldavexLinesCollection.Add(newLine);
            }

            // ForceSave is set before Save, and AppUser must be non-null for the notification that
            // follows.
            GalroliaSettings.Default.ForceSave = true;
            GalroliaSettings.Default.Save();
            AppUser.NotifyLinesCollectionChanged();

            if (OnResult != null)
            {
               OnResult(this, new DataEventArgs<PeldavexLine>(e.Data));
            }

            linesConfigEditWindow.HideWindow();
         }
         else
         {
            WarningDialogCmd warningDialog = this.cmdf.GetWarrningDialogCmd();
            warningDialog.Message = I18N._("Line name cannot be empty");
            warningDialog.Execute();
         }
      }

      void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
      {
         Connected = e.Data;
      }

      /// <summary>
      /// Sends the line-list request, stores the result handler and loads the group into the
      /// window; the window is shown when the list arrives. The method returns at once, and bRet is
      /// never changed from false.
      /// </summary>
      public bool EditConfigLine(string sTitle, PeldavexLine LiniaPeldavex, OnPeldavexEditResultHandler OnResult)
      {
         GetLineListReqCmd lineListCmd = cmdf.Ctip2ControllerCommandsFactory.GetLineListReqCmd();
         lineListCmd.OnTimeOut += new EventHandler<DataEventArgs<GetLineListReqCmd>>(cmd_OnTimeOut);
         lineListCmd.OnRegisterLineListAnswer += new EventHandler<DataEventArgs<ILineList>>(cmd_OnRegisterLineListAnswer);
         lineListCmd.OnResult += new EventHandler<DataEventMultiArgs<GetLineListReqCmd, ICmdResult>>(cmd_OnResult);
         lineListCmd.Execute();
         bool bRet = false;
         this.OnResult = OnResult;
         linesConfigEditWindow.Edit(sTitle, LiniaPeldavex);
         return bRet;
      }

      /// <summary>
      /// Any negative code other than NO_ERROR is shown as an access error.
      /// </summary>
      private void cmd_OnResult(object sender, DataEventMultiArgs<GetLineListReqCmd, ICmdResult> e)
      {
         CmdNegativeResult result = e.Data2 as CmdNegativeResult;
         if (result != null)
         {
            if (result.Code != NACode.NO_ERROR)
            {
               WarningDialogCmd warningDialog = this.cmdf.GetWarrningDialogCmd();
               warningDialog.Message = I18N._("You do not have sufficient access to perform this operation");
               warningDialog.Execute();
            }
         }
      }

      /// <summary>
      /// Copies the received lines into a new collection, which stays empty when the data is null
      /// or has no lines, then shows the window.
      /// </summary>
      private void cmd_OnRegisterLineListAnswer(object sender, DataEventArgs<ILineList> e)
      {
         // update editControl 
         if (linesConfigEditWindow != null)
         {
            ObservableCollection<LineParam> AvailableLines = new ObservableCollection<LineParam>();
            if (e.Data != null && e.Data.Lines != null && e.Data.Lines.Count > 0)
            {
               foreach (LineParam l in e.Data.Lines)
               {
                  AvailableLines.Add(l);
               }
            }
            linesConfigEditWindow.UpdateLineList(AvailableLines);
            linesConfigEditWindow.ShowWindow(false);
         }
      }

      private void cmd_OnTimeOut(object sender, DataEventArgs<GetLineListReqCmd> e)
      {
      }

      /// <summary>
      /// Visitor dispatch: the command calls back into this controller.
      /// </summary>
      public void ServePeldavexConfigLineEditController(QualaZo.Controller.ViewController.Commands.PeldavexLinesConfigControllerCommands.IPeldavexLinesConfigEditControllerCmd cmd)
      {
         cmd.VisitPeldavexLinesConfigController(this);
      }

      public void RestoreState()
      {
      }

      /// <summary>
      /// Goes through the AppUser property, so the user is stored on the edit window.
      /// </summary>
      public void UpdateAppUser(AppUser AppUser)
      {
         this.AppUser = AppUser;
      }
   }
}
