/*
 * Declares contracts only, with no behaviour: interfaces, delegates and enums shared by the view
 * controllers and by the Ctip2 protocol layer. On the controller side, most controller interfaces
 * inherit an element interface whose Serve method accepts a command. Each command interface
 * extends IAbstractCommand with a single Visit method typed to one controller interface, so
 * commands and controllers are paired by type at compile time. Dialog-style controllers hand
 * results back through the callback delegates declared here. On the protocol side, request
 * interfaces build on IBase and add PerformCmd and answer events, and ITelephoneCTIPHandler offers
 * handlers whose signatures fit those events.
 */
namespace QualaZo.Controller.ViewController {
  /// <summary>
  /// Because it also inherits IController, IStateControllerElement and IUIController, an
  /// implementer must provide ServeStateController and RestoreState as well as the members listed
  /// here.
  /// </summary>
  internal interface IStateController : IController, IStateControllerElement, IUIController {
    void PutData(QualaZo.Model.ModelApi.DisplayableData.IDisplayData data);
    /// <summary>
    /// The level is nullable, so null is a legal argument by type, and every implementation has to
    /// decide what a missing level selects.
    /// </summary>
    void CleanData(System.Nullable<QualaZo.QualaZo_II.Tools.EPriorityLevel> ofLevel);
    /// <summary>
    /// The same UpdateAppUser(AppUser) signature appears on several controller interfaces in this
    /// namespace group. A class implementing more than one of them satisfies all of them with a
    /// single public method, and needs explicit interface implementations if the behaviours must
    /// differ.
    /// </summary>
    void UpdateAppUser(SeldaRix.Data.AppUser appUser);
    /// <summary>
    /// This has the EventHandler&lt;DataEventArgs&lt;bool&gt;&gt; shape also used by
    /// IDialogControl.QueryResult, so one handler method can subscribe to both.
    /// </summary>
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<bool>> OnChangeState;
    /// <summary>
    /// The sender is typed as object, so the compiler does not check what is passed in to anchor
    /// the popup.
    /// </summary>
    void ShowStatesPopup(object sender);
    void ShowCommentsPopup(object sender);
  }
  /// <summary>
  /// Serve takes AppCommand rather than a command interface declared for this controller, so the
  /// type system does not narrow which commands can reach it.
  /// </summary>
  internal interface IStateControllerElement {
    void ServeStateController(QualaZo.Controller.ViewController.Commands.AppCommand command);
  }
  internal interface ITrayNotificationControllerElement {
    void ServeTrayNotificationController(QualaZo.Controller.ViewController.Commands.AppCommand cmd);
  }
  /// <summary>
  /// This interface is public and the public IFavoriteContactsControllerPhone inherits it, so
  /// making it internal would break compilation with an inconsistent-accessibility error.
  /// </summary>
  public interface IUIController {
    void RestoreState();
  }
  internal interface IXMPPEditAccountController : IXMPPEditAccountControllerElement, IUIController {
    /// <summary>
    /// Apart from the bool it returns, the edited account reaches the caller through the handler's
    /// DataEventArgs&lt;XMPPAccount&gt;.
    /// </summary>
    bool EditAccount(string sTitle, SeldaRix.Data.XMPPAccount Konto, OnXMPPAccountResultHandler handler);
  }
  internal interface IXMPPEditAccountControllerElement {
    /// <summary>
    /// The command type lives in the EditContactControllerCommands namespace, not beside the
    /// subscribe-window command in Commands.
    /// </summary>
    void ServeEditAccountController(QualaZo.Controller.ViewController.Commands.EditContactControllerCommands.IXMPPEditAccountControllerCmd cmd);
  }
  internal interface IXMPPSubscribeWindowController : IXMPPSubscribeWindowControllerElement, IUIController {
    /// <summary>
    /// The handler receives the result as DataEventArgs&lt;string&gt;, not as an account object.
    /// </summary>
    bool SubscribeAccount(string AccountToSubscribe, OnXMPPSubscribeWindowResultHandler handler);
  }
  internal interface IXMPPSubscribeWindowControllerElement {
    void ServeSubscribeWindowController(QualaZo.Controller.ViewController.Commands.IXMPPSubscribeWindowControllerCmd cmd);
  }
  /// <summary>
  /// Because the delegate is public, IMultiElement must be public too. The handler receives a
  /// reference to the list itself, so it can modify the list the caller holds.
  /// </summary>
  public delegate void MultiElementsListHandler(System.Collections.Generic.List<IMultiElement> list);
  /// <summary>
  /// This delegate and OnResultHandler differ only in their third type argument (Group here,
  /// Contact there). Delegate types with matching shapes still do not convert to each other.
  /// </summary>
  public delegate void OnGroupEditResultHandler(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<SeldaRix.Data.Group, string, SeldaRix.Data.Group> e);
  internal delegate void OnResultHandler(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<SeldaRix.Data.Group, string, SeldaRix.Data.Contact> e);
  internal delegate void OnXMPPAccountResultHandler(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.XMPPAccount> e);
  internal delegate void OnXMPPSubscribeWindowResultHandler(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<string> e);
}
namespace QualaZo.Controller.ViewController.AccControllerCommands {
  internal interface IAccCtrlCmd : QualaZo.Controller.Commands.IAbstractCommand {
    /// <summary>
    /// Each command interface follows this pattern: a single Visit method whose parameter type
    /// fixes which controller the command can act on.
    /// </summary>
    void VisitAccController(IAccConfigController controler);
  }
}
namespace QualaZo.Controller.ViewController.AppSettingsControllerCommands {
  internal interface IAppSettingsCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitAppSettingsController(IAppSettingsController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands {
  /// <summary>
  /// Only 0 to 4 are distinct values, and the aliases below share them. For example, Chat ==
  /// Message is true, and a switch cannot list case labels for both because that is a duplicate
  /// case error. ToString or Enum.GetName on such a value may return any of the names sharing it,
  /// so names must not be stored or compared as text. default(EMsgWndRequestType) is Message.
  /// </summary>
  public enum EMsgWndRequestType {
    Message = 0,
    Sms = 1,
    History = 2,
    Call = 3,
    Conference = 4,
    // Other names the callers use for the same requests: a chat or a message to an own number is
    // a message, one to an outside phone an SMS (as SmsLogItem.IsExternalMessage and the call
    // window tell them apart), a dial request a call.
    Chat = Message,
    Im = Message,
    Msg = Message,
    MsgWndTypeMsg = Message,
    MultimodalWindow = Message,
    NA = Message,
    /// <summary>
    /// ExtChat, Phone and SingleModeCall all equal 1, so any code that tests for Sms also matches
    /// them.
    /// </summary>
    ExtChat = Sms,
    Phone = Sms,
    SingleModeCall = Sms,
    /// <summary>
    /// MsgWndTypeDial equals Call (3), and ConferenceCall equals Conference (4). History (2) has no
    /// alias.
    /// </summary>
    MsgWndTypeDial = Call,
    ConferenceCall = Conference,
  }
  internal interface IKeyPressObserver {
    /// <summary>
    /// This uses WPF's System.Windows.Input.KeyEventHandler. DoOnKeyPress has the matching (object,
    /// KeyEventArgs) signature, so it can be attached directly to this event or to any other
    /// KeyEventHandler event.
    /// </summary>
    event System.Windows.Input.KeyEventHandler KeyPress;
    void DoOnKeyPress(object sender, System.Windows.Input.KeyEventArgs e);
  }
  internal interface IXMPPSubscribeWindowControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitXMPPSubscribeWindowController(IXMPPSubscribeWindowController controller);
  }
  /// <summary>
  /// default(SettingsType) is LoginConfiguration, so an unassigned field reads as the login
  /// settings.
  /// </summary>
  public enum SettingsType {
    LoginConfiguration = 0,
    FwdConfiguration = 1,
  }
}
namespace QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands {
  internal interface IBookBoardControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitBookBoardController(IBookBoardController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.BrowserControllerCommands {
  /// <summary>
  /// This command interface is public, so IBrowserWindowController and IAbstractCommand must both
  /// stay public as well.
  /// </summary>
  public interface IBrowserWindowCtrlCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitBrowserController(IBrowserWindowController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.CallControllCommands {
  internal interface ICallCtrlCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitCallController(ICallController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.ContactsControllerCommands {
  internal interface IContactsControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitContactsController(IContactsController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.EditContactControllerCommands {
  internal interface IEditContactControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitEditContactController(IEditContactController controller);
  }
  internal interface IXMPPEditAccountControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitXMPPEditAccountController(IXMPPEditAccountController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands {
  internal interface IEditGroupControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitEditGroupController(IEditGroupController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands {
  internal interface IEditPasswordControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitEditPasswordController(IEditPasswordController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.MultiControllCommands {
  internal interface IMultiCtrlCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitMultiController(IMultiController controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands {
  /// <summary>
  /// It is public, unlike the favourite-groups command, because the public
  /// IFavoriteContactsControllerElement takes it as a parameter.
  /// </summary>
  public interface IFavoriteContactsControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitFavoriteContactsController(QualaZo.Controller.ViewController.PhoneCTI.IFavoriteContactsControllerPhone controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteGroupsControllerCommands {
  internal interface IFavoriteGroupsControllerCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitFavoriteGroupsController(QualaZo.Controller.ViewController.PhoneCTI.IFavoriteGroupsControllerPhone controller);
  }
}
namespace QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands {
  public interface IRecordPlaybackWindowCtrlCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitRecordPlaybackController(IRecordPlaybackWindowController controller);
  }
}
namespace QualaZo.Controller.ViewController.Dialogs {
  /// <summary>
  /// default(DialogIcon) is ICON_INFORMATION.
  /// </summary>
  public enum DialogIcon {
    ICON_INFORMATION = 0,
    ICON_WARNING = 1,
    ICON_ERROR = 2,
  }
  /// <summary>
  /// default(DialogType) is DIALOG_YESNO, so a dialog whose Type is never set is only guaranteed to
  /// be zero.
  /// </summary>
  public enum DialogType {
    DIALOG_YESNO = 0,
    DIALOG_OKCANCEL = 1,
    DIALOG_OK = 2,
    DIALOG_RETRYCANCEL = 3,
    DIALOG_CANCEL = 4,
  }
  /// <summary>
  /// Type and Icon are write-only, so the configured values cannot be read back through this
  /// interface. Show returns nothing, so within this interface QueryResult is the only member that
  /// carries the outcome of a non-modal dialog.
  /// </summary>
  public interface IDialogControl {
    bool ShowModal(string text, string link);
    void Show(string text, string link);
    DialogType Type { set; }
    DialogIcon Icon { set; }
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<bool>> QueryResult;
  }
  internal interface IDialogFactory {
    /// <summary>
    /// Callers receive the dialog only as IDialogControl and configure it through Type and Icon.
    /// </summary>
    IDialogControl GetDialogWindow();
  }
}
namespace QualaZo.Controller.ViewController.FwdControllerCommands {
  internal interface IFwdCtrlCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitFwdController(IFwdConfigController controler);
  }
}
namespace QualaZo.Controller.ViewController.LockControllerCommands {
  internal interface ILockCtrlCmd : QualaZo.Controller.Commands.IAbstractCommand {
    void VisitLockController(ILockConfigController controler);
  }
}
namespace QualaZo.Controller.ViewController.MainUIControllerCommands {
  internal interface IMainUICmd : QualaZo.Controller.Commands.IAbstractCommand {
    /// <summary>
    /// This command visits IGuiController, not a controller named after MainUI.
    /// </summary>
    void VisitMainUIController(IGuiController controller);
  }
}
namespace QualaZo.Controller.ViewController.PhoneCTI {
  /// <summary>
  /// In addition to the listed members, implementers must satisfy IBookBoardController and
  /// ServeBookBoardController through the inherited interfaces.
  /// </summary>
  internal interface IBookBoardControllerPhone : IBookBoardController, IUIController, IBookBoardControllerElement {
    void UpdateAppUser(SeldaRix.Data.AppUser appUser);
    void RefreshBook();
  }
  internal interface IContactsControllerPhone : IContactsController, IUIController, IContactsControllerElement, QualaZo.Controller.ViewController.Commands.IKeyPressObserver {
    void UpdateAppUser(SeldaRix.Data.AppUser appUser);
    /// <summary>
    /// A single flag applies to the whole list, so a call either marks or unmarks every item
    /// passed.
    /// </summary>
    void SetFavourite(System.Collections.Generic.List<object> list, bool isFavourite);
    /// <summary>
    /// AddedItem is typed as object, with itemType given separately, so the compiler does not check
    /// that the two agree.
    /// </summary>
    void AddNewContactOrGroup(object AddedItem, QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.BookItemType itemType, SeldaRix.Data.Group SelectedGroup);
    /// <summary>
    /// The list is List&lt;object&gt;, so the compiler does not check what kind of item is inside
    /// it.
    /// </summary>
    void DeleteContactOrGroup(System.Collections.Generic.List<object> listOfItems);
    void EditContactOrGroup(object item, bool info);
    void SendChangedItems(System.Collections.Generic.List<object> items);
    void CallOrTransfer(SeldaRix.Data.Contact contact);
    void ClearSearchCriteria();
  }
  internal interface IDialBoardControllerElement {
    void ServeDialBoardController(QualaZo.Controller.ViewController.Commands.AppCommand command);
  }
  /// <summary>
  /// The dial board also implements IBookStreamHandler, so it must provide that interface's members
  /// as well.
  /// </summary>
  internal interface IDialBoardControlller : IUIController, QualaZo.Controller.Model.Redirector.IBookStreamHandler, IDialBoardControllerElement {
    void UpdateAppUser(SeldaRix.Data.AppUser appUser);
  }
  internal interface IDisplayWindowController : IController, IDisplayWindowControllerElement, IUIController, QualaZo.Controller.ViewController.Commands.IKeyPressObserver {
    /// <summary>
    /// Both overloads accept a nullable CallRequest, so null is legal by type. The second differs
    /// only by the extra modyf flag.
    /// </summary>
    void ServeCallRequest(System.Nullable<QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallRequest> callRequest, object cont, QualaZo.Model.ModelApi.CallsState.IRouteState routeState, string errorText);
    void ServeCallRequest(System.Nullable<QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallRequest> callRequest, object cont, QualaZo.Model.ModelApi.CallsState.IRouteState routeState, string errorText, bool modyf);
    /// <summary>
    /// Subscribers receive the CallState together with the IRouteState it refers to, in one
    /// DataEventMultiArgs.
    /// </summary>
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallState, QualaZo.Model.ModelApi.CallsState.IRouteState>> OnCallStateChangeEvent;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<System.Nullable<QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallRequest>>> OnCallRequestChangeEvent;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<bool>> OnDisplayWindowVisibilityChanged;
    /// <summary>
    /// OnSendConference and OnEndCollectingConference use the plain EventHandler, so they carry no
    /// payload.
    /// </summary>
    event System.EventHandler OnSendConference;
    event System.EventHandler OnEndCollectingConference;
    void UpdateAppUser(SeldaRix.Data.AppUser appUser);
  }
  internal interface IDisplayWindowControllerElement {
    void ServeDisplayWindowController(QualaZo.Controller.ViewController.Commands.AppCommand command);
  }
  public interface IFavoriteContactsControllerElement {
    void ServeFavoriteContactsController(QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.IFavoriteContactsControllerCmd cmd);
  }
  public interface IFavoriteContactsControllerPhone : IUIController, IFavoriteContactsControllerElement {
    /// <summary>
    /// AppUser is a get/set property here and on the favourite-groups controller, whereas the other
    /// phone controllers expose an UpdateAppUser method instead.
    /// </summary>
    bool AddContactsFromBook(SeldaRix.Data.Group group, QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands.AddContactsFromBookCmd.Mode mode);
    SeldaRix.Data.AppUser AppUser { get; set; }
    void RefreshGroupsList();
  }
  internal interface IFavoriteGroupsControllerElement {
    void ServeFavoriteGroupsController(QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteGroupsControllerCommands.IFavoriteGroupsControllerCmd cmd);
  }
  internal interface IFavoriteGroupsControllerPhone : IUIController, IFavoriteGroupsControllerElement {
    /// <summary>
    /// It takes the internal OnResultHandler, which is allowed only because this interface is
    /// internal.
    /// </summary>
    bool AddGroupsFromBook(System.Collections.Generic.List<SeldaRix.Data.Group> groups, OnResultHandler result);
    void RefreshGroupsList();
    SeldaRix.Data.AppUser AppUser { get; set; }
  }
  internal interface ILinesController : ILinesControllerElement, IUIController {
    void Show();
    void Open();
    void Hide();
    void RegisterAllLines();
    void UnregisterAllLines();
  }
  internal interface ILinesControllerElement {
    void ServeLinesController(QualaZo.Controller.ViewController.Commands.AppCommand cmd);
  }
}
namespace QualaZo.Controller.ViewController.RoutesCollectionFilters {
  internal interface IQueueController {
    /// <summary>
    /// The property has only a getter, but the collection itself stays mutable. Adding or removing
    /// routes raises CollectionChanged for anything observing it.
    /// </summary>
    System.Collections.ObjectModel.ObservableCollection<QualaZo.Model.ModelApi.CallsState.IRouteState> List { get; }
    void AssignIndex(QualaZo.Model.ModelApi.CallsState.IRouteState r);
    void Remove(QualaZo.Model.ModelApi.CallsState.IRouteState r);
    void Reset();
    /// <summary>
    /// The signature fits EventHandler&lt;DataEventArgs&lt;IRouteState&gt;&gt;, so it can be
    /// subscribed directly to such an event.
    /// </summary>
    void DoOnHoldedRoute(object routeStateQueueSeparator, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.CallsState.IRouteState> e);
    /// <summary>
    /// The count is a uint, so negative counts are ruled out at compile time.
    /// </summary>
    void SetVisibleItemCount(uint p);
  }
}
namespace QualaZo.Controller.ViewController.Voip {
  internal interface IMultimediaController : IUIController, IMultimediaControllerElement, QualaZo.Controller.Model.VoIP.IVoIPObserver {
    void SetMultimediaVisible(bool enabled);
    /// <summary>
    /// The volume is a plain int, so no range is enforced by the type.
    /// </summary>
    void SetMicrophoneVolume(int value);
  }
  internal interface IMultimediaControllerElement {
    void ServeMultimediaController(QualaZo.Controller.ViewController.Commands.AppCommand command);
  }
}
namespace QualaZo.Main {
  /// <summary>
  /// default(AppLanguage) is POLISH.
  /// </summary>
  internal enum AppLanguage {
    POLISH = 0,
    ENGLISH = 1,
    DEUTSH = 2,
  }
}
namespace QualaZo.Model.Actions {
  internal interface ICIdGenerator {
    /// <summary>
    /// GetCid and ShowFreeCid return ushort?, so callers must check HasValue before using the
    /// result. FreeCid takes a plain ushort.
    /// </summary>
    System.Nullable<ushort> GetCid();
    void FreeCid(ushort cid);
    void Reset();
    System.Nullable<ushort> ShowFreeCid();
  }
}
namespace QualaZo.Model.CallsState {
  /// <summary>
  /// default(ELineParamState) is InOut. InOutLast is a separate value (4), not a flag combination.
  /// </summary>
  public enum ELineParamState {
    InOut = 0,
    In = 1,
    Out = 2,
    Watch = 3,
    InOutLast = 4,
  }
}
namespace QualaZo.Model.Communication.Protocols {
  internal interface IFrameReader {
    event QualaZo.Model.ModelApi.ReadHandler onReadFrame;
  }
  internal interface IFrameWriter {
    /// <summary>
    /// This writer returns bool from SendFrame, whereas ICTIP2FrameWriter.SendFrame returns void.
    /// </summary>
    bool SendFrame(string data);
  }
  /// <summary>
  /// Every DoOn method except DoOnCTIPTimeout has an (object, DataEventArgs&lt;...&gt;) signature.
  /// The result handlers therefore fit the EventHandler&lt;DataEventArgs&lt;ICmdResult&gt;&gt;
  /// answer events below (for example, DoOnCBegin matches IConferences.OnBeginAnswer), and
  /// DoOnError fits IBase.OnError. DoOnCTIPTimeout takes no arguments, so it cannot be subscribed
  /// to those events directly.
  /// </summary>
  internal interface ITelephoneCTIPHandler {
    void DoOnCTIPTimeout();
    void DoOnLoginResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnCElRmvResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnCElAddResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnCElemMuteResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnCElemPrivResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnCBegin(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnCDial(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnLogallResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnLogoutResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnPickResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnHangResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnDialResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnRejResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnFwdResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnMcidResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnAccResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnLockResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnDndResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> arg);
    void DoOnError(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError> args);
  }
}
namespace QualaZo.Model.Communication.Protocols.Ctip2 {
  /// <summary>
  /// default(EContactOrGroupRow) is ItsAContact, not ItsEmpty, so an unassigned field reads as a
  /// contact.
  /// </summary>
  public enum EContactOrGroupRow {
    ItsAContact = 0,
    ItsAGroup = 1,
    ItsAHistory = 2,
    ItsEmpty = 3,
  }
  /// <summary>
  /// default(EExternalSMSAccess) is OnlyRead.
  /// </summary>
  public enum EExternalSMSAccess {
    OnlyRead = 0,
    ReadAndSend = 1,
  }
  public enum EGroupState {
    Create_ST = 0,
    Free_ST = 1,
  }
  /// <summary>
  /// None = 0 is the default, so an unassigned group type reads as None.
  /// </summary>
  public enum EGroupType {
    None = 0,
    Conference = 1,
    Group = 2,
    Brodcast = 3,
  }
  /// <summary>
  /// This has the same shape as Action&lt;T1,T2&gt; but is a distinct type. An Action is not
  /// implicitly convertible to it and has to be wrapped, for example in a lambda.
  /// </summary>
  public delegate void Execute<T1, T2>(T1 param1, T2 param2);
  internal interface IAutoChangeReq : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<object>> OnRecord;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnAutoChangeReqAnswer;
  }
  /// <summary>
  /// Every request interface in this namespace derives from IBase, so each one exposes Send and
  /// reports failures through OnError. OnError has the same shape as
  /// ITelephoneCTIPHandler.DoOnError.
  /// </summary>
  internal interface IBase {
    void Send(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam command);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>> OnError;
  }
  /// <summary>
  /// The reader is IDisposable, so its owner must dispose it. Both events deliver a short together
  /// with a string.
  /// </summary>
  internal interface ICTIP2FrameReader : System.IDisposable {
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<short, string>> OnXMLReceived;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<short, string>> OnReadFrame;
  }
  internal interface ICTIP2FrameWriter {
    /// <summary>
    /// The sendXMLHeader flag controls each frame separately. Encoding and XmlVersion are plain
    /// settable strings.
    /// </summary>
    void SendFrame(string sXML, bool sendXMLHeader);
    string Encoding { get; set; }
    string XmlVersion { get; set; }
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<string>> OnSendFrame;
  }
  internal interface ICall : IBase {
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Calls.IRoute>> OnRouteData;
    /// <summary>
    /// The hook-off value is nullable, so subscribers must handle a null Data.
    /// </summary>
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<System.Nullable<QualaZo.Model.ModelApi.Communication.Ctip2.EHookOff>>> OnHookOff;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Calls.IRegisterInfo>> OnRegisterInfoAnswer;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<SeldaRix.Data.History.RecordEVResult>> OnRecordEvent;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ILineList>> OnGetLineListReqAns;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnCallAnswer;
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
  }
  internal interface IChangeLang : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnChangeLangAnswer;
  }
  internal interface IChangePass : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnChangePassAnswer;
  }
  internal interface IConferences : IBase {
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnAddAnswer;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnBeginAnswer;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnDialAnswer;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnRemoveAnswer;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnMuteAnswer;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.IConference>> OnConference;
    /// <summary>
    /// This is the only PerformCmd here that takes a second argument, an EConfCommandTypes. It sits
    /// alongside five ICmdResult answer events and OnConference, which delivers an IConference.
    /// </summary>
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param, QualaZo.Model.Communication.Protocols.Ctip2.Params.EConfCommandTypes commandType);
  }
  internal interface ICreateGroupReq : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnCreateGroupReq;
    /// <summary>
    /// OnGroupeventFeedback delivers its data as object, so subscribers must cast it.
    /// </summary>
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<object>> OnGroupeventFeedback;
  }
  internal interface IDB : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    /// <summary>
    /// Unlike the object-typed OnRecord events of the other requests, this OnRecord carries an
    /// IDBResult. OnDBAnswer carries the command result separately.
    /// </summary>
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.IDBResult>> OnRecord;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnDBAnswer;
  }
  internal interface IGetPermissionReq : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<object>> OnRecord;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGetPermissionReqAnswer;
  }
  internal interface IGetSaltREQ : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    /// <summary>
    /// OnSalt and IGetWebToken.OnToken deliver their payload as object, so subscribers must cast it
    /// before use.
    /// </summary>
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<object>> OnSalt;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGetSaltREQAnswer;
  }
  internal interface IGetWebToken : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<object>> OnToken;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGetWebTokenAnswer;
  }
  internal interface IGroupAddMemberReq : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGroupAddMemberReq;
  }
  internal interface IGroupConfAcousticsReq : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGroupConfAcousticsReq;
  }
  internal interface IGroupDelMemberReq : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGroupDelMemberReq;
  }
  internal interface IGroupDialReq : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGroupDialReq;
  }
  internal interface IGroupFreeReq : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGroupFreeReq;
  }
  internal interface IHistoryClr : IBase {
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
    /// <summary>
    /// The record is an int?, so a subscriber can receive a null Data.
    /// </summary>
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<System.Nullable<int>>> OnRecord;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnHistoryClrAnswer;
  }
  internal interface ILinkServiceFrameReader {
    /// <summary>
    /// This is a plain EventHandler, so the timeout frame arrives with no payload.
    /// </summary>
    event System.EventHandler OnTimeOutFrameReceived;
  }
  internal interface ILinkServiceFrameWriter {
    /// <summary>
    /// SendTimeOutFrame and StopTimeOutFrame are separate calls. OnSendFrame reports outgoing
    /// frames as strings, with the same shape as ICTIP2FrameWriter.OnSendFrame.
    /// </summary>
    void SendTimeOutFrame();
    void StopTimeOutFrame();
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<string>> OnSendFrame;
  }
  internal interface ILogStream : IBase {
    /// <summary>
    /// Besides OnLogAnswer for the command result, the log stream raises typed events for terminal
    /// type, application type, log info, VoIP configuration and line info.
    /// </summary>
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnLogAnswer;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.IResTermType>> OnResTermType;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.IResAppType>> OnResAppType;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.ILogInfo>> OnLogInfo;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.IResVoIPConf>> OnResVoIPConf;
    event System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.Communication.Protocols.Ctip2.Log.ILineLogInfo>> OnLineInfo;
    void PerformCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param);
  }
}
