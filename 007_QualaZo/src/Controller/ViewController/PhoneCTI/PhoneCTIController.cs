/*
 * Acts as the hub of a desktop telephony client's user interface. The constructor stores the
 * injected collaborators and builds one sub-controller per GUI control: display window, tray
 * popup, action tab, call window, lines views, browser, playback, editors, state and services
 * panels. Each of these gets a command sub-factory attached to the shared CommandFactory so later
 * commands reach these instances. Events from the main window, the tray popup and the
 * sub-controllers come back to handlers here, which either pass them on to another sub-controller
 * or build and execute commands for state, services, web login, sync and settings. The Serve
 * methods route incoming commands the other way, some by direct call and some through the
 * command's Visit methods. Shared state is small: the AppUser held by the main window, a
 * connection flag, and a global hotkey.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Diagnostics;
using System.Management;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Forms;
using Galrolia.Localization;
using System.Threading;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Reflection;
using System.Xml.Serialization;
using QualaZo.QualaZo_II.Tools;
using ManagedWinapi;

using SeldaRix.Data;
using SeldaRix.Data.History;

using QualaZo.Properties;

using QualaZo.View.GUI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.log4net;
using QualaZo.View.ViewApi.PhoneCTI;

using QualaZo.Controller.Model;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Events;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Dialogs;

using QualaZo.Controller.ViewController.Commands.PhoneCTI;

using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;


using QualaZo.Model.ModelApi.Services;

using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Controller.ViewController.PhoneCTI.ActionTab;
using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;
using QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Controller.Model.PhoneStateController;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;

using System.Security.Cryptography;
using QualaZo.Controller.Model.VoIP;
using QualaZo.Main;
using System.ComponentModel;
using QualaZo.Controller.Model.XMPPControllerCommands;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using Special = QualaZo.View.GUI.GUIPhoneCTI.Special;
using SetServiceCmd = QualaZo.Controller.ViewController.Commands.PhoneCTI.SetServiceCmd;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
	///<summary>
	///class PhoneCTIController
	/// 
	///</summary>
	internal class PhoneCTIController : IGuiController,
	                                    IAppContentFacade,
	                                    IContentFacade,
	                                    IMainControllerElement,
	                                    IGuiControllerElement,
	                                    Model.IDatabaseControllerElement,
	                                    Model.IBookCollectorControllerElement,
	                                    INotificationsControllerElement,
	                                    Model.IPropertiesControllerElement,
	                                    IAppSettingsControllerElement,
	                                    Model.ICtip2ControllerElement,
	                                    Model.IServicesControllerElement,
	                                    Model.ICTIControllerElement,
	                                    IAccConfigControllerElement,
	                                    IFwdConfigControllerElement,
	                                    ILockConfigControllerElement,
	                                    Model.IClientInfoControllerElement,
	                                    Model.SfxController.ISfxControllerElement,
	                                    IMainUIControllerElement,
	                                    Voip.IMultimediaControllerElement,
	                                    Model.VoIP.IVoIPControllerElement,
	                                    IStateControllerElement,
	                                    IDisplayWindowControllerElement,
	                                    IActionTabControllerElement,
	                                    IFunctionTabControllerElement,
	                                    IDisplayControllerElement,
	                                    ITrayNotificationController,
	                                    ITrayNotificationControllerElement,
	                                    IUIController,
	                                    ICanvasControllerElement,
	                                    IServicesPanelControllerElement,
	                                    ICallControllerElement,
	                                    ILinesControllerElement,
	                                    IPeldavexLinesConfigControllerElement
	{
          #region Events
          #endregion // Events

          #region Constructors
          
		// Assigns the fields before InitLocalControllers runs, and that order matters: that method
		// reads this.gui to reach the tray popup and subscribes through
		// this.appSettingsController, so both would still be null if these assignments moved after
		// the call. Every control the sub-controllers are built on comes from the same GUI object,
		// fetched once here and handed over as arguments.
		internal PhoneCTIController(ICTIController ctiController,
            PhoneCTISettingsController appSettings,
			IDatabaseController databaseController,
            IGUI gui,
            CommandFactory commandFactory)
		{
            this.gui = gui;
            this.cmdFactory = commandFactory;
            this.ctiController = ctiController;
            this.appSettingsController = appSettings;
			this.databaseController = databaseController;

			InitLocalControllers(gui.GetCTIWindow(),
									 appSettings,
									 gui.GetDisplayWindow(),
									 gui.GetStateControl(),
									 gui.GetActionTab(),
									 gui.GetServicesPanelControl(),
                                     gui.GetEditContactControl(),
                                     gui.GetEditGroupControl(),
					                 gui.GetEditPasswordControl(),
					                 gui.GetCallControl(),
					                 gui.GetLinesWindow(),
									 gui.GetLinesUC(),
					                 gui.GetBrowserControl(),
					                 gui.GetRecordPlaybackWindow(),
					                 gui.GetTrayPopupControl(),
					                 gui.GetMultiControl(),
					                 gui.GetMultimediaControl(),
                                     gui.GetXMPPEditAccountControl(),
                                     gui.GetXMPPSubscribeAccountControl(),
                                     gui,
									 commandFactory);
            // Settings changes are watched on the shared default settings instance, and
            // Default_PropertyChanged acts only when the touch mode property changes.
            GalroliaSettings.Default.PropertyChanged += Default_PropertyChanged;			
		}

        #endregion

    	
		#region private fields
        
        // Shared factory for every command built in this class; InitLocalControllers attaches the
        // per-controller sub-factories to it, so any command created after construction can reach
        // the sub-controllers built here.
        private CommandFactory cmdFactory;

        // Model-side controller; ServeCtip2Controller and ServeCTIController hand their commands
        // straight to it.
        private ICTIController ctiController;
        // Its close event re-registers the hotkey and refreshes the window, and its cancel-login
        // event kills the main window, both wired in InitLocalControllers.
        private IAppSettingsController appSettingsController;

		private IMultimediaControl multimediaControl = null;
        private IAppWindow window = null;
		
		// Receives the database commands passed through ServeDatabaseController.
		private IDatabaseController databaseController = null;
		// Created only when the GUI supplies a multimedia control; otherwise it stays null and
		// ServeMultimediaController drops its commands.
		private Voip.IMultimediaController multimediaController = null;
		/// <summary>
		/// The line configuration window's controller; no window of the GUI builds one.
		/// </summary>
		private IPeldavexConfigLineController peldavexConfigLineController = null;
		// Editors for contacts, passwords and groups; each one's command sub-factory is attached
		// to AppCommandFactory right after the editor is built.
		private IEditContactController editContactController = null;
		private IEditPasswordController editPasswordController = null;
		private IEditGroupController editGroupController = null;
		// Built in InitLocalControllers; its user control is linked into the main window and its
		// command sub-factory sits on cmdFactory itself.
		private IMultiController multiController = null;
		private IActionTabControl iActionTabControl = null;
        
        // Source of every window and control; the tray popup is fetched from it again on each use
        // rather than kept in a field.
        private IGUI gui;
        // Receives app canvas commands through ServeAppCanvasController, which lets the command
        // visit it.
        private PhoneCTICanvasController phoneCTIcanvasController;
        ICallController callController;
        // Two lines controllers share one class: this one drives the separate lines window and
        // follows the main window's visibility.
        ILinesController linesController;
        // Built with no window, it drives only the lines user control embedded in the main window;
        // UpdateAppUser keeps it in step with the other one.
        ILinesController linesControllerAwizo;
        // The browser and record-playback controllers are reached only through the command
        // sub-factories attached to cmdFactory.
        private IBrowserWindowController browserController;
        private IRecordPlaybackWindowController recordPlaybackController;
        IActionTabController actionTabController;
        IDisplayWindowController displayWindowController;
        // Owns the tray popup behaviour; it shares the call controller's visible message log items
        // and reports SMS and contact events back here.
        ITrayNotificationController trayNotificationController;
        IServicesPanelController servicesPanelController;
        IStateController stateController;
        // The XMPP edit-account and subscribe controllers are reached through their command
        // sub-factories, which sit on AppCommandFactory and on cmdFactory respectively.
        IXMPPEditAccountController XMPPEditAccountController;
        IXMPPSubscribeWindowController XMPPSubscribeWindowController;

        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        private static extern IntPtr GetDesktopWindow();
		#endregion

		#region Public methods

        // Raised when a downloaded update is about to be installed, just before the warning dialog
        // appears.
        public event EventHandler OnUpdateCheckStop;

        // Written only on the main window's dispatcher by CTIController_OnConnectedChange;
        // window_OnGoToWeb reads it to refuse the web login while offline.
        private bool IsConnectedToServer = false;
        // Has no backing field: reads and writes go straight to the main window, so the window
        // must be assigned before this property is used.
        private AppUser AppUser
        {
            get { return window.GetAppUser(); }
            set { window.SetAppUser(value); }
        }
        // aktualizacja zawartości instancji AppUser
        public void UpdateAppUser(AppUser appUser)
        {
            window.SetAppUser(appUser);
            (callController as PhoneCTICallController).UpdateAppUser(AppUser);
            (linesController as PhoneCTILinesController).UpdateAppUser(AppUser);
            (linesControllerAwizo as PhoneCTILinesController).UpdateAppUser(AppUser);
        }

        // Other settings properties are ignored here.
        void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "TouchMode")
                ApplyTouchMode();
        }

        // When the style flag is set, the lines user control and the state control are linked into
        // the main window again. Touch mode is re-applied whether or not the flag is set.
        public void SetupPeldavexStyle()
        {
            if(GalroliaSettings.Default.IsPeldavexStyle)
            {
                window.LinkLinesUC(gui.GetLinesUC() as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.LinesUC);
                window.LinkStateControl((stateController as PhoneCTIStateController).GetUserControl());
            }
            ApplyTouchMode();
        }

        // Global hotkey that is currently registered, or null; RegisterHotKey disposes of it
        // before creating a replacement.
        ManagedWinapi.Hotkey HotKey;

        // Sends the current touch-mode setting through a fresh command each time, so it serves
        // both at setup and after the setting changes.
        public void ApplyTouchMode()
        {
            TouchScreenModeCmd cmd = cmdFactory.GetTouchScreenModeCmd();
            cmd.TouchOn = GalroliaSettings.Default.TouchMode;
            cmd.Execute();
        }

		// Wiring runs in a fixed order. Window and tray events come first. AppCommandFactory is
		// created next, because every later assignment on cmdFactory.AppCommandFactory needs it.
		// Each sub-controller is then built, followed by the sub-factory that targets it. After
		// that the user controls are linked into the window and the sub-controllers' events are
		// subscribed. The key-observer link needs both the contacts controller and the display
		// window controller to exist, and the hotkey is registered last.
		private void InitLocalControllers(IAppWindow window,
												PhoneCTISettingsController settings,
												IDisplayWindow iDisplayWindow,
												IStateControl iStateControl,
												IActionTabControl iActionTabControl,
                                                IServicesPanelControl iServicesPanelControl,
                                                IEditContactControl editContactControl,
                                                IEditGroupControl editGroupControl,
												IEditPasswordControl editPasswordControl,
                                                ICallControl callControl,
                                                ILinesWindow linesWindow,
                                                ILinesControl linesControlAwizo,
                                                IBrowserControl browserControl,
                                                IRecordPlaybackWindow recordPlaybackControl,
                                                ITrayPopup trayNotificationControl,
                                                IMultiControl multiControl,
                                                IMultimediaControl multimediaControl,
                                                IXMPPEditAccountControl xmppEditAccountControl,
                                                IXMPPSubscribeAccountControl xmppSubscribeAccountControl,
                                                IGUIDialog gui,
                                                CommandFactory commandFactory)
		{
            // Menu and toolbar actions of the main window come back to the handlers in this class.
            this.window = window;
            this.window.OnKillWindow += PhoneCTIController_OnKillWindow;
            this.window.OnRestoreWindow += PhoneCTIController_OnRestoreWindow;
			this.window.OnSynchronizeContacts += (PhoneCTIController_OnSynchronizeContacts);
            this.window.OnAddContact += PhoneCTIController_OnAddContact;
			this.window.OnAddGroup += PhoneCTIController_OnAddGroup;
            this.window.OnExpandGroup += PhoneCTIController_OnExpandGroup;
            this.window.OnShowBook += PhoneCTIController_OnShowBook;
            this.window.OnShowLines += PhoneCTIController_OnShowLines;
            this.window.OnCreateConference += DoOnCreateConference;
			this.window.OnShowSettings += DoOnShowSettings;
			this.window.OnGoToWeb += this.window_OnGoToWeb;
			this.window.OnShowAboutWindow += window_OnShowAboutWindow;
			this.window.OnUpdate += this.window_OnUpdate;
			this.window.OnSendReportClick += this.window_OnSendReportClick;
			(window as Special.SpecialWindow).IsVisibleChanged += PhoneCTIController_IsVisibleChanged;
			// Inactivity events from the tray popup map onto the service handlers below; each
			// handler is guarded by its own on-inactivity setting.
			this.gui.GetTrayPopupControl().OnDNDactivate += PhoneCTIController_OnDNDactivate;
			this.gui.GetTrayPopupControl().OnFWDactivate += PhoneCTIController_OnFWDactivate;
			this.gui.GetTrayPopupControl().OnFwdNoAnsweractivate += PhoneCTIController_OnFwdNoAnsweractivate;
            this.gui.GetTrayPopupControl().OnFwdOnBusyactivate += PhoneCTIController_OnFwdOnBusyactivate;
            this.gui.GetTrayPopupControl().OnFwdAllactivate += PhoneCTIController_OnFwdAllactivate;
			// Starting a conference from the window opens the named conference in the action tab.
			this.window.OnStartConference += PhoneCTIController_OnStartConference;
			(window as Special.SpecialWindow).IsVisibleChanged += PhoneCTIController_IsVisibleChanged;
			this.gui.GetTrayPopupControl().OnChangeBRBStatus += PhoneCTIController_OnChangeBRBStatus; 
			this.gui.GetTrayPopupControl().OnSMSTrayClick += PhoneCTIController_OnSMSTrayClick;
			this.gui.GetTrayPopupControl().OnHistoryTrayClick += PhoneCTIController_OnHistoryTrayClick;
			(this.gui.GetTrayPopupControl() as View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).OnShowAboutClick += window_OnShowAboutWindow;			
			(this.gui.GetTrayPopupControl() as View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).OnShowPhoneClick += PhoneCTIController_OnShowPhoneClick;
			(this.gui.GetTrayPopupControl() as View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).OnShowContactsClick += PhoneCTIController_OnShowContactsClick;
			(this.gui.GetTrayPopupControl() as View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).OnShowConferenceClick += PhoneCTIController_OnShowConferenceClick;
			(this.gui.GetTrayPopupControl() as View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).OnShowHelpClick += PhoneCTIController_OnShowHelpClick;
			(this.gui.GetTrayPopupControl() as View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).OnShowBookClick += PhoneCTIController_OnShowBook;
			
			// Set again from the parameter, which the constructor fills with the same factory it
			// already stored.
			this.cmdFactory = commandFactory;
            // Created with this controller and the dialog GUI; every EditContact, Contacts,
            // Favorite, EditGroup and XMPP edit-account sub-factory assigned below is attached to
            // this object, so this line must come first.
            this.cmdFactory.AppCommandFactory = new ViewController.Commands.AppCommandFactory(this,gui);
			// Sub-controllers get the shared factory in their constructors; the factories that
			// route commands to them are attached only after they exist.
			this.displayWindowController = new PhoneCTIDisplayWindowController(iDisplayWindow, this.cmdFactory);
            this.trayNotificationController = new PhoneCTITrayNotificationController(trayNotificationControl,
                                                                                     this.cmdFactory);
            this.actionTabController = new PhoneCTIActionTabController(iActionTabControl, 
				                                                       this.cmdFactory, this.window);
		    this.callController = new PhoneCTICallController(callControl, this.cmdFactory);
		    // One class serves two views: here it gets the lines window and that window's own
		    // control, and on the next line it gets no window and the control embedded in the main
		    // window.
		    this.linesController = new PhoneCTILinesController(linesWindow, linesWindow.GetLinesUC(), cmdFactory);
		    this.linesControllerAwizo = new PhoneCTILinesController(null, linesControlAwizo, cmdFactory);
		    this.browserController = new PhoneCTIBrowserWindowController(browserControl, this.cmdFactory);
		    this.recordPlaybackController = new PhoneCTIRecordPlaybackWindowController(recordPlaybackControl, this.cmdFactory);
            // The call, browser and record-playback command factories wrap the instances just
            // created, so commands from those factories reach exactly these controllers.
            this.cmdFactory.CallControllerCmdFactory = new QualaZo.Controller.ViewController.Commands.CallControllCommands.CallControllerCmdFactory(callController);
            this.cmdFactory.BrowserWindowControllerCmdFactory = new QualaZo.Controller.ViewController.Commands.BrowserControllerCommands.BrowserWindowControllerCmdFactory(this.browserController);
            this.cmdFactory.RecordPlaybackWindowControllerCmdFactory = new QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands.RecordPlaybackWindowControllerCmdFactory(this.recordPlaybackController);
		    (trayNotificationController as PhoneCTITrayNotificationController).VisibleMessageLogItems = (callController as PhoneCTICallController).VisibleMessageLogItems;
		    (this.callController as PhoneCTICallController).OnCallWindowActivityChanged += PhoneCTIController_OnCallWindowActivityChanged;
		    (this.callController as PhoneCTICallController).OnEditResult += PhoneCTIController_OnEditResult;
		    (this.callController as PhoneCTICallController).OnCallWindowVisibilityChanged += PhoneCTIController_OnCallWindowVisibilityChanged;
		    (this.callController as PhoneCTICallController).OnShowContacts += new EventHandler(PhoneCTIController_OnShowMainWindow);
		    (this.callController as PhoneCTICallController).OnConferenceGatheringEnd += new EventHandler(PhoneCTIController_OnConferenceGatheringEnd);
            // Display window and call window events that mean the same thing share handlers; both
            // close events, for example, end in PhoneCTIController_OnDisplayWindowClose.
            this.displayWindowController.OnDisplayWindowVisibilityChanged += displayWindowController_OnDisplayWindowVisibilityChanged;
            (this.displayWindowController as PhoneCTIDisplayWindowController).OnDisplayWindowClose += PhoneCTIController_OnDisplayWindowClose;
            (this.displayWindowController as PhoneCTIDisplayWindowController).OnAddAsAGroup += PhoneCTIController_OnAddAsAGroup;
            (this.displayWindowController as PhoneCTIDisplayWindowController).OnEditContact += PhoneCTIController_OnEditContact;
            (this.displayWindowController as PhoneCTIDisplayWindowController).OnAddToConference += PhoneCTIController_OnAddToConference;
            // Conference events pass between controllers: sending from the display window
            // completes the conference in the call controller, and the call controller's
            // completion resets the display window's conference state.
            this.displayWindowController.OnSendConference += displayWindowController_OnSendConference;
            this.displayWindowController.OnEndCollectingConference += displayWindowController_OnEndCollectingConference;
            (this.displayWindowController as PhoneCTIDisplayWindowController).OnJabraKeyEvent += PhoneCTIController_OnJabraKeyEvent;
            (this.displayWindowController as PhoneCTIDisplayWindowController).OnCallHIDClick += PhoneCTIController_OnCallHIDClick;
		    (this.callController as PhoneCTICallController).OnCallWindowClose += PhoneCTIController_OnDisplayWindowClose;
		    (this.callController as PhoneCTICallController).OnAddAsAGroup += PhoneCTIController_OnAddAsAGroup;
		    (this.callController as PhoneCTICallController).OnAddToConference += PhoneCTIController_OnAddToConference;
		    (this.callController as PhoneCTICallController).OnNewConferenceName += PhoneCTIController_OnNewConferenceName;
		    // The tray controller's contact-change event is wired to this same handler further
		    // below, so it also resets the display window's conference state.
		    this.callController.OnConferenceComplete += callController_OnConferenceComplete;
		    // The multi controller's command sub-factory goes on cmdFactory directly, right after
		    // the controller is built.
		    this.multiController = new PhoneCTIMultiController(multiControl, cmdFactory);
		    this.cmdFactory.MultiControllerCmdFactory = new QualaZo.Controller.ViewController.Commands.MultiControllCommands.MultiControllerCmdFactory(multiController);
		    // Without a multimedia control, no multimedia controller is built, nothing is linked
		    // into the window and no VoIP observer is registered.
		    if (multimediaControl != null)
		    {
		        this.multimediaController = new Voip.MultimediaController(multimediaControl, cmdFactory);
		        window.LinkMultimediaControl((this.multimediaController as Voip.MultimediaController).GetUserControl());
		        LinkMultimediaVoIP();
		    }
		    // The services panel and state controllers are linked into the window further down.
		    // The state controller's change event also drives key blocking in the action tab.
		    this.servicesPanelController = new PhoneCTIServicesPanelController(iServicesPanelControl, this.cmdFactory);
		    this.stateController = new PhoneCTIStateController(iStateControl, cmdFactory);
		    this.stateController.OnChangeState += new EventHandler<DataEventArgs<bool>>(stateController_OnChangeState);
		    // The canvas controller is the only sub-controller that is given the settings
		    // controller.
		    this.phoneCTIcanvasController = new PhoneCTICanvasController(this.window, this.cmdFactory, settings);
            // The editors' command factories go on AppCommandFactory, not on cmdFactory. The
            // contacts and favourites factories wrap controllers owned by the action tab
            // controller, so the action tab must be built before this point.
            this.editContactController = new PhoneCTIEditContactController(editContactControl, this.cmdFactory);
		    this.editPasswordController = new PhoneCTIEditPasswordController(editPasswordControl, this.cmdFactory);
            cmdFactory.AppCommandFactory.EditContactControllerCommandFactory = new QualaZo.Controller.ViewController.Commands.EditContactControllerCommands.EditContactControllerCommandFactory(editContactController);
		    cmdFactory.AppCommandFactory.EditPasswordControllerCommandFactory = new QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands.EditPasswordControllerCommandFactory(editPasswordController);
            cmdFactory.AppCommandFactory.ContactsControllerCommandFactory = new QualaZo.Controller.ViewController.Commands.ContactsControllerCommands.ContactsControllerCommandFactory((this.actionTabController as PhoneCTIActionTabController).ContactsController);
            cmdFactory.AppCommandFactory.FavoriteGroupsControllerCommandFactory = new QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteGroupsControllerCommand.FavoriteGroupsControllerCommandFactory((this.actionTabController as PhoneCTIActionTabController).favoriteGroupsController);
            cmdFactory.AppCommandFactory.FavoriteContactsControllerCommandFactory = new QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommand.FavoriteContactsControllerCommandFactory((this.actionTabController as PhoneCTIActionTabController).favoriteContactsController);
            this.editGroupController = new PhoneCTIEditGroupController(editGroupControl, this.cmdFactory);
            cmdFactory.AppCommandFactory.EditGroupControllerCommandFactory = new QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands.EditGroupControllerCommandFactory(editGroupController);
		    // The XMPP edit-account factory goes on AppCommandFactory, while the subscribe-window
		    // factory two lines down goes on cmdFactory itself.
		    this.XMPPEditAccountController = new PhoneCTIXMPPEditAccountController(xmppEditAccountControl, this.cmdFactory); 
		    cmdFactory.AppCommandFactory.XMPPEditAccountControllerCommandFactory = new QualaZo.Controller.ViewController.Commands.EditContactControllerCommands.XMPPEditAccountControllerCommandFactory(XMPPEditAccountController);
		    this.XMPPSubscribeWindowController = new PhoneCTIXMPPSubscribeController(xmppSubscribeAccountControl, this.cmdFactory);
		    cmdFactory.XMPPSubscribeWindowControllerCommandFactory =  new QualaZo.Controller.ViewController.Commands.XMPPSubscribeWindowControllerCommandFactory(XMPPSubscribeWindowController);
		    // User controls from the sub-controllers are placed into the main window. The embedded
		    // lines control is cast to LinesUC, so a control of any other type is linked as null.
		    window.LinkMultiControl((this.multiController as PhoneCTIMultiController).GetUserControl());
		    window.LinkActionTabControl((this.actionTabController as PhoneCTIActionTabController).GetUserControl());
            window.LinkStateControl((this.stateController as PhoneCTIStateController).GetUserControl());
            window.LinkServicesPanel((this.servicesPanelController as PhoneCTIServicesPanelController).GetUserControl());
            window.LinkLinesUC(linesControlAwizo as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.LinesUC);
            // Closing the settings re-registers the hotkey and refreshes the window; cancelling
            // the login kills the main window.
            this.appSettingsController.OnCloseSettings += appSettingsController_OnCloseSettings;
            this.appSettingsController.OnCancelLogging += appSettingsController_OnCancelLogging;
            // Action tab menu items for update, web, report, about and settings reuse the main
            // window's handlers, so both entry points behave alike.
            this.actionTabController.OnHistoryActivate += new EventHandler<DataEventArgs<bool>>(actionTabController_OnHistoryActivate);
            this.actionTabController.OnConferenceClose += new EventHandler(actionTabController_OnConferenceClose);
            this.actionTabController.OnGoToWeb += actionTabController_OnGoToWeb;
            this.actionTabController.OnUpdate += actionTabController_OnUpdate;
            this.actionTabController.OnSendReportClick += actionTabController_OnSendReportClick;
            this.actionTabController.OnShowAboutWindow += actionTabController_OnShowAboutWindow;
			this.actionTabController.OnShowSettings += actionTabController_OnShowSettings;
			this.actionTabController.OnKillWindow += actionTabController_OnKillWindow;
            // Tray icon clicks toggle the main window; see PhoneCTIController_OnTrayClick.
            this.gui.GetTrayPopupControl().OnTrayClick += PhoneCTIController_OnTrayClick;
		    (this.actionTabController as PhoneCTIActionTabController).OnCallReject += new EventHandler(PhoneCTIController_OnCallReject);
		    (this.actionTabController as PhoneCTIActionTabController).ShowMainWindow += new EventHandler(PhoneCTIController_ShowMainWindow);
		    (this.actionTabController as PhoneCTIActionTabController).ShowStatePopup += PhoneCTIController_ShowStatePopup;
		    (this.actionTabController as PhoneCTIActionTabController).ShowCommentPopup += PhoneCTIController_ShowCommentPopup;
		    actionTabController.SendVisitors();
		    (this.trayNotificationController as PhoneCTITrayNotificationController).OnSMSReceive += PhoneCTIController_OnSMSReceive;
		    (this.trayNotificationController as PhoneCTITrayNotificationController).OnShowSMSWindow += PhoneCTIController_OnShowSMSWindow;
		    (this.trayNotificationController as PhoneCTITrayNotificationController).OnChangeContacts += new EventHandler(callController_OnConferenceComplete);
		    // Cancelling the password editor kills the main window, the same as cancelling the
		    // login.
		    this.editPasswordController.OnCancel += new EventHandler(editPasswordController_OnCancel);
            // Links the contacts controller as source to the display window controller as target
            // of a key observer. It needs both controllers to exist, which is why it comes after
            // the action tab and display window controllers are built.
            AddRemoveKeyObserverCmd cmd1 = cmdFactory.AppCommandFactory.GetAddRemoveKeyObserverCmd();
            cmd1.SourceController = (actionTabController as PhoneCTIActionTabController).ContactsController;
            cmd1.TargetController = displayWindowController;
            cmd1.IsAdded = true;
            cmd1.Execute();
            // Subscribes to the static connection event of the CTIController type, which is
            // separate from the ctiController field; handling is marshalled to the window's
            // dispatcher.
            CTIController.OnConnectedChange += this.CTIController_OnConnectedChange;
            this.iActionTabControl = iActionTabControl;
		    // Hotkey registration comes last, once the display window controller that its handler
		    // drives exists.
		    RegisterHotKeySet();
		}

        // Passes the originating sender on to the state controller's comments popup.
        void PhoneCTIController_ShowCommentPopup(object sender, DataEventArgs<object> e)
        {
            stateController.ShowCommentsPopup(sender);
        }

        // Passes the originating sender on to the state controller's states popup.
        void PhoneCTIController_ShowStatePopup(object sender, DataEventArgs<object> e)
        {
            stateController.ShowStatesPopup(sender);
        }

        // The state controller's boolean is passed unchanged as the action tab's key-blocking
        // flag.
        void stateController_OnChangeState(object sender, DataEventArgs<bool> e)
        {
            actionTabController.BlockKeyDown(e.Data);
        }

        // Action tab requests are relayed to the same methods the main window uses, so each
        // behaves identically whichever surface raised it.
        void actionTabController_OnKillWindow(object sender, EventArgs e)
        {
            this.window.KillWindow();
        }

        void actionTabController_OnShowSettings(object sender, EventArgs e)
        {
            this.DoOnShowSettings(sender, e);
        }

        void actionTabController_OnShowAboutWindow(object sender, EventArgs e)
        {
            // Passes this controller as sender instead of the action tab's sender; the about
            // handler does not read the sender.
            this.window_OnShowAboutWindow(this, e);
        }
        void actionTabController_OnSendReportClick(object sender, EventArgs e)
        {
            this.window_OnSendReportClick(sender, e);
        }

        void actionTabController_OnUpdate(object sender, EventArgs e)
        {
            this.window_OnUpdate(sender, e);
        }

        void actionTabController_OnGoToWeb(object sender, EventArgs e)
        {
            this.window_OnGoToWeb(sender, e);
        }
        
        // The end of conference gathering in the call controller ends gathering in the action tab
        // too.
        void PhoneCTIController_OnConferenceGatheringEnd(object sender, EventArgs e)
        {
            this.actionTabController.EndConferenceGathering();
        }
        
        // An already visible main window is left as it is.
        void PhoneCTIController_ShowMainWindow(object sender, EventArgs e)
        {
            if (!(window as System.Windows.Window).IsVisible)
                window.ShowMainWindow();
        }

        // Does nothing unless the action tab is the concrete ActionTabControl. The check is queued
        // on that control's dispatcher at ContextIdle, and then the search box is read. If its
        // text is a phone number, a green-handset click is simulated with no sender; any other
        // text leaves the event without effect.
        void PhoneCTIController_OnCallHIDClick(object sender, EventArgs e)
        {
            if (gui.GetActionTab() is QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTabControl)
            {
                (gui.GetActionTab() as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTabControl).Dispatcher.BeginInvoke(
                    (Action)(() =>
                                 {
                                     // Blocks the dispatcher thread, and with it this UI, for 2000
                                     // ms before the search box is read.
                                     Thread.Sleep(2000);
                                     if((gui.GetActionTab() as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTabControl).GetSearchBox().Text.IsPhoneNumber())
                                     {
                                         (gui.GetActionTab() as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTabControl).GreenHandsetClicked(null, new RoutedEventArgs());
                                     }
                                 }), DispatcherPriority.ContextIdle);
            }
        }

        // Text carried by the headset key event is added to the action tab's search box.
        void PhoneCTIController_OnJabraKeyEvent(object sender, DataEventArgs<string> e)
        {
            (actionTabController as PhoneCTIActionTabController).AddTosearchBox(e.Data);
        }
        public static bool Debuging = false;

        // Each call adds another UpdateResult subscription, and GetPhoneCTIUpdate_UpdateResult
        // removes it. With no server IP configured nothing else happens. If no download is
        // running, the download helper is initialised, progress and ask-before-install are hooked,
        // and an update check starts. If a download is already running, the user is only told it
        // continues in the background.
        void window_OnUpdate(object sender, EventArgs e)
        {             
                GetPhoneCTIUpdate.UpdateResult += new EventHandler<DataEventArgs<bool>>(GetPhoneCTIUpdate_UpdateResult);
                string ip = GalroliaSettings.Default.IpAddress;
                string port = GalroliaSettings.Default.WebPort.ToString();
                if (!String.IsNullOrEmpty(ip))
                {
                    if (!GetPhoneCTIUpdate.DownloadInProgress)
                {
                    DownloadBinaryFile.Init();
                    DownloadBinaryFile.DownloadWebClient.DownloadProgressChanged += DownloadWebClient_DownloadProgressChanged;
                    DownloadBinaryFile.AskBeforeInstall += DownloadBinaryFile_AskBeforeInstall;
                    // The check address is built from the configured IP and web port; the second
                    // argument is a switch string handed to the updater unchanged.
                    GetPhoneCTIUpdate.UpdateCurrentVersion("http://" + ip + ":" +  port +"/webcti/update.php", "/SILENT /SMS /SUPPRESSMSGBOXES");
                }
                else
                    {
                        // A download that is already running gets the modal background-download
                        // notice instead of a second check.
                        UpdateDownloadInfo();
                    }
                }
            }

        // Unhooks itself first, so a single warning is shown per check. OnUpdateCheckStop is
        // raised before the dialog, and the actual install starts from cmd_QueryResult.
        void DownloadBinaryFile_AskBeforeInstall(object sender, EventArgs e)
        {
            DownloadBinaryFile.AskBeforeInstall -= DownloadBinaryFile_AskBeforeInstall;
            if (OnUpdateCheckStop != null)
                OnUpdateCheckStop(this, EventArgs.Empty);
            IDialogControl cmd = cmdFactory.GuiDialog.GetDialogControl();
            cmd.Icon = DialogIcon.ICON_WARNING;
            cmd.Type = DialogType.DIALOG_OK;
            var message = I18N._("There is a new PhoneCTI update waiting\nand it will be installed right now.\nApplication will be restarted.");

            cmd.QueryResult += cmd_QueryResult;

            // Show is non-modal, so DownloadInProgress is cleared at once, before the user answers
            // the dialog.
            cmd.Show(message, string.Empty);
            GetPhoneCTIUpdate.DownloadInProgress = false;
        }

        // Runs on any dialog result, because e.Data is not read. The application closes for the
        // update only when LaunchUpdate returns true.
        void cmd_QueryResult(object sender, DataEventArgs<bool> e)
        {
            if (GetPhoneCTIUpdate.LaunchUpdate())
            {
                GetPhoneCTIUpdate.CloseAndUpdateApplication();
            }
        }

        // The first progress event unhooks both download handlers. The background notice is
        // therefore shown once per update run, and the ask-before-install warning is no longer
        // handled here for that run.
        void DownloadWebClient_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            DownloadBinaryFile.AskBeforeInstall -= DownloadBinaryFile_AskBeforeInstall;
            DownloadBinaryFile.DownloadWebClient.DownloadProgressChanged -= DownloadWebClient_DownloadProgressChanged;
            UpdateDownloadInfo();
        }

        // Modal, so it blocks until the user closes the notice.
        void UpdateDownloadInfo()
        {
            IDialogControl cmd = cmdFactory.GuiDialog.GetDialogControl();
            cmd.Icon = DialogIcon.ICON_INFORMATION;
            cmd.Type = DialogType.DIALOG_OK;

            var message = I18N._("Update is being downloaded in the background\nand will be installed later.");
            cmd.ShowModal(message, string.Empty);
        }

        // Removes all three handlers attached by window_OnUpdate, so the next check starts from a
        // clean state. Only a false result produces a message; a true result is left to the
        // download events.
        void GetPhoneCTIUpdate_UpdateResult(object sender, DataEventArgs<bool> e)
        {
            DownloadBinaryFile.AskBeforeInstall -= DownloadBinaryFile_AskBeforeInstall;
            GetPhoneCTIUpdate.UpdateResult -= GetPhoneCTIUpdate_UpdateResult;
            DownloadBinaryFile.DownloadWebClient.DownloadProgressChanged -= DownloadWebClient_DownloadProgressChanged;
            if (!e.Data)
            {
                IDialogControl cmd = cmdFactory.GuiDialog.GetDialogControl();
                cmd.Icon = DialogIcon.ICON_INFORMATION;
                cmd.Type = DialogType.DIALOG_OK;
                var message = I18N._("Application is already up to date.");
                cmd.Show(message, string.Empty);
            }
        }

        // The display window's end of collecting conference participants is mirrored in the action
        // tab.
        void displayWindowController_OnEndCollectingConference(object sender, EventArgs e)
        {
            (actionTabController as PhoneCTIActionTabController).OnEndCollectingConference();
        }


        // Sending the conference from the display window completes it in the call controller.
        void displayWindowController_OnSendConference(object sender, EventArgs e)
        {
            (callController as PhoneCTICallController).OnConferenceCompleted();
        }
        // Resets the display window's conference state; the call controller and the tray
        // controller's contact changes both arrive here.
        void callController_OnConferenceComplete(object sender, EventArgs e)
        {
            (displayWindowController as PhoneCTIDisplayWindowController).OnConferenceComplete();
        }
        // Closing the conference from the action tab resets both the display window and the call
        // controller.
        void actionTabController_OnConferenceClose(object sender, EventArgs e)
        {
            (displayWindowController as PhoneCTIDisplayWindowController).OnConferenceComplete();
            (callController as PhoneCTICallController).OnConferenceCompleted();
        }
		// A conference renamed in the call window is passed to the contacts controller.
		void PhoneCTIController_OnNewConferenceName(object sender, DataEventArgs<CallWindowItem> e)
		{
            (actionTabController.ContactsController as PhoneCTIContactsController).OnNewConferenceName(e.Data);
		}

		// Overload for contacts-list items: the list itself is not passed on, ModifyConference
		// runs without arguments, and the header shows the generic voice conference label. Both
		// overloads bring the main window forward first.
		void PhoneCTIController_OnAddToConference(object sender, DataEventArgs<ObservableCollection<View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.ContactsListItem>> e)
		{
            (window as PhoneCTIWindow).ShowMainWindow();
			(actionTabController.ContactsController as PhoneCTIContactsController).ModifyConference();
			(actionTabController as PhoneCTIActionTabController).ShowConference(I18N._("Adding to") + " " + I18N._("Voice Conference"));
		}
		
		// Overload for call window items: the item goes to ModifyConference and its own conference
		// name is used in the header.
		void PhoneCTIController_OnAddToConference(object sender, DataEventArgs<CallWindowItem> e)
		{
            (window as PhoneCTIWindow).ShowMainWindow();
			(actionTabController.ContactsController as PhoneCTIContactsController).ModifyConference(e.Data);
			(actionTabController as PhoneCTIActionTabController).ShowConference(I18N._("Adding to") + " " + e.Data.ConferenceName);
		}
		
		// The group is added to the contacts as a new group entry, with null as the last argument.
		void PhoneCTIController_OnAddAsAGroup(object sender, DataEventArgs<Group> e)
		{
			(actionTabController.ContactsController as PhoneCTIContactsController).AddNewContactOrGroup(e.Data, View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.BookItemType.GROUP, null);
		}
		
		// Data1 is the contact; Data2 goes to the action tab as its second argument, unchanged.
		void PhoneCTIController_OnEditContact(object sender, DataEventMultiArgs<Contact,bool> e)
		{			
			(actionTabController as PhoneCTIActionTabController).DoOnEditContact(e.Data1, e.Data2);
		}

        void xmppSubscribeAccountControl_OnResult(object sender, DataEventArgs<string> e)
        {
            throw new Exception("Wysłac subscribe");
        }

        // The event may arrive off the UI thread, so the flag is set through the main window's
        // dispatcher at Normal priority; a read right after the event can still see the old value.
        void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
        {
            (this.window as PhoneCTIWindow).Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                                   (Action) (() => IsConnectedToServer = e.Data));
        }

        // Keeps the windows that belong with the main window in step with its visibility. The tray
        // flag and the lines window follow directly. Inside the try block, the tray popup and
        // display window are re-owned through native handles, and the call window through WPF
        // Owner.
        void PhoneCTIController_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Native handle of the main window, used as the owner of the tray popup and display
            // window while it is visible.
            var wih = new WindowInteropHelper(window as System.Windows.Window);
            gui.GetTrayPopupControl().IsMainWindowVisible = (window as System.Windows.Window).IsVisible;
            // The separate lines window opens and hides together with the main window.
            if ((window as System.Windows.Window).IsVisible)
                linesController.Open();
            else
                linesController.Hide();

            // Any exception while re-owning is swallowed; the tray flag and lines window changes
            // above are already applied by then.
            try
            {
                if (trayNotificationController != null)
                {
                    if ((window as System.Windows.Window).IsVisible)
                    {
                        WindowInteropHelper ih =
                            new WindowInteropHelper(((trayNotificationController as PhoneCTITrayNotificationController).control as System.Windows.Window));
                        ih.Owner = wih.Handle;
                    }
                    else
                    {
                        // A 1x1 tool window placed at -100,-100 is shown once so it gets a native
                        // handle, then hidden and used as owner while the main window is hidden. A
                        // new one is created for each owned window on every hide, so up to three
                        // per change.
                        System.Windows.Window newOwner = new System.Windows.Window();
                        newOwner.Top = -100;
                        newOwner.Left = -100;
                        newOwner.Width = 1;
                        newOwner.Height = 1;
                        newOwner.WindowStyle = WindowStyle.ToolWindow;
                        newOwner.Show();
                        newOwner.Hide();
                        var handle = new WindowInteropHelper(newOwner).Handle;
                        WindowInteropHelper ih =
                            new WindowInteropHelper(
                                (trayNotificationController as PhoneCTITrayNotificationController).control as System.Windows.Window);
                        ih.Owner = handle;
                        newOwner.Hide();
                    }
                }
                if (displayWindowController != null)
                {
                    if ((window as System.Windows.Window).IsVisible)
                    {
                        WindowInteropHelper ih =
                            new WindowInteropHelper(((displayWindowController as PhoneCTIDisplayWindowController).control as System.Windows.Window));
                        ih.Owner = wih.Handle;
                    }
                    else
                    {
                        System.Windows.Window newOwner = new System.Windows.Window();
                        newOwner.Top = -100;
                        newOwner.Left = -100;
                        newOwner.Width = 1;
                        newOwner.Height = 1;
                        newOwner.WindowStyle = WindowStyle.ToolWindow;
                        newOwner.Show();
                        newOwner.Hide();
                        var handle = new WindowInteropHelper(newOwner).Handle;
                        WindowInteropHelper ih =
                            new WindowInteropHelper(
                                (displayWindowController as PhoneCTIDisplayWindowController).control as System.Windows.Window);
                        ih.Owner = handle;
                        newOwner.Hide();
                    }
                }
                // The call window is a WPF window, so its ownership goes through the Owner
                // property, and while the main window is visible its Topmost value is copied over
                // as well.
                if (callController != null)
                {
                    if ((window as System.Windows.Window).IsVisible)
                    {

                        ((callController as PhoneCTICallController).ctrl as System.Windows.Window).Owner = (window as System.Windows.Window);
                        ((callController as PhoneCTICallController).ctrl as System.Windows.Window).Topmost = (window as System.Windows.Window).Topmost;
                    }
                    else
                    {
                        System.Windows.Window newOwner = new System.Windows.Window();
                        newOwner.Top = -100;
                        newOwner.Left = -100;
                        newOwner.Width = 1;
                        newOwner.Height = 1;
                        newOwner.WindowStyle = WindowStyle.ToolWindow;
                        // Shown first so a native window exists before it becomes the call
                        // window's WPF owner, then hidden.
                        newOwner.Show();
                        ((callController as PhoneCTICallController).ctrl as System.Windows.Window).Owner = newOwner;
                        newOwner.Hide();
                    }
                }
            }
            catch
            {
            }
        }
        // Acts only while the main window is visible. The search box reset is queued at
        // ApplicationIdle, so it runs after pending UI work, and it clears the box only when the
        // style flag is off and ClearFilters is on.
        private void PhoneCTIController_OnDisplayWindowClose(object sender, EventArgs e)
        {
            if ((window as Special.SpecialWindow).IsVisible)
            {
                (window as Special.SpecialWindow).Dispatcher.BeginInvoke((Action) (() =>
                                                                                       {
                                                                                           if (!GalroliaSettings.Default.IsPeldavexStyle)
                                                                                               if (GalroliaSettings.Default.ClearFilters)
                                                                                                   (actionTabController as PhoneCTIActionTabController).
                                                                                                       PasteInSearchBox(String.Empty);
                                                                                       }), DispatcherPriority.ApplicationIdle);
            }
        }

        // Without a crash window from the GUI, the report request is ignored.
        void window_OnSendReportClick(object sender, EventArgs e)
        {
              ICrashWindow cmd = gui.GetCrashWindow();
              if (cmd != null)
              {
                  cmd.ShowWindow(true, null, true);
              }
        }

        // Cancelling the login closes the main window and removes the tray icon through
        // KillMainWindow.
        void appSettingsController_OnCancelLogging(object sender, EventArgs e)
        {
            KillMainWindow();
        }

        void editPasswordController_OnCancel(object sender, EventArgs e)
        {
            KillMainWindow();
        }

		// The tray popup keeps its own copy of the display window's visibility.
		void displayWindowController_OnDisplayWindowVisibilityChanged(object sender, DataEventArgs<bool> e)
		{
			this.gui.GetTrayPopupControl().IsDisplayWndVisible = e.Data;
		}

        // Requires the connection flag. The token command reports through three events: the
        // feedback event opens the browser, OnResult reports negative results, and OnTimeOut asks
        // the user to retry. Handlers are attached to a fresh command on each click.
        void window_OnGoToWeb(object sender, EventArgs e)
        {
            if (IsConnectedToServer)
            {
                GetWebTokenCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetGetWebTokenCmd();
                cmd.OnGetWebTokenFeedback += new EventHandler<DataEventArgs<object>>(cmd_OnGetWebTokenFeedback);
                cmd.OnResult += cmd_OnResult;
                cmd.OnTimeOut += cmd_OnTimeOut;
                cmd.Execute();
            }
            else
            {
                WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                cmd.Message = I18N._("You have to be connected to perform this operation.");
                cmd.Execute();                     
            }
        }

        void cmd_OnTimeOut(object sender, DataEventArgs<IGetWebTokenCmd> e)
        {
            WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
            cmd.Message = I18N._("Sorry, but your operation was not processed by the server\nTry again");
            cmd.Execute();  
        }

        // Only negative results are examined. NoResources is shown as the database record limit,
        // and every other code except NO_ERROR is shown as missing access; positive results and
        // NO_ERROR show nothing.
        void cmd_OnResult(object sender, DataEventMultiArgs<IGetWebTokenCmd, ICmdResult> e)
        {
            CmdNegativeResult res = e.Data2 as CmdNegativeResult;
            if (res != null)
            {
                if (res.Code != NACode.NO_ERROR)
                {
                    if (res.Code == NACode.NoResources)
                    {
                        WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                        cmd.Message = I18N._("Sorry but records limit in database has been reached");
                        cmd.Execute();  
                    }
                    else
                    {
                        WarningDialogCmd cmd = cmdFactory.GetWarrningDialogCmd();
                        cmd.Message = I18N._("You do not have sufficient access to perform this operation");
                        cmd.Execute();  
                    }
                }
            }
        }

        // Expects the feedback data to be a GetWebTokenResult. Its token is placed in the query
        // string of the server's web page address, built from the configured IP and web port, and
        // opened through the shell so the system's default handler takes it.
        void cmd_OnGetWebTokenFeedback(object sender, DataEventArgs<object> e)
        {
            GetWebTokenResult res = e.Data as GetWebTokenResult;

            Process process = new Process();

            String ip = GalroliaSettings.Default.IpAddress;
            String port = GalroliaSettings.Default.WebPort.ToString();
            process.StartInfo.FileName = "http://" + ip + ":" + port + "/webcti/?uid=" + res.Token;
            process.StartInfo.UseShellExecute = true;
            process.Start();
        }
		
		// Tray history click shows the history in the action tab, passing true.
		void PhoneCTIController_OnHistoryTrayClick(object sender, EventArgs e)
		{
			(actionTabController as PhoneCTIActionTabController).ShowHistory(true);
		}
		
		// Brings the main window forward before switching the action tab to contacts.
		void PhoneCTIController_OnShowContactsClick(object sender, EventArgs e)
		{
			window.ShowMainWindow();
			(actionTabController as PhoneCTIActionTabController).ShowContacts();
		}
		
		void PhoneCTIController_OnShowMainWindow(object sender, EventArgs e)
		{
			window.ShowMainWindow();
		}
		
		// The conference name chosen in the tray is passed on as if it were selected in the action
		// tab, keeping the tray's sender.
		void PhoneCTIController_OnShowConferenceClick(object sender, DataEventArgs<string> e)
		{
			(actionTabController as PhoneCTIActionTabController).PhoneCTIActionTabController_OnConfSelected(sender, new DataEventArgs<string>(e.Data));
		}
		
		void PhoneCTIController_OnShowHelpClick(object sender, EventArgs e)
		{
			window.ShowHelp();
		}
		
		void PhoneCTIController_OnShowPhoneClick(object sender, EventArgs e)
		{
			window.ShowMainWindow();
			(actionTabController as PhoneCTIActionTabController).ShowPhone();
		}
		
		// The tray controller keeps its own copy of whether the call window is active.
		void PhoneCTIController_OnCallWindowActivityChanged(object sender, DataEventArgs<bool> e)
		{
			(trayNotificationController as PhoneCTITrayNotificationController).CallWindowActive = e.Data;
		}
		
		// A null result is ignored. A non-zero Id marks an existing contact, which is edited. Id 0
		// marks a new contact: the current user is attached when none is set, and the contact is
		// added.
		void PhoneCTIController_OnEditResult(object sender, DataEventArgs<SeldaRix.Data.Contact> e)
		{
                       Contact result = (e.Data);
                if (result != null)
                { 
                        if (result.Id != 0)
                              (actionTabController.ContactsController as PhoneCTIContactsController).EditContactOrGroup(e.Data, false);
                        else
                        {
                              if (result.AppUser == null)
                                 result.AppUser = AppUser;
                                     (actionTabController.ContactsController as PhoneCTIContactsController).AddNewContactOrGroup(result, View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.BookItemType.CONTACT, null);
                        }
               }
        }
        
        // The tray and the display window each keep their own copy of the call window's
        // visibility.
        void PhoneCTIController_OnCallWindowVisibilityChanged(object sender, DataEventArgs<bool> e)
        {
        	(trayNotificationController as PhoneCTITrayNotificationController).IsCallWndVisible = e.Data;
        	(displayWindowController as PhoneCTIDisplayWindowController).IsCallWndVisible = e.Data;
		}
		
		// Clicking the SMS entry in the tray opens the SMS window through the tray controller.
		void PhoneCTIController_OnSMSTrayClick(object sender, EventArgs e)
		{
			(trayNotificationController as PhoneCTITrayNotificationController).ShowWindowFormTray();
		}
		
		// Opening the SMS window stops the tray's SMS notification, and a received SMS starts it
		// in the handler below.
		void PhoneCTIController_OnShowSMSWindow(object sender, EventArgs e)
		{
			gui.GetTrayPopupControl().DoOnSMSStop();
		}
		
		void PhoneCTIController_OnSMSReceive(object sender, EventArgs e)
		{
			gui.GetTrayPopupControl().DoOnSMS();
		}
		
		// Nothing is sent unless the matching on-inactivity setting is enabled; e.Data becomes the
		// forwarding service's on or off state. The handlers below follow the same pattern for the
		// other services.
		void PhoneCTIController_OnFWDactivate(object sender, DataEventArgs<bool> e)
		{
			SetServiceCmd fwdCmd =  cmdFactory.AppCommandFactory.GetSetServiceCmd();
			System.Diagnostics.Debug.WriteLine("FWD Inactivity");
			if (GalroliaSettings.Default.FWDonInactivity)
			{
				fwdCmd.ServiceName = EServices.Fwd ;
				fwdCmd.IsOn = e.Data;
                fwdCmd.Execute();
			}
		}
		// Same pattern as above for forward-all, guarded by its own on-inactivity setting.
		void PhoneCTIController_OnFwdAllactivate(object sender, DataEventArgs<bool> e)
		{
			SetServiceCmd fwdAllCmd =  cmdFactory.AppCommandFactory.GetSetServiceCmd();
			System.Diagnostics.Debug.WriteLine("FWDAll Inactivity");
			if (GalroliaSettings.Default.FwdAllOnInactivity)
			{
				fwdAllCmd.ServiceName = EServices.FwdAll;
				fwdAllCmd.IsOn = e.Data;
                fwdAllCmd.Execute();
			}
		}
		
		// Same pattern for forward-on-busy, guarded by its own on-inactivity setting.
		void PhoneCTIController_OnFwdOnBusyactivate(object sender, DataEventArgs<bool> e)
		{
			SetServiceCmd fwdOnBusyCmd =  cmdFactory.AppCommandFactory.GetSetServiceCmd();
			System.Diagnostics.Debug.WriteLine("FWDOnBusy Inactivity");
			if (GalroliaSettings.Default.FwdOnBusyOnInactivity)
			{
				fwdOnBusyCmd.ServiceName = EServices.FwdOnBusy;
				fwdOnBusyCmd.IsOn = e.Data;
				fwdOnBusyCmd.Execute();
			}
			
		}
                
		// Same pattern for forward-on-no-answer, guarded by its own on-inactivity setting.
		void PhoneCTIController_OnFwdNoAnsweractivate(object sender, DataEventArgs<bool> e)
		{
			SetServiceCmd fwdNoAnsCmd =  cmdFactory.AppCommandFactory.GetSetServiceCmd();
            System.Diagnostics.Debug.WriteLine("FWDNoAnswer Inactivity");
			if (GalroliaSettings.Default.FwdNoAnswerOnInactivity)
			{
				fwdNoAnsCmd.ServiceName = EServices.FwdNoAnswer;
				fwdNoAnsCmd.IsOn = e.Data;
				fwdNoAnsCmd.Execute();
			}

		}
		// Same pattern for do-not-disturb, guarded by its own on-inactivity setting.
		void PhoneCTIController_OnDNDactivate(object sender, DataEventArgs<bool> e)
		{
			SetServiceCmd dndCmd =  cmdFactory.AppCommandFactory.GetSetServiceCmd();
            System.Diagnostics.Debug.WriteLine("DND Inactivity");
			if (GalroliaSettings.Default.DNDonInactivity)
			{
				dndCmd.ServiceName = EServices.Dnd;
				dndCmd.IsOn = e.Data;
                dndCmd.Execute();
            }
		}

        // Data1 is the subscriber Id and Data2 the state name. For UNAVAILABLE, when the BRB
        // setting is on and the connection is up, the current info text is stored for restoring on
        // exit, and the configured BRB text, optionally with a time marker, is sent instead.
        void PhoneCTIController_OnChangeBRBStatus(object sender, DataEventMultiArgs<string, string> e)
        {
            // Enum.IsDefined with a string matches member names exactly, including case; an
            // unknown name drops the request and no command is sent.
            if (Enum.IsDefined(typeof(EAppState), e.Data2) == true)
            {
                SetStateCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetCallSetStateCmd();
                cmd.Param = new SetStateParam();
                 
                cmd.Param.AppState = (EAppState)Enum.Parse(typeof(EAppState), e.Data2);
                cmd.Param.Id = e.Data1;
                // Any other state is sent with only Id and state filled in.
                if (cmd.Param.AppState == EAppState.UNAVAILABLE)
                {
                    if (GalroliaSettings.Default.SetStateBRB && CTIController.CTIP2Connected)
                    {
                        
                        // The current info and its time are saved, together with PrevAppSet, so
                        // the kill-window handler can send them back when the application exits.
                        GalroliaSettings.Default.PrevAppInfo = AppUser.AppInfo;	
						GalroliaSettings.Default.PrevAppInfoTime = AppUser.AppInfoTime;
                        GalroliaSettings.Default.PrevAppSet = true;
                        
                        GalroliaSettings.Default.Save();
                        cmd.Param.AppInfo = GalroliaSettings.Default.SetStateBRBText;
                        // The info time is the current local time, formatted with a four-digit
                        // year first and a 24-hour clock.
                        cmd.Param.AppInfoTime = DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss");
						if (GalroliaSettings.Default.SetStateBRBTime)
						{
							// Ensures exactly one separating space: text such as Away becomes Away
							// followed by a space before the marker, while empty text or text that
							// already ends in a space gets none.
							if (!string.IsNullOrEmpty(cmd.Param.AppInfo) && cmd.Param.AppInfo.Last() != ' ')
							cmd.Param.AppInfo += ' ';
							// The marker is the current time minus BRBTimer minutes, placed
							// between dollar signs: with BRBTimer 10 at 14:30 it holds the day,
							// month and year followed by 14:20.
							cmd.Param.AppInfo += @"$" + DateTime.Now.AddMinutes(-(GalroliaSettings.Default.BRBTimer)).ToString(@"dd.MM.yyyy HH:mm") + '$';
						}
                    }
					
                }

                cmd.Execute();
            }
        }

		// The tray's book item and the window's show-book action both open the book in the action
		// tab, passing true.
		void PhoneCTIController_OnShowBook(object sender, EventArgs e)
		{
			(actionTabController as PhoneCTIActionTabController).PhoneCTIActionTabController_OnBookSelected(this, new DataEventArgs<bool>(true));
		}
		
		// The lines window is opened through its command instead of calling linesController
		// directly.
		void PhoneCTIController_OnShowLines(object sender, EventArgs e)
		{
			cmdFactory.AppCommandFactory.GetLinesWindowCmd().Execute();
		}
		
		void PhoneCTIController_OnStartConference(object sender, DataEventArgs<string> e)
		{
			(actionTabController as PhoneCTIActionTabController).PhoneCTIActionTabController_OnConfSelected(this, new DataEventArgs<string>(e.Data));
		}

        // Rejecting from the action tab asks the display window to disconnect every call, with no
        // contact or route.
        void PhoneCTIController_OnCallReject(object sender, EventArgs e)
		{
			(displayWindowController as PhoneCTIDisplayWindowController).ServeCallRequest(CallRequest.DisconnectAll, null, null, null);
		}

		// When not connected, the login settings dialog opens first. True brings a visible splash
		// screen to the front, shows the main window and restores the display window. False
		// re-activates a visible main window that has not been activated and reopens the lines
		// window, or else closes the main window; the display window is then hidden to the tray.
		void PhoneCTIController_OnTrayClick(object sender, DataEventArgs<bool> e)
		{
            if (!CTIController.CTIP2Connected)
                ShowSettings();
            (actionTabController as PhoneCTIActionTabController).OnMainWindowVisibilityChanged(e.Data);
			View.ViewApi.ISplashScreen sp = gui.GetSplashScreen();
			if (e.Data)
			{
				if  (sp != null)
				{
					if (sp.Visible)
						(sp as System.Windows.Window).Activate();
				}
				window.ShowMainWindow();
                (displayWindowController as PhoneCTIDisplayWindowController).RestoreFromTray();
			}
			else
			{
                // Local copy of the window reference, tested for null before its state is read.
                IAppWindow ifw = window;
                if (ifw != null && ifw.Visible && !ifw.GetWasActivated())
                {
                    (window as Window).Activate();
                    if (linesController != null)
                        linesController.Open();
                }
                else
                    window.CloseWindow(false);

				(displayWindowController as PhoneCTIDisplayWindowController).HideToTray();
			}
		}
		
		// Does nothing when the setting is disabled, so any hotkey registered earlier stays active
		// until RegisterHotKey is called with false.
		public void RegisterHotKeySet()
		{
	            if (GalroliaSettings.Default.AppHotKey.Enabled)
			{
		           RegisterHotKey(true, GalroliaSettings.Default.AppHotKey);
			}
		}
		
		// Always releases the current hotkey first, so a repeated call replaces the registration
		// rather than adding a second one. With enable false it only releases it, and Key.None
		// leaves no hotkey at all.
		void RegisterHotKey(bool enable, AppHotKeySettings AppHotKey)
		{
			if (HotKey != null)
			{
				HotKey.Enabled = false;
				HotKey.Dispose();
                HotKey = null;
			}
			if (!enable)
				return;

		    if(AppHotKey.KeyCode != Key.None)
		    {
                // The stored code is matched against the positive Key values, so a code that
                // matches none makes First throw. The matched WPF key becomes a Win32 virtual-key
                // code and is cast to a Forms key for the hotkey.
                List<Key> keys = Enum.GetValues(typeof(Key)).Cast<Key>().ToList();
                HotKey = new Hotkey();
                HotKey.Alt = AppHotKey.Alt;
                HotKey.Ctrl = AppHotKey.Ctrl;
                HotKey.Shift = AppHotKey.Shift;
                HotKey.KeyCode =
                    (System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(
                        keys.Where(k => (int)k > 0 && k == (Key)AppHotKey.KeyCode).First());
                HotKey.HotkeyPressed += PhoneCTIController_OnTrayHotKeyPressed;
                // Enabling performs the system-wide registration. If the combination is already
                // taken, the user sees an error box and the error is logged, and HotKey stays
                // assigned but disabled.
                try
                {
                    HotKey.Enabled = true;
                }
                catch (HotkeyAlreadyInUseException)
                {
                    string text = I18N._("Could not register hotkey (already in use).");
                    System.Windows.MessageBox.Show(text, "Error", System.Windows.MessageBoxButton.OK,
                                                   System.Windows.MessageBoxImage.Hand);
                    CLogger.WriteLog(ELogLevel.ERROR, text);
                }
		    }
		}
		
		// During a connected call the hotkey ends it, and on a new incoming call it answers; both
		// use the display window's contact and route. In any other call state, or with no user or
		// call state, a left click on the tray icon is simulated instead.
		void PhoneCTIController_OnTrayHotKeyPressed(object sender, EventArgs e)
		{
			if (AppUser != null && AppUser.CallState != null)
			{
				if (AppUser.CallState == ECallState.CONNECT.ToString())
					(displayWindowController as PhoneCTIDisplayWindowController).ServeCallRequest(CallRequest.EndTheCall,
					                                                                              (displayWindowController as
					                                                                               PhoneCTIDisplayWindowController).control.Contact,
					                                                                              (displayWindowController as
					                                                                               PhoneCTIDisplayWindowController).control.RouteState, null);
				else if (AppUser.CallState == ECallState.NEW_CALL.ToString())
					(displayWindowController as PhoneCTIDisplayWindowController).ServeCallRequest(CallRequest.AnswerTheCall,
					                                                                              (displayWindowController as PhoneCTIDisplayWindowController).control.Contact,
					                                                                              (displayWindowController as PhoneCTIDisplayWindowController).control.RouteState, null);
				else
					(gui.GetTrayPopupControl() as View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).trayNotify_MouseClick(sender, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0));
			}
			else if (trayNotificationController != null)
				(gui.GetTrayPopupControl() as View.GUI.GUIPhoneCTI.PhoneCTI.TrayNotificationControl).trayNotify_MouseClick(sender, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0));
		}
		
		// Opens the login page of the settings in dialog mode; DoOnShowSettings further down opens
		// the same page the same way.
		void ShowSettings()
		{
			ShowSettingsCmd cmd = this.cmdFactory.AppCommandFactory.GetShowSettings();
			cmd.DialogMode = true;
			cmd.SettingsType = ViewController.Commands.SettingsType.LoginConfiguration;
			cmd.Execute();				
		}
		
		// Window actions for groups and contacts call the action tab's own handlers, with this
		// controller as sender and empty arguments.
		void PhoneCTIController_OnExpandGroup(object sender, EventArgs e)
		{
			(actionTabController as PhoneCTIActionTabController).PhoneCTIActionTabController_OnExpandGroups(this, EventArgs.Empty);
		}
		
		void PhoneCTIController_OnAddGroup(object sender, EventArgs e)
		{
			(actionTabController as PhoneCTIActionTabController).PhoneCTIActionTabController_OnAddGroup(this, EventArgs.Empty);
		}
		
		void PhoneCTIController_OnAddContact(object sender, EventArgs e)
		{
			(actionTabController as PhoneCTIActionTabController).PhoneCTIActionTabController_OnAddContact(this, EventArgs.Empty);
		}

        // e.Data is the uid passed to the sync request; the request asks for
        // SyncReq.NUMBER_OF_SYNC_RECORDS records and is marked as a book sync.
        void PhoneCTIController_OnSynchronizeContacts(object sender, DataEventArgs<string> e)
		{
			var uid = e.Data;
			var syncBookCmd = this.cmdFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(uid, SyncReq.NUMBER_OF_SYNC_RECORDS);
			syncBookCmd.Param.SyncType =  ETypeOfSync.Book;
			syncBookCmd.Execute();
		}
		
		// Activating the history stops the tray's history notification.
		void actionTabController_OnHistoryActivate(object sender, DataEventArgs<bool> e)
		{
			gui.GetTrayPopupControl().DoOnHistoryStop();
		}
		
		
        // Stores minutes for display and milliseconds for the timer: time 5 gives 5 in the first
        // property and 5 × 60000 = 300000 in the second. Services other than the five listed are
        // ignored.
        public void SetInactivityMonitor(EServices service, int time)
        {
            switch (service)
            {
                case EServices.Dnd:
                    gui.GetTrayPopupControl().DndInactivityTime =  time;
                    gui.GetTrayPopupControl().DndInactivityTimer = time * 60000;
                    break;

                case EServices.Fwd:
                    gui.GetTrayPopupControl().FwdInactivityTime = time;
                    gui.GetTrayPopupControl().FwdInactivityTimer = time * 60000;
                    break;

                case EServices.FwdAll:
                    gui.GetTrayPopupControl().FwdAllInactivityTime = time;
                    gui.GetTrayPopupControl().FwdAllInactivityTimer = time * 60000;
                    break;

                case EServices.FwdNoAnswer:
                    gui.GetTrayPopupControl().FwdNoAnswerInactivityTime = time;
                    gui.GetTrayPopupControl().FwdNoAnswerInactivityTimer =time  * 60000;
                    break;

                case EServices.FwdOnBusy:
                    gui.GetTrayPopupControl().FwdOnBusyInactivityTime = time;
                    gui.GetTrayPopupControl().FwdOnBusyInactivityTimer = time  * 60000;
                    break;
                default:
                    break;            
            }
        }		
		
		// Passes the help text and the show flag to the main window.
		public void ShowHideHelp(bool isShow, string text)
		{
            window.ShowHideHelp(isShow, text);
		}
		
		// When showing, Activate is called before Show; hiding only hides the window.
		public void ShowOrHideWindow(bool isShown)
		{
			if(isShown)
			{
				(window as Special.SpecialWindow).Activate();
                (window as Special.SpecialWindow).Show();			
			}			
			else
                (window as Special.SpecialWindow).Hide();			
		}

        // Balloon title, text and timeout go unchanged to the tray popup.
        public void ShowTrayBalloon(string title, string text, int timeout)
        {
            gui.GetTrayPopupControl().ShowTrayBalloon(title, text, timeout);
        }
		
		// Restoring the window clears the action tab's search box.
		void PhoneCTIController_OnRestoreWindow(object sender, EventArgs e)
		{
			(actionTabController as PhoneCTIActionTabController).ClearSearchBox();
		}
		
        // After the settings close, the hotkey is registered again from the new values, then the
        // window and the action tab apply the changed settings.
        void appSettingsController_OnCloseSettings(object sender, EventArgs e)
        {
			RegisterHotKeySet();
			window.DoOnChangeSettings();
			(actionTabController as PhoneCTIActionTabController).OnSettingsChanged();
        }

        // Kills the main window through the window itself, then removes the tray icon; this is
        // what cancelling the login or password entry runs.
        public void KillMainWindow()
        {
            window.KillWindow();
			gui.GetTrayPopupControl().DisposeIcon();
        }

		// Shutdown order: SIP is disconnected, the HID device uninitialised and the mutex released
		// first. With a user, unread history is marked read and the UNAVAILABLE state is sent with
		// the saved info. Services are set and data saved only when the user is not in a call. The
		// window and tray icon are then closed, the pipe server stopped and the application shut
		// down.
		void PhoneCTIController_OnKillWindow(object sender, EventArgs e)
		{
            cmdFactory.SIPFactory.Disconnect();
            cmdFactory.JabraHIDFactory.Uninitialize();
            App.ReleaseMutex();
            if (AppUser != null)
            {
                int unreade;
                // Counts the unread history rows, stores the count in HistoryNumber and keeps it;
                // any non-zero count sends a single change request that marks all call history
                // rows read.
                if((unreade = AppUser.HistoryNumber = AppUser.History.Where((r) => (r is HistoryRow) && (r as HistoryRow).Unread).Count()) != 0)
                {
                    
                    SendChangeCmd cmd = cmdFactory.Ctip2ControllerCommandsFactory.GetSendChangeReqCmd();
                    Row row = new Row();
                    row.RowType = ETypeOfRow.UpdateAll;
                    row.SyncType = ETypeOfSync.HistoryCall;
                    row.HistoryCall = new RowHistoryCall();
                    row.HistoryCall.Unread = false;
                    cmd.Param.ChangeRow = row;
                    cmd.Execute();
                }
                // While connected, the saved BRB flag is cleared before the state is sent. The
                // exit state uses the saved BRB info and time when they are non-empty, otherwise
                // the user's current ones.
                var appStateCmd = cmdFactory.Ctip2ControllerCommandsFactory.GetCallSetStateCmd();
                if (CTIController.CTIP2Connected)
                {
                    GalroliaSettings.Default.PrevAppSet = false;
                    GalroliaSettings.Default.Save();
                }
                SetStateCmd cmd2 = appStateCmd;
                
                cmd2.Param = new SetStateParam()
                    {
						AppInfo = string.IsNullOrEmpty(GalroliaSettings.Default.PrevAppInfo) ? AppUser.AppInfo : GalroliaSettings.Default.PrevAppInfo,
						AppInfoTime = string.IsNullOrEmpty(GalroliaSettings.Default.PrevAppInfoTime) ? AppUser.AppInfoTime : GalroliaSettings.Default.PrevAppInfoTime,
                        AppState = EAppState.UNAVAILABLE,
                        Id = AppUser.Id.ToString()
                    };
                appStateCmd.Execute();
                // Services are switched and data saved only when the user's state is not CALL,
                // BUSY or RING; in those states the window is closed without them.
                if (AppUser.State != ESubscriberState.CALL.ToString() && AppUser.State != ESubscriberState.BUSY.ToString() && AppUser.State != ESubscriberState.RING.ToString())
                {
                    SetServiceCmd setServiceCmd = cmdFactory.AppCommandFactory.GetSetServiceCmd();
                    var UpdCmd = cmdFactory.AppCommandFactory.GetUpdateDatabaseCmd();
                    UpdCmd.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveAll;
                    UpdCmd.Execute();
                    // Polls every 100 ms until the user data is no longer being serialised; the do
                    // loop waits at least once, even when nothing is being written.
                    do
                        Thread.Sleep(100);
                    while (Serialization<AppUser>.Serializing);
                    // One command object is reused and executed once for each enabled on-exit
                    // setting, each time with IsOn true.
                    setServiceCmd.IsOn = true;
                    if (GalroliaSettings.Default.DNDonExit)
                    {
                        setServiceCmd.ServiceName = EServices.Dnd;
                        setServiceCmd.IsOn = true;
                        setServiceCmd.Execute();
                    }
                    if (GalroliaSettings.Default.FWDonExit)
                    {
                        setServiceCmd.ServiceName = EServices.Fwd;
                        setServiceCmd.IsOn = true;
                        setServiceCmd.Execute();
                    }
                    if (GalroliaSettings.Default.FwdAllOnExit)
                    {
                        setServiceCmd.ServiceName = EServices.FwdAll;
                        setServiceCmd.IsOn = true;
                        setServiceCmd.Execute();
                    }
                    if (GalroliaSettings.Default.FwdOnBusyOnExit)
                    {
                        setServiceCmd.ServiceName = EServices.FwdOnBusy;
                        setServiceCmd.IsOn = true;
                        setServiceCmd.Execute();
                    }
                    if (GalroliaSettings.Default.FwdNoAnswerOnExit)
                    {
                        setServiceCmd.ServiceName = EServices.FwdNoAnswer;
                        setServiceCmd.IsOn = true;
                        setServiceCmd.Execute();
                    }

                    // Every configured XMPP account gets its own logout command.
                    if(GalroliaSettings.Default.XMPPAccounts != null)
                    {
                        foreach (var account in GalroliaSettings.Default.XMPPAccounts.Accounts)
                        {
                            var cmdLogout = cmdFactory.XMPPControllerCommandsFactory.GetXMPPLogoutCmd();
                            cmdLogout.Param = account;
                            cmdLogout.Execute();
                        }
                    }

                    window.CloseWindow(true);
					gui.GetTrayPopupControl().DisposeIcon();
                }
				else
				{
					window.CloseWindow(true);
					gui.GetTrayPopupControl().DisposeIcon();
				}
            }
            else
            {
                window.CloseWindow(true);
                gui.GetTrayPopupControl().DisposeIcon();
            } 
            // Every branch above ends here: the named-pipe server is closed and the WPF
            // application is shut down.
            NamedPipesCommunication.CloseServer();
            System.Windows.Application.Current.Shutdown();
		}

		// Both the window and the action tab reach the about window through this handler.
		void window_OnShowAboutWindow(object sender, EventArgs e)
		{
            ShowAboutWindow();			
		}

        // Copies Topmost from the main window to the splash screen so both sit at the same level;
        // if that fails, for example with no splash screen, the error is swallowed and the about
        // command still runs.
        public void ShowAboutWindow()
        {
            try
            {
                (gui.GetSplashScreen() as Window).Topmost = (window as Window).Topmost;
            }
            catch { }

            cmdFactory.GetShowAboutCmd().Execute();
        }

		#region Multimedia VoIP
		
		// Registers the multimedia controller as a VoIP observer; it is called only right after
		// that controller is built.
		void LinkMultimediaVoIP()
		{
            ManageVoIPObserverCmd cmd = cmdFactory.VoIPCommandFactory.GetManageVoIPObserverCmd();
            cmd.Add = true;
            cmd.Observer = multimediaController;
			cmd.Execute();
		}
		
		#endregion
		
		// e.Data selects whether multi-select mode is entered; the comment text labels the
		// conference gathering.
		void DoOnCreateConference(object sender, DataEventArgs<bool> e)
		{
			MultiSelectCmd cmd = cmdFactory.PhoneStateCtrlCmdsFactory.GetMultiSelectCmd();
			cmd.Comment = I18N._("Gathering conference's");
			cmd.EnterMultiSelect = e.Data;
			if (cmd.Execute() == true)
			{
			}
			
		}
		
		void DoOnShowSettings(object sender, EventArgs e)
		{
			ShowSettingsCmd cmd = this.cmdFactory.AppCommandFactory.GetShowSettings();
			cmd.DialogMode = true;
			
			cmd.SettingsType = ViewController.Commands.SettingsType.LoginConfiguration;
			cmd.Execute();				
		}

		// Passes the multi-control visibility on to the main window.
		public void MultiVisibility(bool isVislible)
		{
			window.MultiVisibility(isVislible);
		}

		public void ContactsVisibility(bool isVislible)
		{
		}

		// null toggles the current full-screen state, while a value sets it; without a window
		// nothing happens.
		public void SetFullScreen(bool? fullScreenOn)
		{
            if (window != null)
            {
                if (fullScreenOn.HasValue)
                    window.FullScreen = fullScreenOn.Value;
                else
                    window.FullScreen = !window.FullScreen;
            }
		}

        // null toggles the stored visibility and a value sets it; the new setting is applied to
        // the cursor at once.
        public void SetMouse(bool? visible)
        {
			if(visible.HasValue)
				GalroliaSettings.Default.MouseVisible = visible.Value;
			else
				GalroliaSettings.Default.MouseVisible = !GalroliaSettings.Default.MouseVisible;
            			
            ManageMouseCoursor();
       }

        // OverrideCursor applies to the whole application: None hides the pointer everywhere, and
        // null returns control to each element's own cursor.
        internal void ManageMouseCoursor()
        {
            if(GalroliaSettings.Default.MouseVisible)
            	Mouse.OverrideCursor = null;
            else
            	Mouse.OverrideCursor = System.Windows.Input.Cursors.None;            
        }

		#endregion
		
		#region IGuiController
		
		public void RestoreState()
		{

		}

		// This controller does not take events; it throws NotSupportedException, as do the Serve
		// methods below that throw, so commands of those kinds must be routed to another
		// controller.
		public bool NewEvent(AbstactEvent data)
		{
			throw new NotSupportedException();
		}
		
		// Commands for the state controller and for the boards and controllers owned by the action
		// tab are passed on directly.
		public void ServeStateController(AppCommand command)
		{
			stateController.ServeStateController(command);
		}

		public void ServeActionTabController(AppCommand command)
		{
				this.actionTabController.ServeActionTabController(command);
		}
		
		public void ServeContactsController(AppCommand command)
		{
			actionTabController.ServeContactsController(command);
		}
		
		public void ServeHistoryBoardController(AppCommand command)
		{
			actionTabController.ServeHistoryBoardController(command);
		}
		
		public void ServeBookBoardController(AppCommand command)
		{
			actionTabController.ServeBookBoardController(command);
		}

		public void ServeFunctionTabController(AppCommand command)
		{
			throw new NotSupportedException();
		}
		
		// Database commands go unchanged to the database controller given at construction.
		public void ServeDatabaseController(Model.DatabaseControllerCommands.DatabaseCmd command)
		{
			this.databaseController.ServeDatabaseController(command);
		}

		// Double dispatch: the command calls back its app-controller visit with this instance, for
		// both command base types.
		public void ServeAppController(BaseCmd command)
		{
			command.VisitAppController(this);
		}
		
		public void ServeAppController(AppCommand command)
		{
			command.VisitAppController(this);
		}

		private void databaseController_HistoryModifiedEvent(object sender, EventArgs e)
		{
		}

		// Services panel commands go to the panel controller built in InitLocalControllers.
		public void ServeServicesPanelController(AppCommand command)
		{
			this.servicesPanelController.ServeServicesPanelController(command);
		}
		
		public void ServeNotificationsController(BaseCmd command)
		{
			throw new NotSupportedException();
		}

		public void ServePropertiesController(Model.PropertiesControllerCommands.IPropertiesCmd cmd)
		{
			throw new NotSupportedException();
		}

		// Settings commands go to the settings controller given at construction.
		public void ServeAppSettingsController(AppSettingsControllerCommands.IAppSettingsCmd cmd)
		{
			this.appSettingsController.ServeAppSettingsController(cmd);
		}
		
		// Ctip2 and CTI commands both go to the same model-side controller.
		public void ServeCtip2Controller(Model.Ctip2ControllerCommands.ICtip2Cmd command)
		{
			this.ctiController.ServeCtip2Controller(command);
		}
		
		public void ServeCTIController(Model.CTIControllerCommands.ICtiCmd command)
		{
			this.ctiController.ServeCTIController(command);
		}

		public void ServeAccConfigController(AccControllerCommands.IAccCtrlCmd command)
		{
			throw new NotSupportedException();
		}

		public void ServeFwdConfigController(FwdControllerCommands.IFwdCtrlCmd command)
		{
			throw new NotSupportedException();
		}

		public void ServeLockConfigController(LockControllerCommands.ILockCtrlCmd command)
		{
			throw new NotSupportedException();
		}

		public void ServeServicesController(Model.ServicesControllerCommends.IServicesCmd command)
		{
			throw new NotSupportedException();
		}

		public void ServeBookCollectorController(Model.BookCollectorControllerCommands.IBookCmd command)
		{
			throw new NotSupportedException();
		}

		public void ServeClientInfoController(Model.ClientInfoControllerCommands.IClientInfoCmd command)
		{
			throw new NotSupportedException();
		}

		public void ServeMainController(MainControllerCommands.IMainCtrlCmd cmd)
		{
			throw new NotSupportedException();
		}

		// Main UI commands visit this controller, which implements the main UI element interface
		// itself.
		public void ServeMainUIController(MainUIControllerCommands.IMainUICmd command)
		{
			command.VisitMainUIController(this);
		}

		public void ServeSfxController(Model.SfxController.ISfxCmd command)
		{
			throw new NotSupportedException();
		}

		// While the field is null, line configuration commands are dropped without any error.
		public void ServePeldavexLinesConfigController(AppCommand command)
		{
			if (peldavexConfigLineController != null) peldavexConfigLineController.ServePeldavexLinesConfigController(command);
		}

		// Commands are dropped without any error when no multimedia control was supplied.
		public void ServeMultimediaController(AppCommand command)
		{
            if (multimediaController != null) multimediaController.ServeMultimediaController(command);
		}

		public void ServeVoIPController(Model.VoIP.IVoIPCmd command)
		{
			throw new NotSupportedException();
		}
		
		// Canvas and display window commands visit their sub-controllers rather than calling them
		// directly.
		public void ServeAppCanvasController(AppCommand command)
		{
			command.VisitAppCanvasController(this.phoneCTIcanvasController);
		}
        
		public void ServeDisplayWindowController(AppCommand command)
		{
			command.VisitDisplayWindowController(this.displayWindowController);
		}

		public void ServeDisplayController(AppCommand command)
		{
			throw new NotSupportedException();
		}
        
		// Dial board and favourites commands are handled by the action tab controller.
		public void ServeDialBoardController(AppCommand command)
		{
			this.actionTabController.ServeDialBoardController(command);
		}

		public void ServeFavoriteContactsController(AppCommand cmd)
		{
			this.actionTabController.ServeFavoriteContactsController(cmd);
		}

		public void ServeFavoriteGroupsController(AppCommand cmd)
		{
			this.actionTabController.ServeFavoriteGroupsController(cmd);
		}

        // Tray, call and lines commands go to the sub-controllers built in InitLocalControllers;
        // lines commands reach only the controller of the separate lines window.
        public void ServeTrayNotificationController(AppCommand cmd)
        {
            this.trayNotificationController.ServeTrayNotificationController(cmd);
        }
        
        public void ServeCallController(AppCommand cmd)
        {
        	this.callController.ServeCallController(cmd);
        }

        public void ServeLinesController(AppCommand cmd)
        {
            this.linesController.ServeLinesController(cmd);
        }
        #endregion
	}


}
