/*
 * Creates the command objects that the view controller runs against the application content. Each
 * Get method builds a new command around the facade passed to the constructor, and only the
 * open-database command also receives the dialog. The seven sub-factory properties are plain
 * storage: the constructor leaves them null and nothing here fills them, so a caller must assign
 * each one through its setter before anything reads it. Every call returns a fresh instance, so
 * commands share nothing held here except the facade and dialog references.
 */
using QualaZo.Controller.ViewController.Commands.ContactsControllerCommands;
using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;
using QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands;
using QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands;
using QualaZo.View.ViewApi;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteGroupsControllerCommand;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommand;
using QualaZo.Controller.ViewController.PhoneCTI.Commands;
using QualaZo.Controller.ViewController.Commands.PhoneCTI;
using QualaZo.Controller.ViewController.Commands.Settings;

namespace QualaZo.Controller.ViewController.Commands
{
	internal class AppCommandFactory
	{
		/// <summary>
		/// Facade handed to every command this class builds; it is set once in the constructor and
		/// not changed afterwards here, so all commands from one factory work on the same facade
		/// reference.
		/// </summary>
		IAppContentFacade facade = null;
		/// <summary>
		/// Dialog used only by GetOpenDatabase; none of the other commands receive it.
		/// </summary>
		IGUIDialog dialog;

		/// <summary>
		/// Stores both arguments without checking them, so a null facade or dialog surfaces only
		/// later, inside whichever command uses it.
		/// </summary>
		internal AppCommandFactory(IAppContentFacade fcd, IGUIDialog gui)
		{
			this.facade = fcd;
			dialog = gui;
		}

		/// <summary>
		/// Backing field with no initializer, so EditContactControllerCommandFactory returns null
		/// until its setter has been called; the other six sub-factory fields below follow the same
		/// pattern.
		/// </summary>
		private EditContactControllerCommandFactory _EditContactControllerCommandFactory;

		public EditContactControllerCommandFactory EditContactControllerCommandFactory
		{
			get { return _EditContactControllerCommandFactory; }
			set { _EditContactControllerCommandFactory = value; }
		}

		private EditPasswordControllerCommandFactory _EditPasswordControllerCommandFactory;

		public EditPasswordControllerCommandFactory EditPasswordControllerCommandFactory
		{
			get { return _EditPasswordControllerCommandFactory; }
			set { _EditPasswordControllerCommandFactory = value; }
		}

		private ContactsControllerCommandFactory _ContactsControllerCommandFactory;

		public ContactsControllerCommandFactory ContactsControllerCommandFactory
		{
			get { return _ContactsControllerCommandFactory; }
			set { _ContactsControllerCommandFactory = value; }
		}

		private EditGroupControllerCommandFactory _EditGroupControllerCommandFactory;

		public EditGroupControllerCommandFactory EditGroupControllerCommandFactory
		{
			get { return _EditGroupControllerCommandFactory; }
			set { _EditGroupControllerCommandFactory = value; }
		}

		private XMPPEditAccountControllerCommandFactory _XMPPEditAccountControllerCommandFactory;

		public XMPPEditAccountControllerCommandFactory XMPPEditAccountControllerCommandFactory
		{
			get { return _XMPPEditAccountControllerCommandFactory; }
			set { _XMPPEditAccountControllerCommandFactory = value; }
		}

		private FavoriteGroupsControllerCommandFactory _FavoriteGroupsControllerCommandFactory;

		public FavoriteGroupsControllerCommandFactory FavoriteGroupsControllerCommandFactory {
			get { return _FavoriteGroupsControllerCommandFactory; }
			set { _FavoriteGroupsControllerCommandFactory = value; }
		}

		private FavoriteContactsControllerCommandFactory _FavoriteContactsControllerCommandFactory;

		public FavoriteContactsControllerCommandFactory FavoriteContactsControllerCommandFactory {
			get { return _FavoriteContactsControllerCommandFactory; }
			set { _FavoriteContactsControllerCommandFactory = value; }
		}


		#region Factories
		
		/// <summary>
		/// Returns a new PutOnDisplayCmd on each call rather than caching one, which is the pattern
		/// for every factory method in this region.
		/// </summary>
		internal PutOnDisplayCmd GetPutOnDisplay() {
			return new PutOnDisplayCmd(facade);
		}

		internal CleanDisplayCmd GetCleanDisplayCmd() {
			return new CleanDisplayCmd(facade);
		}

		internal TransmitAppUserCmd GetTransmitAppUser() {
			return new TransmitAppUserCmd(facade);
		}

		internal RefreshBookCmd GetRefreshBookCmd() {
			return new RefreshBookCmd(facade);
		}

		internal ShowSettingsCmd GetShowSettings() {
			return new ShowSettingsCmd(facade);
		}

		internal SaveAsGroupCmd GetSaveAsGroupCmd() {
			return new SaveAsGroupCmd(facade);
		}

		internal AddPhoneContactCmd GetAddPhoneContact() {
			return new AddPhoneContactCmd(facade);
		}

		internal ShowDisplayWindowCmd GetShowDisplayWindowCmd() {
			return new ShowDisplayWindowCmd(this.facade);
		}

		internal CallOrTransferCmd GetCallOrTransferCmd() {
			return new CallOrTransferCmd(facade);
		}

		internal ServeCallRequestCmd GetServeCallRequestCmd() {
			return new ServeCallRequestCmd(facade);
		}

		internal AddCallRequestObserverCmd GetAddCallRequestObserverCmd() {
			return new AddCallRequestObserverCmd(facade);
		}

		internal HandleCmd GetHandleCmd() {
			return new HandleCmd(facade);
		}

		internal LinesWindowCmd GetLinesWindowCmd() {
			return new LinesWindowCmd(facade);
		}

		/// <summary>
		/// The returned type is AddCallStateObserver, built from the facade like the Cmd types
		/// around it.
		/// </summary>
		internal AddCallStateObserver GetAddCallStateObserverCmd() {
			return new AddCallStateObserver(facade);
		}

		internal AddRemoveKeyObserverCmd GetAddRemoveKeyObserverCmd() {
			return new AddRemoveKeyObserverCmd(facade);
		}

		internal UpdateContactCmd GetUpdateContact() {
			return new UpdateContactCmd(facade);
		}

		internal NotificationsCountCmd GetNotificationsCountCmd() {
			return new NotificationsCountCmd(facade);
		}

		/// <summary>
		/// Unlike its neighbours this method has no Get prefix, but it likewise returns a new
		/// FindContactByNumberCmd bound to the facade.
		/// </summary>
		internal FindContactByNumberCmd FindContactByNumber() {
			return new FindContactByNumberCmd(facade);
		}

		internal SetServiceCmd GetSetServiceCmd() {
			return new SetServiceCmd(facade);
		}

		internal HelpWindowCmd GetHelpWindowCmd() {
			return new HelpWindowCmd(facade);
		}

		internal ShowOrHideMainWindowCmd GetShowOrHideMainWindowCmd() {
			return new ShowOrHideMainWindowCmd(facade);
		}

        internal TrayBalloonCmd GetTrayBalloonCmd() {
			return new TrayBalloonCmd(facade); 
        }

		internal UpdateDatabaseCmd GetUpdateDatabaseCmd() {
			return new UpdateDatabaseCmd(facade);
		}

		/// <summary>
		/// The only factory that passes the dialog as well as the facade, so OpenDatabaseCmd
		/// receives the dialog held since construction.
		/// </summary>
		internal OpenDatabaseCmd GetOpenDatabase() {
			return new OpenDatabaseCmd(facade, dialog);
		}

		internal CloseApplicationCmd GetCloseApplication() {
			return new CloseApplicationCmd(facade);
		}

		internal TransmitServicesCmd GetTransmitServicesCmd() {
			return new TransmitServicesCmd(facade);
		}

		internal ServicesListCmd GetServicesListCmd() {
			return new ServicesListCmd(facade);
		}

		internal SetMultimediaCmd GetSetMultimediaCmd() {
			return new SetMultimediaCmd(facade);
		}

		internal HistoryTabIsVisibleCmd GetHistoryTabIsVisibleCmd() {
			return new HistoryTabIsVisibleCmd(facade);
		}

		#region SetVisibility
		/// <summary>
		/// The SetVisibility region groups HistoryLostItemCmd with the contacts and book visibility
		/// commands; all three are built from the facade alone.
		/// </summary>
		internal HistoryLostItemCmd GetHistoryLostItemCmd() {
			return new HistoryLostItemCmd(facade);
		}

		internal SetContactsVisibilityCmd GetSetContactsVisibilityCmd() {
			return new SetContactsVisibilityCmd(facade);
		}

		internal SetBookVisibilityCmd GetSetBookVisibilityCmd() {
			return new SetBookVisibilityCmd(facade);
		}
		#endregion

		#endregion
	}
}
