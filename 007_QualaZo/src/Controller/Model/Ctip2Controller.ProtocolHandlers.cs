/*
 * Forwards events from the protocol object protocolCtip2 to this controller's public events and
 * runs the follow-up work some of them need. Most command-result handlers raise their specific
 * event with the controller as sender and then pass the same result to DoOnResult. Received SMS
 * and acknowledgements can trigger acknowledge commands built by commandFactory. Connection, error
 * and disconnect paths keep IsLogedIn and lastError current and tell ready-mode observers. The
 * Add/Remove observer methods attach interface methods to these events, and several feedback
 * events are one-shot: all their subscribers are removed after the first delivery.
 */
using System;
using System.Collections.Generic;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model {
	internal partial class Ctip2Controller : System.IDisposable, ICtip2Controller {
        #region ICtip2ControllerElement implements
        /// <summary>
        /// ProtocolCtip2 fire events
        /// </summary>
        private void protocolCtip2_OnRouteData(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Calls.IRoute> e) {
            // Route data keeps the protocol's original sender instead of substituting the
            // controller, as do OnRegisterRequest, OnDBRecordEvent, OnLogEvent and
            // OnSMSRegisterInfoReady below.
            if (OnRouteData != null) {
                this.OnRouteData(sender, e);
            }
        }

        /// <summary>
        /// A release result is surfaced as OnStopObservationResultEvent; here and in the other
        /// result handlers the specific event runs before DoOnResult, so its listeners see the
        /// result first.
        /// </summary>
        private void protocolCtip2_OnReleaseResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnStopObservationResultEvent != null) {
                this.OnStopObservationResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnDBResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnDBResultEvent != null) {
                this.OnDBResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnSyncReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnSyncReqResultEvent != null) {
                this.OnSyncReqResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnSyncReqRecordsFeedback(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.ISyncReqResult> e) {
            // Listeners get every sync batch before the contact-sync check below, and e.Data must
            // be non-null because its SyncType and ExecutionRes are read next.
            if (this.OnSyncReqRecordsFeedbackEvent != null) {
                this.OnSyncReqRecordsFeedbackEvent(this, e);
            }
            // A phone-book batch ending in RowEnd closes the contact sync.
            if (e.Data.SyncType == QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfSync.Book && e.Data.ExecutionRes.Code == QualaZo.Model.ModelApi.Communication.NACode.NO_ERROR && this.OnContactSyncEnded != null) {
                this.OnContactSyncEnded(this, EventArgs.Empty);
            }
        }

		private void protocolCtip2_OnStartRegisterSMS(object sender, EventArgs e) {
            // The SMS register command runs only when a protocol exists and the SetState setting
            // is not 4; the pending-parameter forwarding below runs in either case.
            if (protocolCtip2 != null && Properties.GalroliaSettings.Default.SetState != 4) {
                SMSRegisterReqCmd smsRegisterReqCmd = commandFactory.Ctip2ControllerCommandsFactory.GetSMSRegisterReqCmd();
                smsRegisterReqCmd.Execute();
            }
            // Pending start-up requests held on App are passed on as the parameter name, one
            // space, then the value; the call-to and XMPP values are emptied after sending so a
            // later run does not send them twice.
            if (!String.IsNullOrEmpty(QualaZo.Main.App.CALLTO_NUMBER)) {
                NamedPipesCommunication.SendParameter(QualaZo.Main.App.CALLTO_PARAM + " " + QualaZo.Main.App.CALLTO_NUMBER);
                QualaZo.Main.App.CALLTO_NUMBER = String.Empty;
            }
            if (!String.IsNullOrEmpty(QualaZo.Main.App.WRITETOXMPP_CONTACT)) {
                NamedPipesCommunication.SendParameter(QualaZo.Main.App.XMPP_PARAM + " " + QualaZo.Main.App.WRITETOXMPP_CONTACT);
                QualaZo.Main.App.WRITETOXMPP_CONTACT = String.Empty;
            }
            if (!String.IsNullOrEmpty(QualaZo.Main.App.WRITETOPHONECTI_CONTACT)) {
                NamedPipesCommunication.SendParameter(QualaZo.Main.App.SLICANIM_PARAM + " " + QualaZo.Main.App.WRITETOPHONECTI_CONTACT);
            }
            // The handler detaches itself, so it runs once per subscription; after that,
            // OnSMSRegisterInfoReady is raised with the original sender and args.
            protocolCtip2.OnStartRegisterSMS -= protocolCtip2_OnStartRegisterSMS;
            if (this.OnSMSRegisterInfoReady != null) this.OnSMSRegisterInfoReady(sender, e);
        }

		private void protocolCtip2_OnStartRegisterLamps(object sender, EventArgs e) {
            RegisterLampCmd registerLampCmd = commandFactory.Ctip2ControllerCommandsFactory.GetRegisterLampCmd();
            // Lamps are flagged as enabled in the PhoneCTI database controller before the register
            // command runs, and the handler then detaches itself so the registration happens once
            // per subscription.
            PhoneCTI.PhoneCTIDatabaseController.IsLampEnabled = true;
            registerLampCmd.Execute();
            protocolCtip2.OnStartRegisterLamps -= protocolCtip2_OnStartRegisterLamps;
        }

        private void protocolCtip2_OnRegisterLampsObserver(object sender, EventArgs e) {
            // Arms the one-shot lamp registration; each call adds another subscription, so two
            // calls before the start event make the command run twice.
            this.protocolCtip2.OnStartRegisterLamps += protocolCtip2_OnStartRegisterLamps;
        }

        private void protocolCtip2_OnAutoChangeReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.OnAutoChangeReqResultEvent != null)
            {
                this.OnAutoChangeReqResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnGetWebTokenResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnGetWebTokenResultEvent != null) {
                this.OnGetWebTokenResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

		private void protocolCtip2_OnGetSaltREQResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e)
		{
			if (this.OnGetSaltREQResult != null)
			{
				this.OnGetSaltREQResult(this, e);
			}
			this.DoOnResult(e);
		}

		private void protocolCtip2_OnChangePassResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnChangePassResultEvent != null) {
                this.OnChangePassResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

		private void protocolCtip2_OnPerformSetVOIPModeReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnPerformSetVOIPModeReqResultEvent != null) {
                this.OnPerformSetVOIPModeReqResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnChangeLangResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.OnChangeLangResultEvent != null)
            {
                this.OnChangeLangResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnSMSReceiveAckReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnSMSReceiveAckReqResultEvent != null) {
                this.OnSMSReceiveAckReqResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnSMSAcknowledgeAckReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnSMSAcknowledgeAckReqResultEvent != null) {
                this.OnSMSAcknowledgeAckReqResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnSMSRegisterReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e)
        {
            if (this.OnSMSRegisterReqCmdResultEvent != null)
            {
                this.OnSMSRegisterReqCmdResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnSMSRegisterInfoAns(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<object> e) {
            // Forwards the same Data in a new DataEventArgs rather than passing e itself on.
            if (OnSMSRegisterInfoAnsEvent != null) {
                OnSMSRegisterInfoAnsEvent(this, new QualaZo.QualaZo_II.Tools.DataEventArgs<object>(e.Data));
            }
        }

		private void protocolCtip2_OnSpeakerReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnSpeakerReqCmdResult != null) {
                this.OnSpeakerReqCmdResult(this, e);
            }
            this.DoOnResult(e);
        }

		private void protocolCtip2_OnGetPermissionReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e)
		{
			if (this.OnGetPermissionReqResult != null)
			{
				this.OnGetPermissionReqResult(this, e);
			}
			this.DoOnResult(e);
		}

		private void protocolCtip2_OnSMSSendReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnSMSSendReqResult != null) {
                this.OnSMSSendReqResult(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnSMSSendReqRecord(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<object> e) {
            if (this.OnSMSSendReqAnswer != null) {
                this.OnSMSSendReqAnswer(this, e);
            }
        }

        private void protocolCtip2_OnSendChangeReqResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnSendChangeReqResult != null) {
                this.OnSendChangeReqResult(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnSubscriberState(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.ISubscriber> e) {
            if (this.OnSubscriberStateEvent != null) {
                this.OnSubscriberStateEvent(this, e);
            }
        }

        private void protocolCtip2_OnRegisterResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnStartObservationResultEvent != null) {
                this.OnStartObservationResultEvent(this, e);
            }
            if (this.OnRegisterRequest != null) {
                this.OnRegisterRequest(sender, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnDBRecord(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.IDBResult> e) {
            if (this.OnDBRecordEvent != null) {
                this.OnDBRecordEvent(sender, e);
            }
        }

        private void protocolCtip2_OnMarkerRecord(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<Object> e) {
            // One-shot: subscribers are cleared after the first marker record even when none were
            // attached, so callers must subscribe again before each auto-change request.
            if (this.OnAutoChangeReqMarkerEvent != null) {
                this.OnAutoChangeReqMarkerEvent(this, e);
            }
            this.OnAutoChangeReqMarkerEvent = null;
        }

        private void protocolCtip2_OnTokenFeedback(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<object> e)
        {
            if (this.OnGetWebTokenFeedbackEvent != null)
            {
                this.OnGetWebTokenFeedbackEvent(this, e);
            }
            // One-shot, like OnAutoChangeReqMarker. Subscribers are cleared after the first token
            // feedback.
            this.OnGetWebTokenFeedbackEvent = null;
        }

		private void protocolCtip2_OnSaltFeedback(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<object> e)
		{
			if (this.OnGetSaltREQFeedback != null)
			{
				this.OnGetSaltREQFeedback(this, e);
			}
			// Same one-shot rule as the token feedback, so a salt listener hears only the first
			// salt feedback after it subscribes.
			this.OnGetSaltREQFeedback = null;
		}

		private void protocolCtip2_OnGetPermissionRecord(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<object> e)
		{
            if (this.OnGetPermissionReqAnswer != null)
            {
                this.OnGetPermissionReqAnswer(this, e);
            }
            // Permission answers are one-shot as well; the next answer reaches only listeners
            // added after this one.
            this.OnGetPermissionReqAnswer = null;
        }

		private void protocolCtip2_OnServicesResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnServicesResultEvent != null) {
                this.OnServicesResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        private void protocolCtip2_OnServicesState(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.IService> e) {
            if (this.OnServicesStateEvent != null) {
                this.OnServicesStateEvent(this, e);
            }
        }

        public void ForceSendSMS(QualaZo.Model.Communication.Protocols.Ctip2.SMSReceive smsToReceive)
        {
            this.protocolCtip2_OnSMSReceive(this, new QualaZo_II.Tools.DataEventArgs<object>(smsToReceive));
        }

        private void protocolCtip2_OnSMSReceive(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<object> e) {
            if (this.OnSMSReceiveEvent != null) {
                this.OnSMSReceiveEvent(this, e);
            }

            // Data that is not an SMSReceive yields null from the as cast and only notifies
            // listeners, with no acknowledgement.
            QualaZo.Model.Communication.Protocols.Ctip2.SMSReceive sms = e.Data as QualaZo.Model.Communication.Protocols.Ctip2.SMSReceive;
            if (sms != null && !sms.IsSystem) {
                if (!string.IsNullOrEmpty(sms.SMSId))
                {
                    // && binds tighter than ||, so an ack is sent when UserData is non-empty and
                    // not the displayed notice, or when the SMS is buffered. Example: buffered
                    // with empty UserData sends an ack; the displayed notice while not buffered
                    // does not.
                    if (!string.IsNullOrEmpty(sms.UserData) && sms.UserData != "<Notify>Message displayed</Notify>" || sms.Buffered)
                    {
                        QualaZo.Controller.Model.Ctip2ControllerCommands.ReceiveAckReqCmd cmd = this.commandFactory.Ctip2ControllerCommandsFactory.GetSMSReceiveAckReqCmd();
                        cmd.Param.SMSId = sms.SMSId;
                        cmd.Execute();
                    }
                }
            }
        }

        private void protocolCtip2_OnSMSAcknowledge(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<object> e) {
            if (this.OnSMSAcknowledgeEvent != null) {
                this.OnSMSAcknowledgeEvent(this, e);
            }
            if (e.Data != null) {
                QualaZo.Model.Communication.Protocols.Ctip2.SMSAck sms = e.Data as QualaZo.Model.Communication.Protocols.Ctip2.SMSAck;
                if (sms != null) {
                    // A delivery acknowledgement is itself acknowledged only when it carries an
                    // ACKId and is buffered; an unbuffered ACK just notifies listeners.
                    if (!string.IsNullOrEmpty(sms.ACKId) && sms.Buffered) {
                        QualaZo.Controller.Model.Ctip2ControllerCommands.AcknowledgeAckReqCmd cmd = this.commandFactory.Ctip2ControllerCommandsFactory.GetSMSAcknowledgeAckReqCmd();
                        cmd.Param.ACKId = sms.ACKId;
                        cmd.Execute();
                    }
                }
            }
        }

		private void protocolCtip2_OnError(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError> e) {
            // Protocol errors take the same path as other errors, so they also update lastError
            // and can drop ready mode.
            this.DoOnError(e.Data);
        }

        private void protocolCtip2_OnIdDeleted(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.IProtocolObjectId> e) {
            if (this.OnObjectDeleted != null) {
                this.OnObjectDeleted(this, e);
            }
        }

		private void protocolCtip2_OnPhoneLogResult(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult> e) {
            if (this.OnLogStreamResultEvent != null) {
                this.OnLogStreamResultEvent(this, e);
            }
            this.DoOnResult(e);
        }

        /// <summary>
        /// Fires the reeady mode.
        /// </summary>
        private void FireReadyMode(QualaZo.Model.ModelApi.Communication.Ctip2.Log.ILogInfo logInfo) {
            // Unlike FireNotLongerReadyMode, this raises the ready event without changing
            // IsLogedIn.
            if (this.OnReadyMadeState != null) {
                this.OnReadyMadeState(this, new QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.ILogInfo>(logInfo));
            }
        }

		private void protocolCtip2_OnLogTermType(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.IResTermType> e) {
            if (this.OnLogTermType != null) {
                this.OnLogTermType(this, e);
            }
        }

        private void protocolCtip2_OnLogAllowedAppType(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.IResAppType> e) {
            // The controller's own DoOnAppType handling runs before OnLogAppType listeners are
            // told.
            DoOnAppType(e.Data);
            if (this.OnLogAppType != null) {
                this.OnLogAppType(this, e);
            }
        }

        private void protocolCtip2_OnLogVoIPConf(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.IResVoIPConf> e) {
            if (this.OnLogVoIPConfEvent != null) {
                this.OnLogVoIPConfEvent(this, e);
            }
        }

		private void protocolCtip2_OnLogEvent(object sender, QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.Logs.ILogItem> e) {
            if (this.OnLogEvent != null) {
                this.OnLogEvent(sender, e);
            }
        }

        private void DoOnConnected(string host, int port) {
            // The protocol is initialised before OnConnectionOpenedStateEvent fires, so connected listeners can
            // already use it.
            this.InitProtocol();
            // The ConnectionOpened payload carries the host and port passed in by the caller.
            if (this.OnConnectionOpenedStateEvent != null) {
                this.OnConnectionOpenedStateEvent(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.ConnectionOpened>(new QualaZo.Model.ModelApi.Communication.ConnectionOpened(host, port)));
            }
        }

        private void DoOnDisconnected() {
			// A disconnect always drops ready mode first, so IsLogedIn is false by the time
			// OnConnectionClosedStateEvent listeners run.
			this.FireNotLongerReadyMode();
			if (this.OnConnectionClosedStateEvent != null) {
                this.OnConnectionClosedStateEvent(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.ConnectionClosed>(new QualaZo.Model.ModelApi.Communication.ConnectionClosed()));
            }

        }

        private void DoOnError(QualaZo.Model.ModelApi.Communication.Error.IError error) {
			// Every error is remembered as the last error, even when no OnErrorStateEvent listener is
			// attached.
			this.lastError = error;
            // Only a SocketError drops ready mode, and it does so before OnErrorStateEvent
            // listeners run; other errors leave IsLogedIn unchanged.
            if (error is QualaZo.Model.Connections.TCPIP.Error.SocketError) {
                this.FireNotLongerReadyMode();
            }
            if (this.OnErrorStateEvent != null) {
                this.OnErrorStateEvent(this, new DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>(error));
            }
        }

        private void FireNotLongerReadyMode() {
            // Runs on every call, even when already logged out, so observers may get repeated
            // not-ready notifications. The event args are null, so handlers must not read e.
            this.IsLogedIn = false;
            if (this.OnNoLongerReadyMadeState != null) {
                this.OnNoLongerReadyMadeState(this, null);
            }

        }
        #endregion ICtip2ControllerElement implements

        #region ICtip2Controller implements

        public void ServeCtip2Controller(QualaZo.Controller.Model.Ctip2ControllerCommands.ICtip2Cmd command) {
            // Double dispatch: the command calls back into this controller through its visitor
            // method, so the command chooses which controller members to use.
            command.VisitCtip2Controller(this);
        }
        #endregion //ICtip2Controller implements

        public void Dispose()
        {
            // The protocol is disposed before the connection, and null fields are skipped; the
            // fields are not cleared, so a second call reaches the same Dispose methods again.
            if (protocolCtip2 != null)
            {
                protocolCtip2.Dispose();
            }

            if (iConnection != null)
            {
                iConnection.Dispose();
            }
        }

        #region //ICtip2ControllerTimeout
        public List<IServerInfoPart> GetCtip2Version() {
            // A handshake is requested only while the version is unknown; the result is whatever
            // VersionCTIP2 holds once Handshake returns, which stays null unless it has been set
            // by then.
            if (this.VersionCTIP2 == null) {
                protocolCtip2.Handshake();
            }
            return this.VersionCTIP2;
        }

        public void SendFrame(string message) {
            // The raw frame goes straight to the connection and bypasses the protocol object.
            iConnection.SendFrame(message);
        }

        public List<IServerInfoPart> VersionCTIP2 {
            get {
                return this.versionCTIP2;
            }
            private set {
                // Every assignment raises OnVersionCtip2, including null or an unchanged list.
                this.versionCTIP2 = value;
                if (this.OnVersionCtip2 != null) {
                    this.OnVersionCtip2(this, new QualaZo.QualaZo_II.Tools.DataEventArgs<List<IServerInfoPart>>(value));
                }
            }
        }

        public event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<List<IServerInfoPart>>> OnVersionCtip2;
        #endregion //ICtip2ControllerTimeout

        #region public methods
        /// <summary>
        /// Backs IsLogedIn; it starts false, and the handlers here only ever set it to false.
        /// </summary>
        private bool isLogedIn;

        public event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnRegisterRequest;
        public event EventHandler OnSMSRegisterInfoReady;

        /// <summary>
        /// Gets the state of the log.
        /// </summary>
        public bool IsLogedIn {
            get {
                return this.isLogedIn;
            }
            private set {
                this.isLogedIn = value;
            }
        }

        public void AddSubsStateObserver(ISubsStateObserver observer) {
            // With no protocol yet the call does nothing and the observer is not stored, so it
            // stays unattached unless added again later.
            if (this.protocolCtip2 != null) {
                protocolCtip2.OnSubscriberState += observer.DoOnAltSubscriber;
            }
        }

        public void RemoveSubsStateObserver(ISubsStateObserver observer) {
            if (this.protocolCtip2 != null) {
                protocolCtip2.OnSubscriberState -= observer.DoOnAltSubscriber;
            }
        }


        /// <summary>
        /// Adds the observer.
        /// </summary>
        /// <param name="observer">The observer.</param>
        public void AddReadyMadeObserver(IReadyMadeObserver observer) {
            // Both ready-mode events are attached together; delegate removal matches by target and
            // method, so RemoveReadyMadeObserver must get the same observer instance to detach
            // both.
            this.OnReadyMadeState += observer.DoOnReadyForCooperation;
            this.OnNoLongerReadyMadeState += observer.DoOnNoLongerReadyForCooperation;
        }

        /// <summary>
        /// Removes the observer.
        /// </summary>
        /// <param name="observer">The observer.</param>
        public void RemoveReadyMadeObserver(IReadyMadeObserver observer) {
            this.OnReadyMadeState -= observer.DoOnReadyForCooperation;
            this.OnNoLongerReadyMadeState -= observer.DoOnNoLongerReadyForCooperation;
        }


        public void AddAsynCmdForProcess(ICtip2AsynCmd cmd) {
            // Async commands are held as waiting objects until RemoveAsynCmdForProcess takes them
            // out.
            this.AddWaitindObject(cmd);
        }

        public void RemoveAsynCmdForProcess(ICtip2AsynCmd cmd) {
            this.RemoveWaitingObject(cmd);
        }

        /// <summary>
        /// Adds an observer.
        /// </summary>
        /// <param name="observer">The observer.</param>
        public void AddHookOffObserver(IHookOffObserver observer) {
            this.OnHookOff += observer.DoOnHookOffChange;
        }

        /// <summary>
        /// Removes an observer.
        /// </summary>
        /// <param name="observer">The observer.</param>
        public void RemoveHookOffObserver(IHookOffObserver observer) {
            this.OnHookOff -= observer.DoOnHookOffChange;
        }

        public void AddRouteObserver(IRouteObserver observer) {
            // A route observer is tied to two events, route changes and invalid-route removal, and
            // the remove method detaches both.
            this.OnRouteData += observer.DoOnRouteChange;
            this.OnRemoveInvalidRoute += observer.DoOnRemoveInvalidRoute;
        }

        public void RemoveRouteObserver(IRouteObserver observer) {
            this.OnRouteData -= observer.DoOnRouteChange;
            this.OnRemoveInvalidRoute -= observer.DoOnRemoveInvalidRoute;
        }

        /// <summary>
        /// Performs a conference command.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <param name="commandTypes">Type of the command.</param>
        public void PerformConfCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param, QualaZo.Model.Communication.Protocols.Ctip2.Params.EConfCommandTypes commandTypes) {
            // With no protocol the conference command is dropped without any error or result
            // event.
            if (protocolCtip2 != null) {
                protocolCtip2.PerformConfCmd(param, commandTypes);
            }
        }

        public void PerformGroupCreateREQCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param) {
            // Group creation is likewise ignored when no protocol exists; results are meant to
            // arrive through OnGroupCreateREQResult.
            if (this.protocolCtip2 != null) {
                this.protocolCtip2.PerformProtocolGroupCreateReqCmd(param);
            }
        }

        public event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnGroupCreateREQResult;

        public event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<Object>> OnGroupEventFeedback;

        public void PerformGroupAddMemberREQCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param) {
            // Adding a group member follows the same rule and does nothing without a protocol.
            if (this.protocolCtip2 != null) {
                this.protocolCtip2.PerformGroupAddMemberREQCmd(param);
            }
        }


        #endregion
    }
}
