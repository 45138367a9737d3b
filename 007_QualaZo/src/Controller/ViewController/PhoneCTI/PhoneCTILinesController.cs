/*
 * Connects the lines control, the lines window and the add-line window to the command factory,
 * turning user actions into telephony requests: reserve, unreserve, pick, retrieve, park, register
 * and unregister. Adding a line is a chain of steps: OnAddNewLine asks for the line list, the
 * answer fills and shows LineListWindow, OnLineAdd sends a register request with the chosen
 * password, and the register-info answer builds the LineItem and adds it to AppUser.Lines. Changes
 * to the line list end in CollectionChanged, which saves the lines to the database and refreshes
 * the control. AppUser is stored on the LinesUC behind ctrl, so ctrl must be a LinesUC. Connected
 * follows the CTI connection events, and Show and Open display the window only while it is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Model.CallsState;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QUALAVIK.View;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using Localization = Galrolia.Localization;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.Controller.Model;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Main;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    class PhoneCTILinesController : ILinesController
    {
        /// <summary>
        /// Can be null, because the constructor does not check it; Show, Open and Hide test it
        /// before use.
        /// </summary>
        private ILinesWindow linesWindow;
        private ILinesControl ctrl = null;
        private CommandFactory cFactory = null;
        /// <summary>
        /// Is false until the first connection event arrives, so Show and Open do nothing before
        /// that event.
        /// </summary>
        bool Connected = false;
        private AddLineListWindow LineListWindow = null;
        /// <summary>
        /// Holds the password from the most recent OnLineAdd; the register-info answer copies it
        /// into the new LineItem, and RegisterAllLines later sends that stored password again.
        /// </summary>
        private String LastUsedPassword=String.Empty;

        /// <summary>
        /// Only ctrl and fctr are required; if either is null, the constructor throws
        /// ArgumentNullException before creating the add-line window or subscribing to any events.
        /// </summary>
        public PhoneCTILinesController(ILinesWindow linesWindow, ILinesControl ctrl, CommandFactory fctr)
        {
            this.linesWindow = linesWindow;
            if (ctrl != null && fctr != null)
            {
                this.cFactory = fctr;
                this.ctrl = ctrl;
                LineListWindow = new AddLineListWindow();
                InitEvents();
            }
            else
            {
                throw new ArgumentNullException();
            }
            
        }

        private void InitEvents()
        {
            // Subscribes to the application-wide settings and connection events as well as to the
            // control's and the add-line window's events.
            Properties.GalroliaSettings.Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);
            CTIController.OnConnectedChange += CTIController_OnConnectedChange;
            LineListWindow.OnLineAdd += LineListWindow_OnLineAdd;
            ctrl.OnAddNewLine += ctrl_OnAddNewLine;
            ctrl.UpdateDatabase += ctrl_UpdateDatabase;
            ctrl.OnDeleteLine += ctrl_OnDeleteLine;
            ctrl.OnRecordClick += ctrl_OnRecordClick;
            ctrl.OnRecordPick += ctrl_OnRecordPick;
            ctrl.OnRecordPark += ctrl_OnRecordPark;
        }

        /// <summary>
        /// Ignores null payloads and payloads that are not ChannelItem; ParkChannel also requires a
        /// call reference before it sends anything.
        /// </summary>
        void ctrl_OnRecordPark(object sender, DataEventArgs<Object> e)
        {
            if (e.Data != null)
            {
                if (e.Data is ChannelItem)
                {
                    ChannelItem ch = (e.Data as ChannelItem);
                    // If a telephony channel is parked or free then the Park command should not be sent
                    if (ch.CallsState != "PARKON" && ch.State != "FREE")
                    {
                        ParkChannel(ch);
                    }
                }
            }
        }

        /// <summary>
        /// A parked channel is retrieved; a ringing channel with a call reference is picked up;
        /// other states are ignored.
        /// </summary>
        void ctrl_OnRecordPick(object sender, DataEventArgs<Object> e)
        {
            if (e.Data != null)
            {
                if (e.Data is ChannelItem)
                {
                    ChannelItem ch = (e.Data as ChannelItem);
                    if (ch.CallsState != "PARKON")
                    {
                        if (ch.State == "RING")
                        {
                            if (!String.IsNullOrEmpty(ch.ActualCR))
                            {
                                PickReqCmd pickreq = cFactory.Ctip2ControllerCommandsFactory.GetPickReqCmd();
                                // The pick request uses the channel's current call reference.
                                pickreq.Param = new PickParam() { CR = ch.ActualCR };

                                // CTI2 Version: This parameter specifies whether pick call should be made with speaker usage
                                if (Double.Parse(ProtocolCtip2.PBXProtocolVersion, System.Globalization.CultureInfo.InvariantCulture) >= 3.2)
                                {
                                    // In case of SIP/VOIP let's enable (do not disable) speaker due to audio issue
                                    pickreq.Param.SpkAuto = AppUser.TerminalType.ToLower().Contains("CTS".ToLower()) && !Properties.GalroliaSettings.Default.IsUsingVOIP;
                                    // Runs when PBXProtocolVersion, parsed with the invariant
                                    // culture, is at least 3.2 (for example "3.2" or "4.0"): the
                                    // speaker flag goes in SpkAuto and SpkOn stays null, while
                                    // older versions put the same flag in SpkOn. The flag is true
                                    // only if the terminal type contains "cts" in any letter case
                                    // and VOIP is off.
                                    pickreq.Param.SpkOn = null;
                                }
                                else
                                {
                                    // In case of SIP/VOIP let's enable (do not disable) speaker due to audio issue
                                    pickreq.Param.SpkOn = AppUser.TerminalType.ToLower().Contains("CTS".ToLower()) && !Properties.GalroliaSettings.Default.IsUsingVOIP;
                                    pickreq.Param.SpkAuto = null;
                                }

                                pickreq.Execute();
                            }
                        }
                    }
                    else
                    {
                        RetrieveChannel(ch);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a retrieve request only when the channel has a call reference.
        /// </summary>
        private void RetrieveChannel(ChannelItem channel)
        {
            if (!String.IsNullOrEmpty(channel.ActualCR))
            {
                RetrieveReqCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetCallRetrieveReqCmd();
                cmd.Param = new RetrieveREQParam() { CR=channel.ActualCR};
                cmd.Execute();
            }
        }

        private void ParkChannel(ChannelItem channel)
        {
            if (!String.IsNullOrEmpty(channel.ActualCR))
            {
                ParkCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetCallParkCmd();
                // The channel is sent as its 1-based Index in text form, together with its parent
                // line id; the register-info answer numbers channels from 1 upward.
                cmd.Param = new ParkParam() { Channel = channel.Index.ToString(), Line_Id = channel.ParentId, CR = channel.ActualCR };
                cmd.Execute();
            }
        }

        /// <summary>
        /// Clicking a line or channel that is already selected sends an unreserve request for the
        /// user's currently selected channel; clicking any other item asks
        /// AppUser.FindChannelToSelect for a channel and sends a reserve request for it. This
        /// handler only sends requests and does not change Selected itself.
        /// </summary>
        void ctrl_OnRecordClick(object sender, DataEventArgs<Object> e)
        {
            // Nothing happens until an AppUser has been set on the control.
            if (AppUser != null)
            {
                ChannelItem selCh = AppUser.GetSelectedChannel();
                if (e.Data != null)
                {
                    if ((e.Data is LineItem && (e.Data as LineItem).Selected) ||
                        (e.Data is ChannelItem && (e.Data as ChannelItem).Selected))
                    {
                        // CTI2 Version: send info on unreserve when an already selected item is clicked
                        if (selCh != null)
                        {
                            UnReserveReqCmd unresercmd = cFactory.Ctip2ControllerCommandsFactory.GetUnReserveReqCmd();
                            unresercmd.Param = new UnReserveReqParam() { Channel = selCh.Index.ToString(), Id = AppUser.Id.ToString(), Line_Id = selCh.ParentId };
                            unresercmd.Execute();
                        }
                    }
                    else
                    {
                        ChannelItem toselectChannel = AppUser.FindChannelToSelect(e.Data);
                        if (toselectChannel != null)
                        {
                            ReserveReqCmd reservcmd = cFactory.Ctip2ControllerCommandsFactory.GetReserveReqCmd();
                            reservcmd.Param = new ReserveReqParam() { Channel = toselectChannel.Index.ToString(), Line_Id = toselectChannel.ParentId, Id = AppUser.Id.ToString() };
                            reservcmd.Execute();
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Shows a modal yes/no warning. On yes, the line is removed locally first, then
        /// unregistered, then the list is saved and refreshed; on no, the control's list is only
        /// refreshed.
        /// </summary>
        void ctrl_OnDeleteLine(object sender, DataEventArgs<LineItem> e)
        {
            IDialogControl dialog = cFactory.GuiDialog.GetDialogControl();
            dialog.Type = DialogType.DIALOG_YESNO;
            dialog.Icon = DialogIcon.ICON_WARNING;
            bool res = dialog.ShowModal(Localization.I18N._("Do you really want to remove this line from the list?"), String.Empty);
            if (res)
            {
                // Removing the line also raises Lines_CollectionChanged (subscribed in
                // UpdateAppUser), so the save and refresh run once through that handler and again
                // through the explicit call below.
                AppUser.Lines.Remove(e.Data);
                UnregisterCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetCallUnregisterCmd();
                cmd.Param = new UnregisterParam() { Id = e.Data.Id };
                cmd.Execute();
                CollectionChanged();
            }
            else
            {
                ctrl.RefreshList();
            }
        }

        void ctrl_UpdateDatabase(object sender, EventArgs e)
        {
            CollectionChanged();
        }

        

        /// <summary>
        /// Data1 is the line chosen in the add-line window and Data2 is the password typed for it.
        /// The password is stored before Execute so that the register-info answer can save it with
        /// the line.
        /// </summary>
        void LineListWindow_OnLineAdd(object sender, DataEventMultiArgs<LineParam, string> e)
        {
            RegisterCmd callRegisterCmd = cFactory.Ctip2ControllerCommandsFactory.GetCallRegisterCmd();
            callRegisterCmd.Param = new RegisterParam() { Id = e.Data1.Id, Pass = e.Data2 };
            LastUsedPassword = e.Data2;
            // Each register request gets its own timeout, result and info handlers.
            callRegisterCmd.OnTimeOut += new EventHandler<DataEventArgs<RegisterCmd>>(callRegisterCmd_OnTimeOut);
            callRegisterCmd.OnResult += new EventHandler<DataEventMultiArgs<RegisterCmd, ICmdResult>>(callRegisterCmd_OnResult);
            callRegisterCmd.OnRegisterInfoAnswer += new EventHandler<DataEventArgs<IRegisterInfo>>(callRegisterCmd_OnRegisterInfoAnswer);
            callRegisterCmd.Execute();
        }

        /// <summary>
        /// Accepts only a RegisterInfo payload. If the line id is already in AppUser.Lines, a
        /// warning is shown and the add-line window stays open.
        /// </summary>
        void callRegisterCmd_OnRegisterInfoAnswer(object sender, DataEventArgs<IRegisterInfo> e)
        {
            if (e.Data is RegisterInfo && AppUser != null && AppUser.Lines != null)
            {
                if (AppUser.Lines.Where((g) => g.Id == e.Data.Id).ToList().Count > 0)
                {
                    WarningDialogCmd alreadyOnList = cFactory.GetWarrningDialogCmd();
                    alreadyOnList.Message = Localization.I18N._("Selected line is already on the line list");
                    alreadyOnList.Execute();
                }
                else
                {
                    LineItem lnItem = new LineItem();
                    lnItem.ChannelsNumber = e.Data.ChannelIn;
                    lnItem.Comment = e.Data.Comment;
                    lnItem.ObjectNum = e.Data.ObjectNum;
                    lnItem.ExtNo = e.Data.ExtNo;
                    try
                    {
                        // The parse ignores letter case; if the state is not an ELineItemState
                        // member, Status keeps its default and the value is written to the
                        // console.
                        lnItem.Status = (ELineItemState)Enum.Parse(typeof(ELineItemState), e.Data.State.ToString(), true);
                    }
                    catch (ArgumentException)
                    {
                        Console.WriteLine("'{0}' is not a member of the ELineItemState enumeration.", e.Data.State.ToString());
                    }
                    lnItem.Id = e.Data.Id;
                    lnItem.Password = LastUsedPassword;
                    // Every line gets at least five channels: ChannelIn 2 gives channels 1 to 5,
                    // and ChannelIn 8 gives channels 1 to 8.
                    if (lnItem.ChannelsNumber < 5)
                    {
                        lnItem.ChannelsNumber = 5;
                    }
                    lnItem.Channels = new ObservableCollection<ChannelItem>();
                    for (int i = 1; i <= lnItem.ChannelsNumber; i++)
                    {
                        ChannelItem ch = new ChannelItem();
                        ch.Index = i;
                        ch.ParentId = e.Data.Id;
                        lnItem.Channels.Add(ch);
                    }
                    AppUser.Lines.Add(lnItem);
                    // The add-line window closes only after a successful add, and the success
                    // message is shown without blocking.
                    LineListWindow.Close();
                    InformDialogCmd infoSuccess = cFactory.GetInformDialogCmd();
                    infoSuccess.Message = Localization.I18N._("Line added successfully");
                    infoSuccess.Modal = false;
                    infoSuccess.Execute();
                    CollectionChanged();
                }
            }
        }

        /// <summary>
        /// Saves the lines through the application's database update command.
        /// </summary>
        private void UpdateDatabase()
        {
            UpdateDatabaseCmd update = cFactory.AppCommandFactory.GetUpdateDatabaseCmd();
            update.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveLines;
            update.Execute();
        }

        void callRegisterCmd_OnResult(object sender, DataEventMultiArgs<RegisterCmd, ICmdResult> e)
        {
            if (e.Data2 is CmdNegativeResult)
            {
                CmdNegativeResult res = e.Data2 as CmdNegativeResult; 
                WarningDialogCmd warning = cFactory.GetWarrningDialogCmd();
                switch (res.Code)
                {

                    case NACode.ObjectIdIncorrect:
                        warning.Message = Localization.I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + Localization.I18N._("Incorrect Object Id");
                        break;
                    case NACode.MaxObjectQuantity:
                        warning.Message = Localization.I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + Localization.I18N._("Maximum number of registered objects reached");
                        break;
                    case NACode.InvalidPasskey:
                        warning.Message = Localization.I18N._("Line") + " " + e.Data1.Param.Id.ToString() + "\n" + Localization.I18N._("Invalid password");
                        break;
                    default:
                        warning.Message = Localization.I18N._("Line")+ " "+ e.Data1.Param.Id.ToString() +"\n"+Localization.I18N._("You do not have sufficient access to perform this operation");
                        break;
                }
                if (res.Code != NACode.NO_ERROR)
                { 
                    warning.Execute();
                }
            }
        }

        /// <summary>
        /// Runs when the server does not answer a register request in time.
        /// </summary>
        void callRegisterCmd_OnTimeOut(object sender, DataEventArgs<RegisterCmd> e)
        {
            WarningDialogCmd warning = cFactory.GetWarrningDialogCmd();
            warning.Message = Localization.I18N._("Sorry, but your operation was not processed by the server\nTry again");
            warning.Execute();
        }

        /// <summary>
        /// First step of adding a line: requests the list of lines that can be registered.
        /// </summary>
        void ctrl_OnAddNewLine(object sender, EventArgs e)
        {
            GetLineListReqCmd para = cFactory.Ctip2ControllerCommandsFactory.GetGetLineListReqCmd();
            para.OnTimeOut += new EventHandler<DataEventArgs<GetLineListReqCmd>>(cmd_OnTimeOut);
            para.OnRegisterLineListAnswer += new EventHandler<DataEventArgs<ILineList>>(cmd_OnRegisterLineListAnswer);
            para.OnResult += new EventHandler<DataEventMultiArgs<GetLineListReqCmd, ICmdResult>>(cmd_OnResult);
            para.Execute();
        }

        /// <summary>
        /// Any negative result whose code is not NO_ERROR shows the same generic access warning.
        /// </summary>
        void cmd_OnResult(object sender, DataEventMultiArgs<GetLineListReqCmd, ICmdResult> e)
        {
            if (e.Data2 is CmdNegativeResult)
            {
                var res = e.Data2 as CmdNegativeResult;
                if (res.Code != NACode.NO_ERROR)
                {
                    WarningDialogCmd warning = cFactory.GetWarrningDialogCmd();
                    warning.Message = Localization.I18N._("You do not have sufficient access to perform this operation");
                    warning.Execute();
                }
            }
        }
        
        /// <summary>
        /// Each answer clears the previous list, the password and the selection, fills the list
        /// with the returned lines and shows the window, even when no lines came back. Nothing
        /// happens if the window or its list is null.
        /// </summary>
        void cmd_OnRegisterLineListAnswer(object sender, DataEventArgs<ILineList> e)
        {
            if (LineListWindow != null)
            {
                if (LineListWindow.LineList != null)
                {
                    LineListWindow.LineList.Clear();
                    LineListWindow.Password = String.Empty;
                    LineListWindow.SelectedLine = null;
                    if (e.Data != null && e.Data.Lines != null && e.Data.Lines.Count > 0)
                    {
                        foreach (LineParam par in e.Data.Lines)
                        {
                            LineListWindow.LineList.Add(par);
                        }
                    }
                    LineListWindow.Show();
                }
            }
        }

        void cmd_OnTimeOut(object sender, DataEventArgs<GetLineListReqCmd> e)
        {
            WarningDialogCmd warning = cFactory.GetWarrningDialogCmd();
            warning.Message = Localization.I18N._("Sorry, but your operation was not processed by the server\nTry again");
            warning.Execute();
        }

        /// <summary>
        /// The connection state is applied on the control's dispatcher thread. On disconnect, the
        /// window is hidden before Connected is updated, and any exception is ignored.
        /// </summary>
        void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
        {
            (ctrl as LinesUC).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    try
                    {
                        if (!e.Data)
                        {
                            Hide();
                        }
                        Connected = e.Data;
                    }
                    catch
                    {
                    }
                }));
        }

        /// <summary>
        /// Only switching ShowLines to true shows the window; switching it to false does nothing
        /// here.
        /// </summary>
        void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowLines")
            {
                if (QualaZo.Properties.GalroliaSettings.Default.ShowLines)
                {
                    Show();
                }
            }
        }


        /// <summary>
        /// The window is shown only when lines are enabled in the application, a window exists and
        /// the CTI link is connected.
        /// </summary>
        public void Show()
        {
            if (QualaZo.Main.App.LINES_ENABLED)
            {
                if (linesWindow != null && Connected)
                {
                    linesWindow.ShowWindow();
                }
            }
        }

        /// <summary>
        /// Works like Show but skips a window whose WasClosed flag is set. Any exception, for
        /// example when linesWindow is not a LinesWindow and the cast yields null, is caught and
        /// ignored, so Open then does nothing.
        /// </summary>
        public void Open()
        {
            try
            {
                if (QualaZo.Main.App.LINES_ENABLED)
                if (linesWindow != null && Connected)
                {
                    if (!(linesWindow as View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.LinesWindow).WasClosed)
                    {
                        linesWindow.ShowWindow();
                    }
                }
            }
            catch
            {
 
            }
        }

        public void Hide()
        {
            if (linesWindow != null)
            {
                linesWindow.HideWindow();
            }
        }

        /// <summary>
        /// The command decides what to do with this controller through VisitLinesController.
        /// </summary>
        public void ServeLinesController(AppCommand cmd)
        {
            cmd.VisitLinesController(this);
        }


        public void RestoreState()
        {
            ctrl.RestoreState();
        }


        /// <summary>
        /// Stores the user on the LinesUC, creates an empty Lines collection if there is none, and
        /// subscribes so that every add or remove saves the list and refreshes the control. It then
        /// registers every stored line.
        /// </summary>
        public void UpdateAppUser(AppUser appUser)
        {
            AppUser = appUser;
            if ((ctrl as LinesUC).AppUser.Lines == null)
            {
                (ctrl as LinesUC).AppUser.Lines = new ObservableCollection<LineItem>();
            }
            AppUser.Lines.CollectionChanged += Lines_CollectionChanged;

            RegisterAllLines();
        }

        /// <summary>
        /// Sends one register request per line with its stored password. No timeout, result or info
        /// handlers are attached here, so these requests show no dialogs and add no lines.
        /// </summary>
        public void RegisterAllLines()
        {
            if ((AppUser.Lines != null && AppUser.Lines.Count > 0))
            {
                foreach (var ln in AppUser.Lines)
                {
                    RegisterCmd callRegisterCmd = cFactory.Ctip2ControllerCommandsFactory.GetCallRegisterCmd();
                    callRegisterCmd.Param = new RegisterParam() { Id = ln.Id, Pass = ln.Password };
                    callRegisterCmd.Execute();
                }
            }
        }

        /// <summary>
        /// Sends one unregister request per line but leaves AppUser.Lines unchanged.
        /// </summary>
        public void UnregisterAllLines()
        {
            if ((AppUser.Lines != null && AppUser.Lines.Count > 0))
            {
                foreach (var ln in AppUser.Lines)
                {
                    UnregisterCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetCallUnregisterCmd();
                    cmd.Param = new UnregisterParam() { Id = ln.Id };
                    cmd.Execute();
                }
            }
        }

        void Lines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged();
        }

        /// <summary>
        /// Saves to the database first, then tells the control that the list changed, and then
        /// refreshes the control.
        /// </summary>
        void CollectionChanged()
        {
            UpdateDatabase();
            ctrl.ListChanged();
            ctrl.RefreshList();
            
        }

        /// <summary>
        /// Has no backing field of its own: it reads and writes the AppUser of the LinesUC behind
        /// ctrl.
        /// </summary>
        public AppUser AppUser
        {
            get
            {
                return (ctrl as LinesUC).AppUser;
            }
            set
            {
                (ctrl as LinesUC).AppUser = value;
            }
        }
    }
}
