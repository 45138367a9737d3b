/*
 * Creates the command objects the controllers hand on for execution, and holds the sub-factories
 * and controllers that other code reaches through its properties. Every Get method builds a fresh
 * command around the facade given to the constructor, and the error, info, warning and dialog
 * commands also receive the GUI dialog. The constructor stores the facade and dialog and builds
 * only the VoIP factory. Every other sub-factory field starts null and is filled through its
 * property setter by whoever sets up the factory, so a getter read before that returns null. No
 * command is cached or shared between calls.
 */
using QualaZo.Controller.Model.VoIP;
using QualaZo.Controller.Commands;
using QualaZo.Controller.MainControllerCommands;
using QualaZo.Controller.AppSettings;
using QualaZo.View.ViewApi;
using QualaZo.Controller.Model.PropertiesControllerCommands;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.Model.ClientInfoControllerCommands;
using QualaZo.Controller.Model.ServicesControllerCommends;
using QualaZo.Controller.ViewController.Commands.MultiControllCommands;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.Model.SIP;
using QualaZo.Controller.Model.JabraHID;
using QualaZo.Controller.ViewController.Commands.CallControllCommands;
using QualaZo.Controller.Model.SfxController;
using QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands;
using QualaZo.Controller.Model.CTIControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.XMPPControllerCommands;
using QualaZo.Controller.Model.BookCollectorControllerCommands;
using QualaZo.Controller.ViewController.Commands.BrowserControllerCommands;
using QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands;
using QualaZo.Controller.ViewController.LockControllerCommands;
using QualaZo.Controller.ViewController.AccControllerCommands;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Controller.ViewController.FwdControllerCommands;
using QualaZo.Controller.Model.Conferences.Commands;
using QualaZo.Controller.Model.StateAssemblerControllerCommands;
using QualaZo.Controller.Model.BookSearchControllerCommands;
using AddServicesObserverCmd = QualaZo.Controller.Model.ServicesControllerCommends.AddServicesObserverCmd;

namespace QualaZo.Controller.Commands
{
    /// <summary>
    /// Class which allows to create various command objects.
    /// ALl commands havea ctrl structure of object which will be operated by command: CTR -> COMMAND -> SETTER
    /// CTRL -> asks for command, gather data, send command to the Command Executor, and if needed handle the result depends on Responce type 
    /// COMMAND -> create a command object, propably have some business intelligence to execute action
    /// SETTER -> hold all Objects which could be manipulated by COMMAND
    /// </summary>
    class CommandFactory
    {
        ////- command factory attributes -//////////////////////////////////////////////////////
        private IContentFacade facade = null;
        /// <summary>
        /// Set once by the constructor and readable through GuiDialog, which has no setter. Only
        /// the error, info, warning and dialog commands below receive it, while every command
        /// receives the facade.
        /// </summary>
        private IGUIDialog dialog = null;

        ////- all various factories definition -/////////////////////////////////////////////////
        private QualaZo.Controller.ViewController.Commands.AppCommandFactory appCommandFactory;
        /// <summary>
        /// Built by the constructor from the same facade as the commands, so it exists as soon as
        /// the factory does. Its property setter is protected, so outside code can read it but
        /// cannot replace it.
        /// </summary>
        private VoIPCommandFactory voipCommandFactory;
        /// <summary>
        /// Each field from here down is null after construction until code assigns it through the
        /// matching public property. appCommandFactory is set to null explicitly, and the rest keep
        /// their default.
        /// </summary>
        private QualaZo.Controller.ViewController.MainUIControllerCommands.MainUIControllerCommandsFactory mainUIController;
        private QualaZo.Controller.Model.DatabaseControllerCommands.DatabaseCommandFactory databaseController;
        private QualaZo.Controller.Model.PhoneStateController.Commands.PhoneStateCtrlCmdsFactory phoneState;
        /// <summary>
        /// This field and the next hold the SIP controller and the Jabra HID controller interface
        /// rather than command factories, yet they are exposed through properties named SIPFactory
        /// and JabraHIDFactory.
        /// </summary>
        private QualaZo.Controller.Model.SIP.SIPController sipController;
        private QualaZo.Controller.Model.JabraHID.IJabraHIDController jabraHIDController;
        private QualaZo.Controller.Model.Conferences.Commands.ConfControllerCmdFactory confController;
        private QualaZo.Controller.Model.BookCollectorControllerCommands.BookCommandFactory bookCollectionCtrl;
        private QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands.BookBoardControllerCmFactory bookBoardController;
        private QualaZo.Controller.Model.CTIControllerCommands.CTIControllerCommandsFactory ctiController;
        private QualaZo.Controller.Model.Ctip2ControllerCommands.Ctip2ControllerCommandsFactory ctip2Controller;
        private QualaZo.Controller.Model.XMPPControllerCommands.XMPPControllerCommandsFactory xmppController;
        private QualaZo.Controller.ViewController.Commands.XMPPSubscribeWindowControllerCommandFactory xmppSubscribeController;
        private QualaZo.Controller.ViewController.Commands.MultiControllCommands.MultiControllerCmdFactory multiController;
        private QualaZo.Controller.ViewController.Commands.CallControllCommands.CallControllerCmdFactory callController;
        private QualaZo.Controller.ViewController.Commands.BrowserControllerCommands.BrowserWindowControllerCmdFactory browserWindowController;
        private QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands.RecordPlaybackWindowControllerCmdFactory recordPlaybackController;
        private QualaZo.Controller.Model.BookSearchControllerCommands.BookSearchCmdFactory bookSearchController;
        private QualaZo.Controller.Model.StateAssemblerControllerCommands.StateAssemblerCmdFactory stateAssemblerController;

        #region properties which defines all various renderer commands    

        /// <summary>
        /// Read-only view of the dialog passed to the constructor. With no setter, the dialog the
        /// commands receive cannot change for the life of the factory.
        /// </summary>
        public IGUIDialog GuiDialog
        {
            get { return dialog; }
        }

        /// <summary>
        /// The setter lets the owner inject the application command factory after construction,
        /// because the constructor leaves it null.
        /// </summary>
        public QualaZo.Controller.ViewController.Commands.AppCommandFactory AppCommandFactory
        {
            get { return appCommandFactory; }
            set { appCommandFactory = value; }
        }

        /// <summary>
        /// Because the setter is protected, only this class or a derived one can swap the VoIP
        /// factory. Every other caller shares the instance the constructor made.
        /// </summary>
        public VoIPCommandFactory VoIPCommandFactory
        {
            get { return voipCommandFactory; }
            protected set { voipCommandFactory = value; }
        }

        public QualaZo.Controller.ViewController.MainUIControllerCommands.MainUIControllerCommandsFactory MainUIControllerCommandsFactory
        {
            get { return mainUIController; }
            set { mainUIController = value; }
        }

        public QualaZo.Controller.Model.DatabaseControllerCommands.DatabaseCommandFactory DatabaseCommandFactory
        {
            get { return databaseController; }
            set { databaseController = value; }
        }

        public QualaZo.Controller.Model.PhoneStateController.Commands.PhoneStateCtrlCmdsFactory PhoneStateCtrlCmdsFactory
        {
            get { return phoneState; }
            set { phoneState = value; }
        }

        /// <summary>
        /// Assigning here replaces what every later read of SIPFactory returns. Nothing else in the
        /// factory uses this field.
        /// </summary>
        public QualaZo.Controller.Model.SIP.SIPController SIPFactory
        {
            get { return sipController; }
            set { sipController = value; }
        }

        public QualaZo.Controller.Model.JabraHID.IJabraHIDController JabraHIDFactory
        {
            get { return jabraHIDController; }
            set { jabraHIDController = value; }
        }

        public QualaZo.Controller.Model.Conferences.Commands.ConfControllerCmdFactory ConfControllerCmdFactory
        {
            get { return confController; }
            set { confController = value; }
        }

        public QualaZo.Controller.Model.BookCollectorControllerCommands.BookCommandFactory BookCommandFactory
        {
            get { return bookCollectionCtrl; }
            set { bookCollectionCtrl = value; }
        }

        public QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands.BookBoardControllerCmFactory BookBoardControllerCmFactory
        {
            get { return bookBoardController; }
            set { bookBoardController = value; }
        }

        public QualaZo.Controller.Model.CTIControllerCommands.CTIControllerCommandsFactory CTIControllerCommandsFactory
        {
            get { return ctiController; }
            set { ctiController = value; }
        }
        public QualaZo.Controller.Model.Ctip2ControllerCommands.Ctip2ControllerCommandsFactory Ctip2ControllerCommandsFactory
        {
            get { return ctip2Controller; }
            set { ctip2Controller = value; }
        }

        public QualaZo.Controller.Model.XMPPControllerCommands.XMPPControllerCommandsFactory XMPPControllerCommandsFactory
        {
            get { return xmppController; }
            set { xmppController = value; }
        }

        public QualaZo.Controller.ViewController.Commands.XMPPSubscribeWindowControllerCommandFactory XMPPSubscribeWindowControllerCommandFactory
        {
            get { return xmppSubscribeController; }
            set { xmppSubscribeController = value; }
        }

        public QualaZo.Controller.ViewController.Commands.MultiControllCommands.MultiControllerCmdFactory MultiControllerCmdFactory
        {
            get { return multiController; }
            set { multiController = value; }
        }

        public QualaZo.Controller.ViewController.Commands.CallControllCommands.CallControllerCmdFactory CallControllerCmdFactory
        {
            get { return callController; }
            set { callController = value; }
        }

        public QualaZo.Controller.ViewController.Commands.BrowserControllerCommands.BrowserWindowControllerCmdFactory BrowserWindowControllerCmdFactory
        {
            get { return browserWindowController; }
            set { browserWindowController = value; }
        }

        public QualaZo.Controller.ViewController.Commands.RecordPlaybackControllerCommands.RecordPlaybackWindowControllerCmdFactory RecordPlaybackWindowControllerCmdFactory
        {
            get { return recordPlaybackController; }
            set { recordPlaybackController = value; }
        }

        public QualaZo.Controller.Model.BookSearchControllerCommands.BookSearchCmdFactory BookSearchCmdFactory
        {
            get { return bookSearchController; }
            set { bookSearchController = value; }
        }

        /// <summary>
        /// Like the other sub-factory properties, this passes straight through to its field with no
        /// null check, so it returns null until assigned.
        /// </summary>
        public QualaZo.Controller.Model.StateAssemblerControllerCommands.StateAssemblerCmdFactory StateAssemblerCommandFactory
        {
            get { return stateAssemblerController; }
            set { stateAssemblerController = value; }
        }

        #endregion

        //////////-- CONSTRUCTOR -///////////////////////////////////////////////////////

        internal CommandFactory(IContentFacade fcd, IGUIDialog gui)
        {
            // Both fields are stored before anything else, because the VoIP factory below and
            // every Get method read them. A null argument is kept as is and handed on to the
            // commands.
            facade = fcd;
            dialog = gui;

            appCommandFactory = null;
            // Uses the field assigned just above. If it were built before facade was stored, it
            // would get the field's initial null instead of fcd.
            voipCommandFactory = new VoIPCommandFactory(facade);

        }

        
        //////////-- different commands defined -////////////////////////////////////////   

        #region PropertyControllerCommands

        public GetUserNumberCmd GetGetUserNumberCmd()
        {
            // Like every Get method here, this returns a new instance on each call, so two calls
            // give two separate command objects built on the same facade.
            return new GetUserNumberCmd(facade);
        }

        /// <summary>
        /// Each call gives a fresh observer-registration command, so separate registrations go
        /// through separate command objects.
        /// </summary>
        public AddPropChangeObserverCmd GetAddPropChangeObserverCmd()
        {
            return new AddPropChangeObserverCmd(facade);
        }

        #endregion PropertyControllerCommands

        #region MainController

        /// <summary>
        /// The shutdown command is built like any other: it receives only the facade, not the main
        /// controller or the dialog.
        /// </summary>
        public ShutdownCmd GetShutdownCmd()
        {
            return new ShutdownCmd(facade);
        }

        #endregion MainControllerCommands

        #region ViewControllerCommands

        public ShowAboutCmd GetShowAboutCmd()
        {
            return new ShowAboutCmd(facade);
        }

        #endregion ViewControllerCommands

        #region ClientInfoCmd

        public ClientIdCmd GetClientIdCmd()
        {
            return new ClientIdCmd(facade);
        }

        public GetPhoneTypeCmd GetPhoneTypeCmd()
        {
            return new GetPhoneTypeCmd(facade);
        }

        #endregion ClientInfoCmds

        #region ServicesCmds
        /// <summary>
        /// The factory methods from here down are internal. The class itself has no access modifier
        /// and is therefore internal too, so the public methods above are also reachable only from
        /// within the same assembly.
        /// </summary>
        internal SetServicesCmd GetSetServicesCmd()
        {
            return new SetServicesCmd(facade);
        }

        internal GetServicesCmd GetGetServicesCmd()
        {
            return new GetServicesCmd(facade);
        }

        /// <summary>
        /// The return type resolves through the using alias to the ServicesControllerCommends
        /// version of AddServicesObserverCmd.
        /// </summary>
        internal AddServicesObserverCmd GetAddServicesObserverCmd()
        {
            return new AddServicesObserverCmd(facade);
        }

        internal RemoveServicesObserverCmd GetRemoveServicesObserverCmd()
        {
            return new RemoveServicesObserverCmd(facade);
        }

        internal AddCBAddRemObserverCmd GetAddCBAddRemObserverCmd()
        {
            return new AddCBAddRemObserverCmd(facade);
        }    

        #endregion ServicesCmds

        #region LoginCmds
        /// <summary>
        /// The lock, account and forwarding configuration commands each sit in their own region but
        /// share the same facade-only construction.
        /// </summary>
        internal ConfigLockCmd GetConfigLockCmd()
        {
            return new ConfigLockCmd(facade);
        } 
        #endregion LoginCmds

        #region AccCmds
        internal ConfigAccCmd GetConfigAccCmd()
        {
            return new ConfigAccCmd(facade);
        }
        #endregion AccCmds

        #region FwdCmds
        internal ConfigFwdCmd GetConfigFwdCmd()
        {
            return new ConfigFwdCmd(facade);
        } 
        #endregion FwdCmds

        #region CTIController
        /// <summary>
        /// Starting and stopping observation are separate commands. The factory does not track
        /// which start a stop belongs to, so the caller must pair them.
        /// </summary>
        internal StartProtObjObservationCmd GetStartProtObjObservationCmd()
        {
            return new StartProtObjObservationCmd(facade);
        }

        internal StopProtObjObservationCmd GetStopProtObjObservationCmd()
        {
            return new StopProtObjObservationCmd(facade);
        }

        internal AddSubsStateObserverCmd GetAddSubsStateObserverCmd()
        {
            return new AddSubsStateObserverCmd(facade);
        }

        /// <summary>
        /// Counterpart of GetAddSubsStateObserverCmd, returning the matching removal command.
        /// </summary>
        internal RemoveSubsStateObserverCmd GrtRemoveSubsStateObserverCmd()
        {
            return new RemoveSubsStateObserverCmd(facade);
        }

        internal RemoveDBResultsObserverCmd GetRemoveDBSubsObserverCmd()
        {
            return new RemoveDBResultsObserverCmd(facade);
        }

        #endregion CTIController

        #region ErrorHandling

        /// <summary>
        /// The error, info and warning commands take the dialog stored by the constructor as a
        /// second argument. Whatever was passed in, null included, goes to every such command.
        /// </summary>
        internal ErrorCmd GetErrorCmd()
        {
            return new ErrorCmd(facade, dialog);
        }

        internal InfoCmd GetInfoCmd()
        {
            return new InfoCmd(facade, dialog);
        }

        internal WarningDialogCmd GetWarrningDialogCmd()
        {
            return new WarningDialogCmd(facade, dialog);
        }
        #endregion ErrorHandling

        #region DialogHandling
        /// <summary>
        /// The four dialog commands follow the same two-argument pattern and share one dialog
        /// object across all commands this factory creates.
        /// </summary>
        internal ProgressDialogCmd GetProgressDialogCmd()
        {            
            return new ProgressDialogCmd(facade, dialog);
        }

        internal InformDialogCmd GetInformDialogCmd()
        {            
            return new InformDialogCmd(facade, dialog);
        }

        internal QueryDialogCmd GetQueryDialogCmd()
        {            
            return new QueryDialogCmd(facade, dialog);
        }

        internal ErrorDialogCmd GetErrorDialogCmd()
        {             
            return new ErrorDialogCmd(facade, dialog);
        }

        /// <summary>
        /// Sits among the dialog commands but, unlike them, receives only the facade.
        /// </summary>
        internal SetServicesInactivityMonitorCmd GetSetServicesInactivityMonitorCmd()
        {
            return new SetServicesInactivityMonitorCmd(facade);   
        }

        #endregion DialogHandling

        #region Logging
        /// <summary>
        /// The logging commands need only the facade, so they can be created whatever dialog the
        /// factory holds.
        /// </summary>
        internal LogErrorCmd GetLogErrorCmd()
        {            
            return new LogErrorCmd(facade);
        }

        internal LogAppStateCmd GetLogAppStateCmd()
        {            
            return new LogAppStateCmd(facade);
        }

        #endregion Logging

        #region VoIP
        /// <summary>
        /// DisconnectCmd is built here directly from the facade rather than through
        /// VoIPCommandFactory.
        /// </summary>
        internal DisconnectCmd GetDisconnectCmd()
        {
            return new DisconnectCmd(facade);
        }
        #endregion VoIP

        #region GUIexts
        internal TouchScreenModeCmd GetTouchScreenModeCmd()
        {            
            return new TouchScreenModeCmd(facade);
        }

        #endregion GUIexts

        #region SfxCmds

        /// <summary>
        /// All Sfx commands take only the facade. Adding and removing a bell observer use separate
        /// command objects from separate calls.
        /// </summary>
        internal TimeoutBellCmd GetTiemoutBellCmd()
        {
            return new TimeoutBellCmd(facade);
        }

        internal AddBellObserverCmd GetAddBellObserverCmd()
        {
            return new AddBellObserverCmd(facade);
        }

        /// <summary>
        /// The device choice and the device volume are set by two distinct commands, so changing
        /// both takes two calls and two command objects.
        /// </summary>
        internal SetSfxMultimediaDeviceCmd GetSetSfxMultimediaDeviceCmd()
        {
            return new SetSfxMultimediaDeviceCmd(facade);
        }

        internal SetSfxMultimediaDeviceVolumeCmd GetSetSfxMultimediaDeviceVolumeCmd()
        {
            return new SetSfxMultimediaDeviceVolumeCmd(facade);
        }

        internal RemoveBellObserverCmd GetRemoveBellObserverCmd()
        {
            return new RemoveBellObserverCmd(facade);
        }

        internal DirectBellCmd GetDirectBellCmd()
        {
            // As with the timeout bell, each call yields a separate command, so two bells
            // requested back to back use two objects.
            return new DirectBellCmd(facade);
        }
        #endregion SfxCmds
    }
}
