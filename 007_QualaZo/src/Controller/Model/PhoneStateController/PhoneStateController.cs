/*
 * Drives the phone side of the application through interchangeable state objects. User actions,
 * route-state notifications and protocol readiness events are forwarded to the current IBaseState,
 * which calls back into this controller to switch state, update the display or send call commands.
 * Call operations such as hold, park, transfer, dial, pick and end build CTIP2 commands from the
 * command factory. Each stores the caller's result handler in one slot per operation and forwards
 * the command result to it when it arrives. Most of these operations do nothing until a client id
 * arrives through OnIdArrive after the protocol reports it is ready, and they stop again when
 * readiness ends. An idle timer restarts on most user actions and route changes and tells the
 * state to go idle when it expires with parked or queued routes present, while a separate
 * edit-mode timer returns the application to normal mode when edit mode is left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaZo.Controller.Model.PhoneStateController
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;

    using QualaZo.Controller.Commands;
    using QualaZo.Controller.Model.PhoneStateController.States;
    using QualaZo.Controller.ViewController;
    using QualaZo.Controller.ViewController.Dialogs;
    using QualaZo.Controller.ViewController.RoutesCollectionFilters;
    using QualaZo.Main;
    using QualaZo.Model.Communication.Protocols.Ctip2;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params;
    using QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams;
    using QualaZo.Model.Communication.Protocols.Telephone.CTIP;
    using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
    using QualaZo.Model.ModelApi;
    using QualaZo.Model.ModelApi.Communication;
    using QualaZo.Model.ModelApi.Communication.Ctip2;
    using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
    using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
    using QualaZo.Model.ModelApi.CallsState;
    using QualaZo.Model.ModelApi.DisplayableData;
    using QualaZo.Properties;
    using QualaZo.QualaZo_II;
    using QualaZo.QualaZo_II.Tools;

    using SeldaRix.Data;

    using Galrolia.Localization;
    using System.Diagnostics;

    /// <summary>
    /// Represents Phone state controller
    /// </summary>
    internal class PhoneStateController : IPhoneStateController, IPhoneStateControllerElement, IPhoneStateChange, IReadyMadeObserver, IWaitingForInfo
    {
        /// <summary>
        /// Initial timeout given to the idle timer when it is created. StartTimer replaces it with
        /// the TimeOut setting every time the timer is started, so this value only applies before
        /// the first start.
        /// </summary>
        private const uint IDLE_TIMEOUT = 100000;

        /// <summary>
        /// Timeout of the edit-mode timer. When it elapses while the last mode raised is still
        /// EDIT, the controller switches back to normal mode.
        /// </summary>
        private static readonly uint TIMEUT_PERIOD = 16000;

        /// <summary>
        /// Raised from the ConnectedWith setter with the new number, null included.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnConnectedWithChange;

        public event EventHandler<DataEventArgs<IBaseStateElement>> OnStateChanged;

        public event EventHandler<DataEventArgs<ContactService>> OnActiveServiceChanged;

        public event EventHandler<DataEventArgs<EAppMode>> OnModeChanged;

        /// <summary>
        /// Last mode passed to RiseAppModeChange, and null until the first mode change. The
        /// edit-mode timeout reads it to decide whether edit mode is still active.
        /// </summary>
        private EAppMode? lastMode = null;

        /// <summary>
        /// Carries true with the comment, elements and handler when multi-select is entered. When
        /// normal or edit mode is entered it carries false with three nulls.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<bool, string, List<IMultiElement>, MultiElementsListHandler>> OnIsInMultiSelectChanged;

        public event EventHandler<DataEventArgs<Type>> OnServiceCanBeDone;

        /// <summary>
        /// Route collection fetched from the state assembler in InitOwnRouteStateObservation. Its
        /// changes restart the idle timer, and the idle timeout scans it for parked or queued
        /// routes.
        /// </summary>
        private ObservableCollection<IRouteState> queueList;

        /// <summary>
        /// Route state currently watched for property changes, kept so its handler can be detached
        /// before a new own route state is attached.
        /// </summary>
        private System.ComponentModel.INotifyPropertyChanged propchande = null;

        private TimeoutTimer editModeTimeoutTimer = null;


        /// <summary>
        /// Id received through OnIdArrive. IsReady is true only while this is set, and Park, MCID,
        /// Transfer, RingFWD and the older pick request read its Id.
        /// </summary>
        private IProtocolObjectId currUserId = null;

        /// <summary>
        /// Backing field of State. Assign through the property so the service-change subscription,
        /// validation and OnStateChanged stay in step.
        /// </summary>
        private IBaseState state = null;

        /// <summary>
        /// Creates phone state controller
        /// </summary>
        /// <param name="cFactory">command factory</param>
        public PhoneStateController(CommandFactory cFactory)
        {
            // A null factory is rejected at once because every init step below, and almost every
            // public operation, gets its commands from it.
            if (cFactory != null)
            {
                this.cFactory = cFactory;
                // The initial state is assigned through the property, so it is validated and
                // OnStateChanged is raised before any timer or observer exists.
                this.State = UnkonwnState.GetInstance(this);
                this.InitEditModeTimeOut();
                // The idle timer must exist before the observers register below, because their
                // callbacks call ResetTimer, which uses it.
                this.InitTimer();
                this.InitReadyMadeObservation();
                // After this call queueList is set, which ConnectionMustBeServed needs when the
                // idle timer elapses.
                this.InitOwnRouteStateObservation();
                this.InitStateObject();
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Create instances of all states
        /// </summary>
        private void InitStateObject()
        {
            // Calls CreateInstance once for each of the fourteen state classes. This runs after
            // the constructor has already fetched the initial UnkonwnState instance.
            NormalState.CreateInstance();
            ProceedingState.CreateInstance();
            ThreePTYState.CreateInstance();
            UnkonwnState.CreateInstance();
            WaitHandsetDown.CreateInstance();
            WaitHandsetUp.CreateInstance();
            NewCallState.CreateInstance();
            MakeCallState.CreateInstance();
            HoldOnState.CreateInstance();
            HoldedHookOffState.CreateInstance();
            EchoState.CreateInstance();
            DisconnectState.CreateInstance();
            ConnectState.CreateInstance();
            AlertingState.CreateInstance();
        }

        /// <summary>
        /// Gets current phone controller state
        /// </summary>
        public IBaseState State {
            get { return this.state; }
            private set {
                // Detaches the outgoing state's service-change handler first, so a replaced state
                // can no longer raise OnActiveServiceChanged through this controller.
                if (this.state != null) {
                    this.state.OnActiveServiceChange -= this.DoOnActiveServiceChange;
                }

                this.state = value;
                if (this.state != null) 
                {
                    // The new state is validated against this controller before it is subscribed
                    // and before listeners hear of it. A null value skips both steps, but
                    // OnStateChanged is still raised with null.
                    this.state.Validation(this);
                    this.state.OnActiveServiceChange += this.DoOnActiveServiceChange;
                }

                if (this.OnStateChanged != null) {
                    this.OnStateChanged(
                        this, new DataEventArgs<IBaseStateElement>(this.state)
                        );
                }
            }
        }
        
        
        /// <summary>
        /// Gets information about number that phone is connected with
        /// </summary>
        public string ConnectedWith
        {
            get { return this.connectedWith; }
            private set
            {
                // The value is assigned and the event raised even when the number is unchanged, so
                // listeners hear every ConnectedTo call.
                this.connectedWith = value;
                if (this.OnConnectedWithChange != null)
                {
                    this.OnConnectedWithChange(this, new DataEventArgs<string>(value));
                }
            }
        }

        #region IControllerElement Members

        /// <summary>
        /// Enter multi select mode
        /// </summary>
        /// <param name="comment">comment</param>
        /// <param name="includeElements">include elements</param>
        /// <param name="handler">handler</param>
        public void EnterMultiSelectMode(string comment, List<IMultiElement> includeElements, MultiElementsListHandler handler)
        {
            // Each mode change first restarts the idle timer, which also calls MakeAction on the
            // current state, and only then asks the state to change mode.
            this.ResetTimer();
            
            this.State.MakeModeChange(this, EAppMode.MULTI);
            
            // Records MULTI as lastMode. If an earlier edit-mode countdown elapses afterwards, it
            // sees that edit mode was left and only switches its timer off.
            this.RiseAppModeChange(EAppMode.MULTI);
            if (this.OnIsInMultiSelectChanged != null)
            {
                this.OnIsInMultiSelectChanged(this, new DataEventMultiArgs<bool, string, List<IMultiElement>, MultiElementsListHandler>(true, comment, includeElements, handler));
            }


        }

        /// <summary>
        /// Enter normal mode
        /// </summary>
        public void EnterNormalMode()
        {
            this.ResetTimer();
            
            // Entering normal mode leaves the edit-mode timer running. If it later elapses,
            // DoOnEModeTimeoutElapsed only turns it off because lastMode is no longer EDIT.
            this.State.MakeModeChange(this, EAppMode.NORMAL);
            
            this.RiseAppModeChange(EAppMode.NORMAL);
            if (this.OnIsInMultiSelectChanged != null)
            {
                this.OnIsInMultiSelectChanged(this, new DataEventMultiArgs<bool, string, List<IMultiElement>, MultiElementsListHandler>(false,null,null,null));
            }


        }

        /// <summary>
        /// Enter edit mode
        /// </summary>
        public void EnterEditMode()
        {
            this.ResetTimer();
            // Restarts the edit-mode countdown before the state changes mode, so entering edit
            // mode again while already in it pushes back the automatic return to normal mode.
            this.EditModeTimerStartCount();
            this.State.MakeModeChange(this, EAppMode.EDIT);
            
            this.RiseAppModeChange(EAppMode.EDIT);
            if (this.OnIsInMultiSelectChanged != null)
            {
                this.OnIsInMultiSelectChanged(this, new DataEventMultiArgs<bool, string, List<IMultiElement>, MultiElementsListHandler>(false, null, null, null));
            }
        }

        /// <summary>
        /// With true, the edit-mode countdown is restarted through Restart rather than resumed.
        /// With false, the timer is switched off until the next restart.
        /// </summary>
        public void PauseModeTimer(bool isTimeoutOn)
        {
            if (isTimeoutOn)
            {
                this.EditModeTimerStartCount();
            }
            else
            {
                this.EditModeTimerPouseCount();
            }
        }

        /// <summary>
        /// Confirmation action
        /// </summary>
        public void Confirm()
        {
            // As with the other user actions, the idle timer is restarted first, so the state
            // receives MakeAction before MakeConfirm.
            this.ResetTimer();
            this.State.MakeConfirm(this);
        }

        /// <summary>
        /// Cancel action
        /// </summary>
        public void Cancel()
        {
            // The state receives MakeAction from the timer reset before MakeCancel.
            this.ResetTimer();
            this.State.MakeCancel(this);
        }

        /// <summary>
        /// User select contacts phone
        /// </summary>
        /// <param name="e">user data</param>
        public void ContactPhoneSelection(Contact e) {
            this.ResetTimer();
            this.State.MakeContactSelected(this, e);
        }

        /// <summary>
        /// User select route state on display
        /// </summary>
        /// <param name="selected"></param>
        public void RoutStateSelected(QualaZo.Model.ModelApi.CallsState.IRouteState selected) {
            this.ResetTimer();
            this.State.MakeRouteStateSelected(this, selected);
        }

        /// <summary>
        /// User select route state on display
        /// </summary>
        /// <param name="selected"></param>
        public void RoutStateServiceSelected(QualaZo.Model.ModelApi.CallsState.IRouteState selected, ContactService service) {
            this.ResetTimer();
            this.State.MakeRouteStateServiceSelected(this, selected, service);
        }

        /// <summary>
        /// Route state has been removed
        /// </summary>
        /// <param name="route"></param>
        public void RouteStateRemoved(IRouteState route) {
            // Removal is forwarded without restarting the idle timer, unlike the user selections
            // around it.
            this.State.MakeRouteStateRemoved(this, route);
        }

        /// <summary>
        /// User select service from contact
        /// </summary>
        /// <param name="service">service</param>
        public void ContactServiceSelected(ContactCallOrder service) {
            this.ResetTimer();
            // The false argument is passed to MakeServiceSelected on every contact-service
            // selection from this entry point.
            this.State.MakeServiceSelected(this, service, false);
        }

        
        /// <summary>
        /// Restore previous display
        /// </summary>
        public void RestoreDisplay() {
            // Unlike the other forwarding methods in this region, this one tolerates a null State.
            if (this.State != null) {
                this.State.RestoreDisplay(this);
            }
        }
        

        #endregion

        #region IPhoneStateChange Members

        /// <summary>
        /// Called when ready made has been setuped
        /// Enables state movement
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="arg">connection info</param>
        public void DoOnReadyForCooperation(object sender, DataEventArgs<ILogInfo> arg) {
            // Tells the state the protocol is ready first. IsReady stays false until the client-id
            // answer reaches OnIdArrive, so the guarded call operations remain no-ops in between.
            this.Ctip2ReadyForCooperation(true);

            // The command reports back through IWaitingForInfo. That answer lands in OnIdArrive
            // and sets currUserId.
            var cmd = this.cFactory.GetClientIdCmd();
            cmd.WaitingForInfo = this;
            cmd.Execute();

            // Clearing prevState means GoBackState does nothing until the next ChangeState.
            this.prevState = null;
        }

        /// <summary>
        /// Called when ready made has been discontinued
        /// Block state to move
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="arg">event</param>
        public void DoOnNoLongerReadyForCooperation(object sender, EventArgs arg) {
            // The idle timer stops before the state learns the protocol is gone, so no idle
            // timeout reaches a state that is handling the disconnect.
            this.StopTimer();

            this.Ctip2ReadyForCooperation(false);
            // With the id cleared IsReady turns false, so Hold, Park, Dial and the other guarded
            // operations return without sending anything.
            this.currUserId = null;

            if (this.state != null) {
                // The field is read directly here, with its own null check, and the state is asked
                // to reset its action parameters.
                this.state.MakeResetActionParams();
            }
        }


        /// <summary>
        /// Forced state controler state change, must be consistent with specification
        /// </summary>
        /// <param name="newState"></param>
        public void ChangeState(IBaseState newState) 
        {
            // The outgoing state is remembered before the switch so GoBackState can return to it.
            // Only one level of history is kept.
            this.prevState = this.State;
            if (this.prevState != null) 
            {
                // MakeLeaveState runs while the old state is still current, and the idle timer is
                // stopped so no timeout lands during the switch.
                this.prevState.MakeLeaveState(this);
                this.StopTimer();
            }

            // The property setter moves the service-change subscription, validates the new state
            // and raises OnStateChanged, all before MakeEnterState runs.
            this.State = newState;
            if (this.State != null) 
            {
                this.State.MakeEnterState(this);
            }

            // Restarts the idle countdown and calls MakeAction on the new state after it has
            // entered.
            this.ResetTimer();
        }


        /// <summary>
        /// Force state controller back 
        /// Go back to the previous state (the most recently the one)
        /// </summary>
        public void GoBackState() 
        {
            // For example, after ChangeState from A to B, GoBackState leaves B, restores A's
            // display and re-enters A. A second GoBackState then does nothing, because prevState
            // is cleared at the end.
            if (this.prevState != null) 
            {
                this.StopTimer();
                if (this.State != null)
                {
                    this.State.MakeLeaveState(this);
                }

                this.State = this.prevState;
                if (this.State != null)
                {
                    // Unlike ChangeState, returning to a state first asks it to restore its
                    // display and only then enters it.
                    this.State.RestoreDisplay(this);
                    this.State.MakeEnterState(this);
                }

                this.ResetTimer();
                this.prevState = null;
            }
        }

        

        /// <summary>
        /// Put data for display
        /// </summary>
        /// <param name="data">data</param>
        public void PutOnDisplay(IDisplayData data)
        {
            // Without an application command factory the display data is dropped without any
            // report.
            if (this.cFactory.AppCommandFactory != null)
            {
                var cmd = this.cFactory.AppCommandFactory.GetPutOnDisplay();
                cmd.Data = data;
                cmd.Execute();
            }
        }

        /// <summary>
        /// Clean display of any phone information
        /// </summary>
        /// <param name="ofPriority">of priority</param>
        public void CleanDisplay(EPriorityLevel ofPriority)
        {
            // Sends a clean-display command for the given priority level through the application
            // command factory.
            var cmd = this.cFactory.AppCommandFactory.GetCleanDisplayCmd();
            cmd.OfLevel = ofPriority;
            cmd.Execute();
        }

        /// <summary>
        /// Indicate which number is phone connected with
        /// </summary>
        /// <param name="number">number</param>
        public void ConnectedTo(string number)
        {
            this.ConnectedWith = number;
        }

        /// <summary>
        /// Put element in multi for later use
        /// </summary>
        /// <param name="data">data</param>
        public void PutInMulti(IMultiElement data)
        {
            // Without a multi-controller command factory the element is not added and nothing is
            // reported.
            if (this.cFactory.MultiControllerCmdFactory != null)
            {
                var cmd = this.cFactory.MultiControllerCmdFactory.GetAddMultiElement();
                cmd.Element = data;
                cmd.Execute();
            }
        }

        /// <summary>
        /// Make the service hold
        /// </summary>
        public void Hold(string callReference, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            // Nothing is sent unless the client id has arrived and a call reference is given. Only
            // in that case is the handler stored.
            if (this.IsReady && callReference != null)
            {
                // Each operation has one handler slot, and a later Hold replaces it. If two holds
                // are pending, both results go to the newer handler.
                this.HoldResultHandler = resultHandler;

                var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallHoldCmd();
                cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.HoldCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnHoldResult);
                cmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.HoldParam()
                {
                    CR = callReference
                };
                cmd.Execute();
            }
        }

        /// <summary>
        /// Works the same as the overload above; the appuser argument is not read.
        /// </summary>
        public void Hold(string callReference, AppUser appuser, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            if (this.IsReady && callReference != null)
            {
                this.HoldResultHandler = resultHandler;

                var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallHoldCmd();
                cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.HoldCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnHoldResult);
                cmd.Param = new QualaZo.Model.Communication.Protocols.Ctip2.Params.HoldParam()
                {
                    CR = callReference
                };
                cmd.Execute();
            }
        }

        /// <summary>
        /// The caller's handler gets the result first. On a CmdNegativeResult a modal information
        /// dialog follows, so the handler has already run when the dialog appears.
        /// </summary>
        void cmd_OnHoldResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.HoldCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.HoldResultHandler != null)
            {
                this.HoldResultHandler(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                    );
            }

            // hold failure pop up
            if (e.Data2 as CmdNegativeResult != null)
            {
                CmdNegativeResult result = e.Data2 as CmdNegativeResult;

                IDialogControl dialog = this.cFactory.GuiDialog.GetDialogControl();

                dialog.Icon = DialogIcon.ICON_INFORMATION;
                dialog.Type = DialogType.DIALOG_OK;
                // The message joins a localized prefix with the text HumanNA.Get returns for the
                // negative result's code.
                dialog.ShowModal(I18N._("Hold command failed, reason:\n") + HumanNA.Get(result.Code), string.Empty);
            }
        }

        /// <summary>
        /// Make current service parked
        /// </summary>
        public void Park(string callReference, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            if (this.IsReady && callReference != null)
            {
                // The Id below is read from currUserId, which is non-null here because IsReady was
                // checked.
                this.ParkResultHandler = resultHandler;
                var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallParkCmd();
                cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.ParkCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnParkResult);
                cmd.Param = new ParkParam()
                {
                    Id = this.currUserId.Id,
                    CR = callReference
                };
                cmd.Execute();
            }
        }

        /// <summary>
        /// Unlike the hold result, park failures raise no dialog; the caller's handler is the only
        /// report.
        /// </summary>
        void cmd_OnParkResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.ParkCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.ParkResultHandler != null)
            {
                this.ParkResultHandler.Invoke(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                    );
            }
        }

        /// <summary>
        /// Make current service has MCID
        /// </summary>
        public void MCID(string callReference, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            // A call reference is required to proceed, but only the user id is placed in the MCID
            // parameter.
            if(this.IsReady && callReference != null)
            {
                this.MCIDResultHandler = resultHandler;
                var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallMCIDCmd();
                cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.MCIDCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnMCIDResult);
                cmd.Param = new MCIDParam()
                {
                    Id = this.currUserId.Id
                };
                cmd.Execute();
            }
        }

        void cmd_OnMCIDResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.MCIDCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e) 
        {
            if (this.MCIDResultHandler != null) 
            {
                this.MCIDResultHandler.Invoke(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                    );
            }
        }

        /// <summary>
        /// Make current service being recorded
        /// </summary>
        public void Record(ERecordingState state, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            // Record checks neither IsReady nor a call reference. The handler is stored and the
            // command is sent whatever the protocol state.
            this.RecordingResultHandler = resultHandler;

            var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallRecordingCmd();
            cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.RecordingCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnRecordingResult);
            cmd.Param = new RecordingParam()
            {
                State = state
            };
            cmd.Execute();
        }
        private void cmd_OnRecordingResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.RecordingCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.RecordingResultHandler != null)
            {
                this.RecordingResultHandler.Invoke(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                    );
            }
        }

        /// <summary>
        /// Transfer service to other user
        /// </summary>
        /// <param name="callReference">call on which the action will be executed</param>
        /// <param name="number">number to transfer to</param>
        /// <param name="holdedCallReference">Call with where the call will be hold</param>
        public void Transfer(string callReference, string holdedCallReference, string number, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            if (this.IsReady && callReference != null)
            {
                this.TransferResultHandler = resultHandler;
                var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallTransferCmd();
                cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.TransferCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnTransferCmdResult);
                // The Holded part is filled only when a second call reference is given. For
                // example, Transfer("cr1", null, "200", h) sends a transfer of cr1 to 200 with
                // Holded null.
                cmd.Param = new TransferParam()
                {
                    Id = this.currUserId.Id,
                    CR = callReference,
                    Number = number,
                    Holded = holdedCallReference != null ? new HoldedParam() { CR = holdedCallReference } : null
                };
                cmd.Execute();
            }
        }

        private void cmd_OnTransferCmdResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.TransferCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.TransferResultHandler != null)
            {
                this.TransferResultHandler.Invoke(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                    );
            }
        }

        /// <summary>
        /// Ringing on another service
        /// </summary>
        public void RingFWD(string callReference, string number, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            // Besides readiness and a call reference, ring forwarding also requires a target
            // number.
            if (this.IsReady && callReference != null && number != null)
            {
                this.RingFWDResultHandler = resultHandler;
                var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallRingFwdCmd();
                cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.RingFwdCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnRingFwdResult);
                cmd.Param = new RingFwdParam()
                {
                    Id = this.currUserId.Id,
                    CR = callReference,
                    Number = number
                };
                cmd.Execute();
            }
        }

        private void cmd_OnRingFwdResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.RingFwdCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.RingFWDResultHandler != null) {
                this.RingFWDResultHandler(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                    );
            }
        }

        /// <summary>
        /// Dial phone to number
        /// </summary>
        /// <param name="number">number to dial to</param>
        /// <param name="ownCR">call reference in our service</param>
        public void Dial(string number, string ownCR, EventHandler<DataEventArgs<ICmdResult>> resultHandler, AppUser appuser, ChannelItem channel)
        {
            // The handler is stored before the phone type is read. If the type query fails, no
            // command is sent and the handler is never called.
            if (this.IsReady && number != null)
            {
                this.DialResultHandler = resultHandler;
                var phoneType = this.GetPhoneType();
                if (phoneType.HasValue)
                {                    
                    var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallDialCmd();
                    cmd.OnResult += this.cmd_OnDialCmdResult;
                    cmd.Param = new DialParam
                    {
                        Number = number
                    };
                    //NRTYPE INIT
                    if (appuser != null)
                    {
                        // This is a case-insensitive substring test. A terminal type of "CTSoIP"
                        // lowers to text containing "cts" and so turns the speaker on as well; any
                        // other type turns it off.
                        if (appuser.TerminalType.ToLower().Contains("CTS".ToLower()))
                        {
                            cmd.Param.SpkOn = true;
                        }
                        else
                        {
                            cmd.Param.SpkOn = false;
                        }
                        // NrType starts null. It becomes Internal when any contact matches the
                        // number, and National when the first match also lists a phone equal to
                        // the number exactly; a first match holding "123" while dialling "123"
                        // gives National. An exception keeps whatever value was reached.
                        cmd.Param.NrType = default(ENumberType?);
                        try
                        {
                            var matchingContacts = appuser.GetMatchingContactsForNumber(number);
                            if (matchingContacts != null && matchingContacts.Count > 0)
                            {
                                cmd.Param.NrType = ENumberType.Internal;
                                if ((matchingContacts[0].Phones != null && matchingContacts[0].Phones.Where(p => p.Number == number).Any()))
                                {
                                    cmd.Param.NrType = ENumberType.National;
                                }
                            }
                        }
                        catch { }
                    }

                    // Line and channel are sent only when the channel carries an index, which is
                    // sent in its string form.
                    if (channel != null && channel.Index.HasValue)
                    {
                        cmd.Param.Line_Id = channel.ParentId;
                        cmd.Param.Channel = channel.Index.Value.ToString();
                    }
                    // Recorded before anything is sent, so GetLatestDialNumber returns it even
                    // when the dial later fails or is dropped in the auto-dial branch.
                    this.LastDialNumber = number;

                    // Looks for the first line connection whose carried route ends at this user,
                    // is not released, and is auto-dial or three-party. First throws when none
                    // match, and the catch leaves the value null.
                    ChannelItem singleActiveOCChannel = null;
                    if (appuser != null && appuser.AllLineConnections != null && appuser.AllLineConnections.Any())
                    {
                        try
                        {
                            singleActiveOCChannel = appuser.AllLineConnections.First(ch => (ch.CarriedObject != null) &&
                                                                                           (ch.CarriedObject is IRoute) &&
                                                                                           ((ch.CarriedObject as IRoute).Dst_Id == appuser.Id.ToString()) &&
                                                                                           (ch.CallsState != ECallState.RELEASE.ToString()) &&
                                                                                           (ch.AutoDial || ch.ThreePTY)
                                                                                          );
                        }
                        catch { }
                    }

                    // AutoDial is not assigned above. When it is true and such a channel exists,
                    // that call is ended first, and the dial command is sent only from the
                    // end-call callback.
                    if (cmd.Param.AutoDial.HasValue && cmd.Param.AutoDial.Value && singleActiveOCChannel != null)
                    {
                        var cmdEndCall = this.cFactory.Ctip2ControllerCommandsFactory.GetCallCallEndCmd();
                        cmdEndCall.OnResult += (parksender, data) =>
                        {
                            var err = data.Data2 as QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult;
                            // The dial goes out when the end-call returns a positive result, or a
                            // negative one carrying NO_ERROR. Any other negative result drops the
                            // dial, and DialResultHandler is not called for it.
                            if ((err != null && err.Code == QualaZo.Model.ModelApi.Communication.NACode.NO_ERROR) ||
                                (data.Data2 is QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdPositiveResult))
                            {
                                cmd.Execute();
                            }
                        };
                        cmdEndCall.Param = new CallEndParam()
                        {
                            CR = singleActiveOCChannel.ActualCR,
                            RelCause = ERelCause.normal
                        };
                        cmdEndCall.Execute();
                    }
                    else
                    {
                        cmd.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the result to whichever handler the latest Dial stored.
        /// </summary>
        void cmd_OnDialCmdResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.DialCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.DialResultHandler != null)
            {
                this.DialResultHandler(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                );
            }
        }

        /// <summary>
        ///  Pick user up
        /// </summary>
        /// <param name="ownCR">own CR</param>
        public void Pick(string ownCR, EventHandler<DataEventArgs<ICmdResult>> resultHandler, EPickType pickType, string holdedCR)
        {
            // Picking up requires readiness, an own call reference and a readable phone type. The
            // type's value is used only in the newer request branch.
            if (this.IsReady && ownCR != null)
            {
                var phoneType = this.GetPhoneType();
                if (phoneType.HasValue) 
                {
                    // The older unhold request always carries HOOKOFF, and holdedCR is wrapped in
                    // a HoldedParam even when it is null.
                    var obPhoneType = EPhoneType.HOOKOFF; //always hook off, since it's pickup.
                    var holdedParam = new HoldedParam() { CR = holdedCR };
                    
                    var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallRetrieveReqCmd();
                    this.PickResultHandler = resultHandler;

                    // Both version strings are parsed with the invariant culture, so "3.2" means
                    // 3.2 whatever the system locale. A string that does not parse makes
                    // double.Parse throw out of Pick. At or above the application's version a
                    // retrieve request is built; below it, an unhold request is built.
                    if (double.Parse(ProtocolCtip2.PBXProtocolVersion, System.Globalization.CultureInfo.InvariantCulture) >= double.Parse(App.CTIP_PROTOCOL_VERSION, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        cmd.OnResult += cmd_OnPickCmdResult;
                        cmd.Param = new RetrieveREQParam()
                        {
                            CR = ownCR
                        };
                        // From PBX version 3.2 the speaker choice goes in SpkAuto with SpkOn null;
                        // below 3.2 it goes in SpkOn with SpkAuto null. Either way it is true only
                        // for a CTS terminal while the VOIP setting is off, so a CTSoIP terminal
                        // gets false.
                        if (double.Parse(ProtocolCtip2.PBXProtocolVersion, System.Globalization.CultureInfo.InvariantCulture) >= 3.2)
                        {
                            (cmd.Param as RetrieveREQParam).SpkAuto = (phoneType.Value == ETerminalType.CTS && !GalroliaSettings.Default.IsUsingVOIP);
                            (cmd.Param as RetrieveREQParam).SpkOn = null;
                        }
                        else
                        {
                            (cmd.Param as RetrieveREQParam).SpkOn = (phoneType.Value == ETerminalType.CTS && !GalroliaSettings.Default.IsUsingVOIP);
                            (cmd.Param as RetrieveREQParam).SpkAuto = null;
                        }
                    }
                    else
                    {
                        cmd.OnResult += cmd_OnPickCmdResult;
                        cmd.Param = new UnHoldREQParam()
                        {
                            Id = this.currUserId.Id,
                            CR = ownCR,
                            PhoneType = obPhoneType,
                            Holded = holdedParam
                        };
                    }
                    cmd.Execute();
                }
            }
        }

        /// <summary>
        /// Two overloads exist, one for the RetrieveReqCmd result and one for the UnHoldCmd result.
        /// Both forward the result to the stored pick handler.
        /// </summary>
        void cmd_OnPickCmdResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.RetrieveReqCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.PickResultHandler != null) {
                this.PickResultHandler(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                );
            }
        }

        void cmd_OnPickCmdResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.UnHoldCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.PickResultHandler != null) {
                this.PickResultHandler(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                );
            }
        }

        /// <summary>
        /// Each operation keeps one result handler, replaced on the next request and read when a
        /// result arrives. They are never cleared here, so a late result still reaches the last
        /// handler stored.
        /// </summary>
        private EventHandler<DataEventArgs<ICmdResult>> PickResultHandler { get; set; }
        private EventHandler<DataEventArgs<ICmdResult>> HoldResultHandler { get; set; }
        private EventHandler<DataEventArgs<ICmdResult>> ParkResultHandler { get; set; }
        private EventHandler<DataEventArgs<ICmdResult>> MCIDResultHandler { get; set; }
        private EventHandler<DataEventArgs<ICmdResult>> RecordingResultHandler { get; set; }
        private EventHandler<DataEventArgs<ICmdResult>> TransferResultHandler { get; set; }
        private EventHandler<DataEventArgs<ICmdResult>> RingFWDResultHandler { get; set; }
        private EventHandler<DataEventArgs<ICmdResult>> DialResultHandler { get; set; }



        /// <summary>
        /// End current call
        /// </summary>
        public void EndCall(string callReference, ERelCause? reason, string number, EventHandler<DataEventArgs<ICmdResult>> resultHandler)
        {
            // Only IsReady is checked. A null call reference, reason or number is passed into the
            // parameter as given.
            if (this.IsReady)
            {
                this.EndCallResultHandler = resultHandler;
                var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetCallCallEndCmd();
                cmd.OnResult += new EventHandler<QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.CallEndCmd, QualaZo.Model.ModelApi.Communication.ICmdResult>>(cmd_OnCallEndCmdResult);
                cmd.Param = new CallEndParam()
                {
                    CR = callReference,
                    RelCause = reason,
                    Number = number
                };
                cmd.Execute();
            }
        }

        void cmd_OnCallEndCmdResult(object sender, QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.Calls.CallEndCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.EndCallResultHandler != null) {
                this.EndCallResultHandler.Invoke(
                    this,
                    new DataEventArgs<ICmdResult>(e.Data2)
                );
            }
        }

        /// <summary>
        /// Result handler slot for EndCall, following the same single-slot rule as the handlers
        /// above.
        /// </summary>
        private EventHandler<DataEventArgs<ICmdResult>> EndCallResultHandler { get; set; }

        /// <summary>
        /// Handset has been moved
        /// </summary>
        /// <param name="p">true if handset goes down, elsewhere (up) false</param>
        public void HandsetUp(Boolean p)
        {
            // Same as the two-argument form, with no detail text on any prompt.
            this.HandsetUp(p, null);
        }

        /// <summary>
        /// Handset has been moved
        /// </summary>
        /// <param name="p">true if handset goes down, elsewhere (up) false</param>
        /// <param name="detail">detail for action to handset</param>
        public void HandsetUp(Boolean p, string detail)
        {
            // When not ready nothing happens, not even a prompt.
            if (this.IsReady) {
                if (this.HasManagablePhone()) {
                    // Only a manageable phone with AutoPhone on gets a speaker command; every
                    // other case shows an on-screen prompt. These are the cases
                    // RequireManualHandset reports as manual.
                    if (QualaZo.Properties.GalroliaSettings.Default.AutoPhone == true) {
                        var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetSpeakerReqCmd();

                        // True turns the speaker On and false turns it Off. In the prompt branches
                        // below, true likewise shows the pick-up prompt.
                        cmd.Param.OnOff = p ?
                                QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams.EOnOff.On : // Handset UP
                                QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams.EOnOff.Off; // Handset DOWN

                        cmd.OnResult += cmdPick_OnResult;
                        cmd.Execute();
                    }
                    else {
                        if (p)
                        {
                            this.AskToPickUpPhone(detail);
                        }
                        else
                        {
                            this.AskToLayDownPhone(detail);
                        }
                    }
                }
                else {
                    if (p) {
                        this.AskToPickUpPhone(detail);
                    }
                    else {
                        this.AskToLayDownPhone(detail);
                    }
                }
            }
        }


        void cmdPick_OnResult(
            object sender,
            QualaZo.QualaZo_II.Tools.DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.ISpeakerReqCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> e) {

            // The test is on the command result in e.Data2, so this branch runs only when the
            // result implements ICmdNegativeResult.
            if (e.Data2 is ICmdNegativeResult) {
                // After a failed speaker request the user gets a manual prompt based on the
                // requested switch: a failed On shows the lay-down prompt and a failed Off shows
                // the pick-up prompt.
                if (e.Data1 != null) {
                    var speakerCmd = e.Data1 as QualaZo.Controller.Model.Ctip2ControllerCommands.SpeakerReqCmd;

                    if (speakerCmd.Param != null && speakerCmd.Param.OnOff != null) {
                        if (speakerCmd.Param.OnOff == QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams.EOnOff.On) {
                            this.AskToLayDownPhone(null);
                        }
                        else {
                            this.AskToPickUpPhone(null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ask user to pick phone up
        /// </summary>
        private void AskToPickUpPhone(string detail)
        {
            // Shown at VERYLOW priority with SupportInfo highlighted. The detail text, possibly
            // null, becomes BaseInfo.
            IDisplayData data = new DisplayData() {
                BaseInfo = detail,
                SupportInfo = I18N._("Pick the handset up"),
                HighlightProperty = "SupportInfo",
                EDataType= EDisplayDataType.NORMAL,
                PriorityLevel = EPriorityLevel.VERYLOW
            };


            this.PutOnDisplay(data);
        }

        /// <summary>
        /// Ask user to put phone down
        /// </summary>
        private void AskToLayDownPhone(string detail)
        {
            IDisplayData data = new DisplayData
                                    {
                                        BaseInfo = detail,
                                        SupportInfo = I18N._("Pick the handset down"),
                                        HighlightProperty = "SupportInfo",
                                        EDataType = EDisplayDataType.NORMAL,
                                        PriorityLevel = EPriorityLevel.VERYLOW
                                    };
            // Goes through PutOnDisplay, so the prompt is dropped when no application command
            // factory exists.
            this.PutOnDisplay(data);
        }


        /// <summary>
        /// Make bell
        /// </summary>
        /// <param name="p">true for ringing</param>
        public void MakeBell(Boolean p)
        {
            // Forwards the flag to the timeout bell command: true to ring, false to stop.
            var cmd = this.cFactory.GetTiemoutBellCmd();
            cmd.On = p;
            cmd.Execute();
        }

        /// <summary>
        /// Rertrieve information witch TerminalType has user login in
        /// </summary>
        /// <returns>type or null if there is problem</returns>
        private ETerminalType? GetPhoneType()
        {
            // Stays null when the command's Execute returns false. Dial and Pick then send
            // nothing, and HasManagablePhone returns false.
            ETerminalType? type = null;
            var cmd = this.cFactory.GetPhoneTypeCmd();
            if (cmd.Execute())
            {
                type = cmd.Type;
            }
            return type;
        }


        public Boolean HasManagablePhone()
        {
            var res = false;
            
            if (this.IsReady)
            {
                var type = this.GetPhoneType();
                if (type != null)
                {
                    // Only CTS and CTSoIP terminals count as manageable, and only while the
                    // controller is ready.
                    res = (type == ETerminalType.CTS || type == ETerminalType.CTSoIP);
                }
            }

            return res;
        }

        public bool RequireManualHandset()
        {
            var res = false;
            // True when the handset has to be moved by hand, meaning no manageable phone or
            // AutoPhone off. This mirrors the branch choice in HandsetUp; it is also true while
            // not ready, because HasManagablePhone is then false.
            if (this.HasManagablePhone() == false || QualaZo.Properties.GalroliaSettings.Default.AutoPhone == false)
            {
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Notify that service can be done
        /// </summary>
        /// <param name="typeOfService">type of service</param>
        public void ServiceCanBeDone(Type typeOfService) {
            // The service type is passed to listeners unchanged; with no listener nothing happens.
            if (this.OnServiceCanBeDone != null) {
                this.OnServiceCanBeDone(
                    this,
                    new DataEventArgs<Type>(typeOfService)
                );
            }
        }

        public string GetLatestDialNumber()
        {
            // Returns the number recorded by the latest Dial, or null until a Dial has got that
            // far.
            return this.LastDialNumber;
        }

        #endregion

        public void ServePhoneStateController(Commands.IPhoneStateCtrlCmd cmd)
        {
            // Visitor entry point: the command acts on this controller by being handed it.
            cmd.VisitPhoneStateController(this);
        }






        public void OnIdArrive(IClientInfo info)
        {
            // The only place currUserId is set, and from here IsReady is true. If info.Id is null
            // the controller stays not ready.
            this.currUserId = info.Id;
        }

        /// <summary>
        /// Handle when active service has change
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">data</param>
        private void DoOnActiveServiceChange(object sender, DataEventArgs<ContactService> e) {
            // Re-raised with this controller as the sender, so listeners need not track which
            // state object is current.
            if (this.OnActiveServiceChanged != null) {
                this.OnActiveServiceChanged(this, e);
            }
        }

        private void RiseAppModeChange(EAppMode newMode)
        {
            // lastMode is updated even when no listener is subscribed, because the edit-mode
            // timeout relies on it.
            this.lastMode = newMode;
            if (this.OnModeChanged != null)
            {
                this.OnModeChanged(
                    this, new DataEventArgs<EAppMode>(newMode)
                );
            }
        }

        private void InitOwnRouteStateObservation() {
            // Registers three route-state callbacks with the state assembler. A failed
            // registration aborts construction with an exception.
            var cmd = this.cFactory.StateAssemblerCommandFactory.GetAddOwnRouteStateObserver();
            cmd.OwnHandler = this.DoOnOwnRouteState;
            cmd.HoldedHandler = this.DoOnHoldedRouteState;
            cmd.EndCallHandler = this.DoOnRouteStateRemoved;

            if (cmd.Execute() == false) {
                throw new Exception("PhoneStateController.InitOwnRouteStateObservation");
            }

            var cmd2 = this.cFactory.StateAssemblerCommandFactory.GetGetServiceCmd();
            var res = cmd2.Execute();
            // A failed fetch is reported through Trace.Assert rather than an exception, and
            // Collection is still assigned below.
            Trace.Assert(res, "unable to fetch route collection!");

            this.queueList = cmd2.Collection;

            // Any add, removal or reset in the route collection counts as activity and restarts
            // the idle timer.
            queueList.CollectionChanged += new NotifyCollectionChangedEventHandler(queueList_CollectionChanged);
        }

        void queueList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ResetTimer();
        }

        /// <summary>
        /// Handle when own route state changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void DoOnOwnRouteState(object sender, DataEventArgs<IRouteState> e) {
            // The timer restart, which also calls MakeAction, happens before the state is told
            // about the new own route.
            this.ResetTimer();

            if (this.propchande != null) {
                // The old subscription is removed before the state is informed, so property
                // changes of the replaced route no longer reach the state.
                this.propchande.PropertyChanged -= this.DoOnOwnRouteStatePropertyChanged;
            }

            this.State.MakeOwnRouteState(this, e.Data);

            // When e.Data is null, propchande keeps the previous object but its handler is already
            // removed. The next call removes it again without effect.
            if (e.Data != null) {
                this.propchande = e.Data as System.ComponentModel.INotifyPropertyChanged;
                this.propchande.PropertyChanged += this.DoOnOwnRouteStatePropertyChanged;
            }
        }

        /// <summary>
        /// Handle when own route state has any property changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">property data</param>
        private void DoOnOwnRouteStatePropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.ResetTimer();
            // Only the name of the changed property is passed to the state, after the idle timer
            // restart.
            this.State.MakeOwnRouteStatePropChanged(this, e.PropertyName);
        }

        private void InitReadyMadeObservation() {
            // Registers this controller as the ready-made observer. A failed registration aborts
            // construction with an exception.
            var cmd = this.cFactory.Ctip2ControllerCommandsFactory.GetAddReadyModeObserverCmd();
            cmd.ReadyMadeObserver = this;
            if (cmd.Execute() == false) {
                throw new Exception("PhoneStateController.InitReadyMadeObservation");
            }
        }

        /// <summary>
        /// Handle when holded route state has changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void DoOnHoldedRouteState(object sender, DataEventArgs<IRouteState> e) {
            this.ResetTimer();
            // Held route changes count as activity and restart the idle timer, unlike route
            // removal.
            this.State.MakeHoldedRouteState(this, e.Data);
        }

        /// <summary>
        /// Handle when route state has been removed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        private void DoOnRouteStateRemoved(object sender, DataEventArgs<IRouteState> e) {
            // Removal checks State for null and does not restart the idle timer.
            if (this.State != null) {
                this.State.MakeRouteStateRemoved(this, e.Data);
            }
        }

        private void Ctip2ReadyForCooperation(bool isReady)
        {
            // Forwards the readiness change to the current state, dereferencing State without a
            // null check.
            this.State.MakeProtocolReady(this, isReady);
        }

        /// <summary>
        /// Readiness depends only on having a client id. A protocol ready notification alone does
        /// not make this true.
        /// </summary>
        private bool IsReady { get { return (this.currUserId != null); } }

        protected string LastDialNumber { get; set; }


        private void InitEditModeTimeOut()
        {
            // Switched off straight after creation, so the countdown begins only on entering edit
            // mode or on PauseModeTimer(true).
            this.editModeTimeoutTimer = new TimeoutTimer(TIMEUT_PERIOD);
            this.editModeTimeoutTimer.Off();
            this.editModeTimeoutTimer.OnTimeoutElapsed += new TimeoutElapsed(this.DoOnEModeTimeoutElapsed);
        }

        private void EditModeTimerStartCount()
        {
            if (this.editModeTimeoutTimer != null)
            {
                this.editModeTimeoutTimer.Restart();
            }
        }

        private void EditModeTimerPouseCount()
        {
            if (this.editModeTimeoutTimer != null)
            {
                this.editModeTimeoutTimer.Off();
            }
        }

        private void DoOnEModeTimeoutElapsed()
        {
            // Turned off first so it does not elapse again. Normal mode is entered only if the
            // last mode raised is still EDIT; after edit then multi, a timeout just stops the
            // timer.
            this.editModeTimeoutTimer.Off();
            if (this.State != null && this.lastMode != null && this.lastMode.Value.Equals(EAppMode.EDIT))
            {
                // EnterNormalMode restarts the idle timer and raises the mode events just as when
                // normal mode is chosen directly.
                this.EnterNormalMode();
            }
        }

        /// <summary>
        /// One-level history for GoBackState. ChangeState sets it, and GoBackState and
        /// DoOnReadyForCooperation clear it.
        /// </summary>
        private IBaseState prevState = null;

        private string connectedWith = null;

        private CommandFactory cFactory = null;

        #region Timer External
        private TimeoutTimer ildeTimer = null;
        #endregion

        #region Idle state

        /// <summary>
        /// Start timer
        /// </summary>
        private void InitTimer()
        {
            this.ildeTimer = new TimeoutTimer(IDLE_TIMEOUT);
            // The timeout handler is attached once here; the timer is started and stopped later
            // through StartTimer and StopTimer.
            this.ildeTimer.OnTimeoutElapsed += new TimeoutElapsed(this.ildeTimer_OnTimeoutElapsed);
        }

        /// <summary>
        /// Handle after timeout
        /// </summary>
        private void ildeTimer_OnTimeoutElapsed()
        {
            if (this.State != null)
            {
                // The state is told to go idle only when the route list holds a parked or queued
                // entry. Otherwise the timeout just stops the timer.
                if (this.ConnectionMustBeServed() == true)
                {
                    this.State.MakeIdle(this);
                }
            }
            // Stopped either way and restarted only by the next ResetTimer, so a quiet period
            // produces at most one idle notification.
            this.StopTimer();
        }

        /// <summary>
        /// Whether or not all connections are operated 
        /// </summary>
        /// <returns></returns>
        private bool ConnectionMustBeServed()
        {
            // Returns true as soon as one route in queueList passes either filter, and false for
            // an empty list. With one parked route among ten, the loop stops at that route.
            bool result = false;
            var filterQueued = new RouteStateQueueFilter();
            var filterParked = new RouteStateParkedFilter();

            foreach(QualaZo.Model.ModelApi.CallsState.IRouteState rs in this.queueList)
            {
                if (filterParked.FilterItem(rs) == true || filterQueued.FilterItem(rs) == true)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

       
        /// <summary>
        /// Reset timer to count values again
        /// </summary>
        private void ResetTimer()
        {
            // Stopping then starting gives a fresh countdown, and MakeAction then lets the current
            // state react to the activity.
            this.StopTimer();
            this.StartTimer();
            if (this.State != null)
            {
                this.State.MakeAction(this);
            }
        }

        /// <summary>
        /// Start timer to count
        /// </summary>
        private void StartTimer()
        {
            // The TimeOut setting is read on every start, so a changed setting takes effect at the
            // next reset.
            this.ildeTimer.SetTimeout(QualaZo.Properties.GalroliaSettings.Default.TimeOut);
            this.ildeTimer.On();
        }

        /// <summary>
        /// Stop timer - don't count
        /// </summary>
        private void StopTimer()
        {
            this.ildeTimer.Off();
        }
        #endregion
    }
}
