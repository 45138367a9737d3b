/*
 * Connects the phone CTI state control to the rest of the application through commands made by a
 * CommandFactory. The constructor builds a priority message queue and a blink timer, then hooks
 * control events and registers observers for app mode, state, readiness and call state. Messages
 * for the panel go through PutData into the queue. Each Add or Remove on the queue sends its top
 * entry to the control, and a BLINK entry is shown only until the timer fires. Status changes from
 * the control, or a return to readiness, are turned into SetState and SMS register or unregister
 * commands.
 */
using System;
using System.Collections.Generic;
using Galrolia.Localization;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Controller.Model.PhoneStateController.Formatter;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.PhoneCTI.Commands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.ModelApi.DisplayableData;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using EAppState = QualaZo.Model.ModelApi.Communication.Ctip2.EAppState;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    internal class PhoneCTIStateController : WpfGuiController, IStateController, IStateControllerElement, IReadyMadeObserver
    {
        /// <summary>
        /// Time handed to TimeoutTimer for how long a BLINK message stays before its priority level
        /// is cleared.
        /// </summary>
        private const int SHOW_BLINK_FOR = 7000;
        private IStateControl    control = null;
        private CommandFactory   factory = null;

        /// <summary>
        /// Notice pushed while the app is in EDIT mode. Its HIGH level is also the level cleared
        /// when any other mode arrives.
        /// </summary>
        private DisplayData informDataForEditMode = new DisplayData()
            {
                BaseInfo = I18N._("Edit mode"),
                SupportInfo = I18N._("Select an element for edition."),
                HighlightProperty = "BaseInfo",
                EDataType = EDisplayDataType.MODE,
                PriorityLevel = EPriorityLevel.HIGH
            };
         
        /// <summary>
        /// Notice queued when cooperation is lost and cleared by its MEDIUM level once cooperation
        /// is ready again.
        /// </summary>
        private DisplayData informDataForUnknownState
            = new DisplayData()
                {
                    BaseInfo = I18N._("Lack of connection"),
                    SupportInfo = I18N._("Go to settings window in order\nto check configuration."),
                    HighlightProperty = "BaseInfo",
                    EDataType = EDisplayDataType.MODE,
                    PriorityLevel = EPriorityLevel.MEDIUM
                };
        private PriorityQueue msgQueue = null;
        /// <summary>
        /// Priority level of the blink now shown, so the timeout knows which level to clear.
        /// </summary>
        private EPriorityLevel lastPriorityLevel = EPriorityLevel.LOW;
        private TimeoutTimer blinkTimer = null;        
        
        public event EventHandler<DataEventArgs<bool>> OnChangeState;

        /// <summary>
        /// Reads and writes through a cast of control to StateControl, so any other IStateControl
        /// makes this throw InvalidCastException.
        /// </summary>
        public AppUser AppUser
        {
            get
            {
                return ((StateControl)control).AppUser;
            }
            set
            {
                ((StateControl)control).AppUser = value;
            }
        }

        private void control_OnChangeState(object sender, DataEventArgs<bool> e)
        {
            if(OnChangeState != null)
            {
                OnChangeState(sender,e);
            }
        }

        #region Ctor & Dtor
        /// <summary>
        /// The queue and blink timer are created before any handler is attached, because the mode
        /// and readiness handlers and PutData use them as soon as events arrive.
        /// </summary>
        internal PhoneCTIStateController( IStateControl ctrl, CommandFactory fctr )
        {
            factory = fctr;
            control = ctrl;
            InitMsgQueue();
            InitBlink();
            control.OnChangeState   += new EventHandler<DataEventArgs<bool>>( control_OnChangeState );
            control.OnSettingsEvent += new EventHandler(control_OnSettingsEvent);
            control.OnChangeAvatarEvent += new EventHandler<DataEventArgs<bool>>(control_OnChangeAvatarEvent);

            ((StateControl)control).OnChangeUserStatus += new EventHandler<DataEventMultiArgs<string, string>>(PhoneCTIStateController_OnChangeUserStatus);
            ((StateControl)control).OnCallRequestChange += new EventHandler<DataEventArgs<CallRequest>>(PhoneCTIStateController_OnCallRequestChange);
            ((StateControl)control).OnChangeAppStatus += new EventHandler<DataEventMultiArgs<string, string>>(PhoneCTIStateController_OnChangeAppStatus);

            // Each observer command below gets its handler or observer set before Execute, because
            // Execute is what registers it.
            AddAppModeObserverCmd addAppModeObserverCmd = factory.PhoneStateCtrlCmdsFactory.GetAddAppModeObserverCmd();
            addAppModeObserverCmd.ModeHandler = new EventHandler<DataEventArgs<EAppMode>>( DoOnModeChanged );
            addAppModeObserverCmd.Execute();

            AddStateObserverCmd addStateObserverCmd = factory.PhoneStateCtrlCmdsFactory.GetAddStateObserverCmd();
            addStateObserverCmd.Handler                 = new EventHandler<DataEventArgs<IBaseStateElement>>( DoOnStateChange );
            addStateObserverCmd.Execute();

            QualaZo.Controller.Model.Ctip2ControllerCommands.AddReadyModeObserverCmd addReadyModeObserverCmd =
                factory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            addReadyModeObserverCmd.ReadyMadeObserver = this;
            addReadyModeObserverCmd.Execute();

            QualaZo.Controller.ViewController.Commands.AddCallStateObserver addCallStateObserver = factory.AppCommandFactory.GetAddCallStateObserverCmd();
            addCallStateObserver.StateChangeHandler = new EventHandler<DataEventMultiArgs<View.GUI.GUIPhoneCTI.PhoneCTI.CallState, QualaZo.Model.ModelApi.CallsState.IRouteState>>( DoOnCallStateChange );
            addCallStateObserver.Execute();
        }

        /// <summary>
        /// Data1 is the user id and Data2 the requested state name. "INVISIBLE" in any case is sent
        /// as UNAVAILABLE and also stored on AppUser.
        /// </summary>
        void PhoneCTIStateController_OnChangeAppStatus(object sender, DataEventMultiArgs<string, string> e)
        {
            string setAppState = e.Data2;
            if (e.Data2.ToUpper() == "INVISIBLE")
            {
                setAppState = EAppState.UNAVAILABLE.ToString();
                AppUser.SetAppState = setAppState.ToUpper();
            }

            // The SMS choice looks at the raw Data2: exactly UNAVAILABLE in any case unregisters,
            // and every other value registers.
            if (e.Data2.ToUpper().Equals(EAppState.UNAVAILABLE.ToString().ToUpper()))
            {
                SMSUnregisterReqCmd smsUnRegisterCmd = factory.Ctip2ControllerCommandsFactory.GetSMSUnregisterReqCmd();
                smsUnRegisterCmd.Execute();
            }
            else
            {
                SMSRegisterReqCmd smsRegisterCmd = factory.Ctip2ControllerCommandsFactory.GetSMSRegisterReqCmd();
                smsRegisterCmd.Execute();
            }

            // Enum.IsDefined is case-sensitive, so only names spelled like the enum members, for
            // example "BUSY", lead to a SetState command. "busy" sends nothing here.
            if (Enum.IsDefined(typeof(EAppState), setAppState))
            {
                var cmd = factory.Ctip2ControllerCommandsFactory.GetCallSetStateCmd();
                cmd.Param = new SetStateParam()
                {
                    AppState = (EAppState)Enum.Parse(typeof(EAppState), setAppState),
                    Id = e.Data1
                };
                cmd.Execute();
            }
        }

        /// <summary>
        /// Maps the saved SetState setting to an app state, stores it on AppUser and sends it for
        /// the given id. Setting 4 is UNAVAILABLE plus an SMS unregister. Any value outside 0 to 4
        /// sends AVAILABLE without updating AppUser.SetAppState.
        /// </summary>
        void SetStatus( string id )
        {          
            EAppState appState = EAppState.AVAILABLE;
            switch( Properties.GalroliaSettings.Default.SetState )
            {
                case 0:
                    appState = EAppState.AVAILABLE;
                    AppUser.SetAppState = EAppState.AVAILABLE.ToString();
                    break;
                case 1:
                    appState = EAppState.BUSY;
                    AppUser.SetAppState = EAppState.BUSY.ToString();
                    break;
                case 2:
                    appState = EAppState.BRB;
                    AppUser.SetAppState = EAppState.BRB.ToString();
                    break;
                case 3:
                    appState = EAppState.UNAVAILABLE;
                    AppUser.SetAppState = EAppState.UNAVAILABLE.ToString();
                    break;
                case 4:
                    SMSUnregisterReqCmd smsUnRegister = factory.Ctip2ControllerCommandsFactory.GetSMSUnregisterReqCmd();
                    smsUnRegister.Execute();
                    appState = EAppState.UNAVAILABLE;
                    AppUser.SetAppState = EAppState.UNAVAILABLE.ToString();
                    break;
            }

            SetStateCmd cmd = factory.Ctip2ControllerCommandsFactory.GetCallSetStateCmd();
            cmd.Param = new SetStateParam()
                            {
                                AppState = appState,
                                Id = id
                            };
            cmd.Execute();
        }

        /// <summary>
        /// Sends a status text with the user's current AppState and a local timestamp in yyyy-MM-dd
        /// HH:mm:ss form. With no AppState, AVAILABLE is sent. Enum.Parse throws if AppState is not
        /// exactly a member name.
        /// </summary>
        void SetStatus(string id, string status)
        {
            if (AppUser != null)
            { 
                SetStateCmd cmd = factory.Ctip2ControllerCommandsFactory.GetCallSetStateCmd();
                var state = EAppState.AVAILABLE;
                if (AppUser.AppState != null) state = (EAppState)Enum.Parse(typeof(EAppState), AppUser.AppState);
                cmd.Param = new SetStateParam()
                {
                    AppInfo = status,
                    AppState = state,
                    AppInfoTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    Id = id
               };     
                cmd.Execute();
            }
        }

        void PhoneCTIStateController_OnChangeUserStatus( object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<string, string> e )
        {
            SetStatus(AppUser.Id.ToString(),e.Data2);
        }

        void PhoneCTIStateController_OnCallRequestChange(object sender, DataEventArgs<CallRequest> e)
        {
            ServeCallRequestCmd cmd = factory.AppCommandFactory.GetServeCallRequestCmd();
            cmd.CallRequest = e.Data;
            cmd.Execute();
        }
        #endregion Ctor & Dtor

        private void DoOnCallStateChange( object sender, DataEventMultiArgs<View.GUI.GUIPhoneCTI.PhoneCTI.CallState, QualaZo.Model.ModelApi.CallsState.IRouteState> e )
        {
            ((StateControl)control).SetCallStateView( e.Data1, e.Data2 );
        }

        void control_OnChangeAvatarEvent(object sender, EventArgs e)
        {
            UpdateDatabase();
        }

        /// <summary>
        /// The mode timer is paused before the full database save is requested, so the order of the
        /// two commands is kept.
        /// </summary>
        private void UpdateDatabase()
        {
            PauseModeTimerCmd cmdPause = factory.PhoneStateCtrlCmdsFactory.GetPauseModeTimerCmd();
            cmdPause.TimerOn = true;
            cmdPause.Execute();

            UpdateDatabaseCmd updateDbCmd = factory.AppCommandFactory.GetUpdateDatabaseCmd();
            updateDbCmd.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveAll;
            updateDbCmd.Execute();
        }        

        private void control_OnSettingsEvent(object sender, EventArgs e)
        {
            // The factory result is cast with as and used without a check, so any other command
            // type fails at cmd.DialogMode with a NullReferenceException.
            ShowSettingsCmd cmd = factory.AppCommandFactory.GetShowSettings() as ShowSettingsCmd;
            cmd.DialogMode = true;
            cmd.SettingsType = SettingsType.LoginConfiguration;
            cmd.Execute();
        }

        #region Services

        private void DoOnStateChange( object sender, DataEventArgs<IBaseStateElement> e )
        {
        }

        /// <summary>
        /// EDIT queues the edit notice. Any other mode clears the whole HIGH level, which removes
        /// other HIGH messages along with the notice.
        /// </summary>
        private void DoOnModeChanged( object sender, DataEventArgs<EAppMode> e )
        {
            EAppMode newMode = e.Data;
            switch( newMode )
            {
                case EAppMode.EDIT:
                    PutData( informDataForEditMode );
                    break;
                default:
                    ResetInform( informDataForEditMode.PriorityLevel );
                    break;
            }
        }

        #endregion Services                

        private void ResetInform( EPriorityLevel withPriorityLevel )
        {
            msgQueue.Clear( withPriorityLevel );
        }

        /// <summary>
        /// Queues the data for the panel, and its MinorInfo, if any, also goes to the call window;
        /// PERMAMENT or null data clears the whole queue instead of being queued.
        /// </summary>
        public void PutData( IDisplayData data )
        {
            if( data != null && data.EDataType != EDisplayDataType.PERMAMENT )
            {
                msgQueue.Push( data );
                ShowDisplayWindowCmd cmd = factory.AppCommandFactory.GetShowDisplayWindowCmd();
                cmd.CallRequest = CallRequest.ShowCallWindow;
                cmd.ErrorText = data.MinorInfo;

                if (!String.IsNullOrEmpty(data.MinorInfo))
                    cmd.Execute();
            }
            else
            {
                CleanData();
            }
        }

        /// <summary>
        /// With a level, only that level is cleared. With none, the whole queue is emptied, which
        /// is what PutData does for PERMAMENT or null data.
        /// </summary>
        public void CleanData( EPriorityLevel? ofLevel = null )
        {
            if( ofLevel != null )
                msgQueue.Clear( (EPriorityLevel)ofLevel );
            else
                msgQueue.Clear();
        }

        #region Priority message queue

        private void InitMsgQueue()
        {
            msgQueue = new QualaZo.QualaZo_II.Tools.PriorityQueue();
            msgQueue.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler( DoOnCollectionChanged );
        }

        /// <summary>
        /// Only Add and Remove update the display, and other collection actions are ignored. Any
        /// running blink is stopped first, and the top entry from Popup is either shown as a blink
        /// or passed straight to the control.
        /// </summary>
        private void DoOnCollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
        {
            if( e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add
                || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove )
            {
                IDisplayData dataToWork = null;
                if( msgQueue.Count > 0 )
                {
                    dataToWork = (IDisplayData)msgQueue.Popup();
                    StopBlink();
                    if( dataToWork.EDataType == EDisplayDataType.BLINK )
                    {
                        StartBlink( dataToWork );
                    }
                    else
                    {
                        control.PutData( dataToWork );
                    }
                }
                else
                {
                    // When the queue is empty, null is passed to the control so that nothing stays
                    // on the panel.
                    control.PutData( dataToWork );
                }
            }
        }

        #endregion Priority message queue

        #region Blink

        private void InitBlink()
        {
            blinkTimer = new TimeoutTimer( SHOW_BLINK_FOR );
            blinkTimer.OnTimeoutElapsed += new TimeoutElapsed( blinkTimer_OnTimeoutElapsed );
        }

        /// <summary>
        /// The priority level is kept before showing, and Restart begins the timeout again for each
        /// new blink message.
        /// </summary>
        private void StartBlink( IDisplayData data )
        {
            lastPriorityLevel = data.PriorityLevel;
            control.PutData( data );
            blinkTimer.Restart();
        }

        private void StopBlink()
        {
            blinkTimer.Off();
        }

        /// <summary>
        /// On timeout the timer is switched off and every queued message of the blink's level is
        /// cleared, not only the blink message itself.
        /// </summary>
        void blinkTimer_OnTimeoutElapsed()
        {
            blinkTimer.Off();
            msgQueue.Clear( (EPriorityLevel)lastPriorityLevel );
        }

        #endregion Blink

        #region GUIController

        internal override IWPFControl GetUserControl()
        {
            return control;
        }

        #endregion

        #region IStateController service

        public void DoOnPhoneStatChange()
        {
        }

        #endregion

        #region IStateControllerElement
        /// <summary>
        /// Double dispatch: the command's VisitStateController runs with this controller, so its
        /// action is chosen by the command type.
        /// </summary>
        public void ServeStateController(AppCommand command)
        {
            command.VisitStateController(this);
        }

        /// <summary>
        /// Every event is reported as not handled.
        /// </summary>
        public bool NewEvent(Events.AbstactEvent data)
        {
            return false;
        }

        public void UpdateAppUser(AppUser appUser)
        {
            AppUser = appUser;
        }

        public void RestoreState()
        {
            ((IStateControl)control).RestoreState();
        }

        # endregion

        #region Obserwowanie stanu połączenia

        /// <summary>
        /// Clears the lack-of-connection notice by its priority level, then sends the saved default
        /// status once a user is known.
        /// </summary>
        public void DoOnReadyForCooperation( object sender, DataEventArgs<ILogInfo> arg )
        {
            if( informDataForUnknownState != null )
            {
                ResetInform( informDataForUnknownState.PriorityLevel );
            }

            if (AppUser != null)
            {
                SetStatus(AppUser.Id.ToString());
            }
        }

        /// <summary>
        /// Routed through PutData, which queues this notice until cooperation is ready again.
        /// </summary>
        public void DoOnNoLongerReadyForCooperation( object sender, EventArgs arg )
        {
            PutData( informDataForUnknownState );
        }
        #endregion

        /// <summary>
        /// Calls the StateControl handlers directly with null event args, so they open their popups
        /// as if the user had clicked.
        /// </summary>
        public void ShowStatesPopup(object sender)
        {
            ((StateControl)control).PART_AppStateImageBA_Checked(sender, null);
        }

        public void ShowCommentsPopup(object sender)
        {
            ((StateControl)control).PART_userComment_MouseLeftButtonUp(sender, null);
        }
    }
}
