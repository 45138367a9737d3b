/*
 * Connects the Ctip2 request objects to this protocol and relays what they report. Each Init
 * method builds one request object over the shared parsingManager, framewriter and blocker, then
 * subscribes the handlers below, so a handler runs only after its Init method has been called.
 * Every request's error goes through FireError. Most command answers are re-raised on this
 * protocol's events with the request object still as sender, while record, salt, token,
 * register-info and register answers use this protocol as sender. The stream's version handler
 * checks the server's Ctip2 version, sets CorrectProtocolVersion, and either raises
 * OnHandshakeResult or logs a version error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QualaZo.QualaZo_II.Tools;
using System.Timers;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Error;
using Galrolia.Localization;
using QualaZo.Main;
using QualaZo.Model.Connections.TCPIP.Error;
using System.Globalization;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal partial class ProtocolCtip2 :
        IProtocolCtip2, IProtocolAuthorization,IProtocolDb,IProtocolSyncReq,IProtocolStatus,IProtocolCall,IProtocolHistoryClr,IProtocolAutoChangeReq,
        IProtocolGetPermissionReq,IProtocolGetWebToken,IProtocolAuthorizationEvents, IProtocolDBEvents, IProtocolStatusEvents, IProtocolGetSaltREQ, IProtocolAutoChangeReqEvents,
        IProtocolSendChangeReq, IProtocolSMSSendReq, IProtocolGetWebTokenEvents, IProtocolChangeLang, IProtocolGetSaltEvents, IProtocolGetPermissionReqEvents,
        IProtocolSMSSendReqEvents, IProtocolChangePass, IProtocolSMSReceiveAckReq, IProtocolSMSRegisterReq, IProtocolSMSAcknowledgeAckReq, IProtocolSpeakerReq,
        IProtocolGroupHandleReq, IProtocolCallEvents,IProtocolSMSObserver, IProtocolService, IProtocolConferences, IProtocolTerm, IDisposable
    {      
        /// <summary>
        /// Each of the two record events is checked on its own: a record is forwarded only when
        /// that event has subscribers and no sync request is being served; otherwise ChangeOccured
        /// is set so the change is noted rather than delivered. For example, with OnMarkerRecord
        /// subscribed, OnMarkerRecordBook unsubscribed and ServingSyncReq false, the record goes to
        /// OnMarkerRecord and ChangeOccured still becomes true.
        /// </summary>
        void autochangeReq_OnRecord(object sender, DataEventArgs<object> e)
        {
            if (OnMarkerRecord != null && !ServingSyncReq)
                OnMarkerRecord(this, (DataEventArgs<object>)e);
            else
                ChangeOccured = true;
            // This is a second, separate event for the same record. It follows the same sync rule
            // as OnMarkerRecord above.
            if(OnMarkerRecordBook!=null && !ServingSyncReq)
                OnMarkerRecordBook(this, (DataEventArgs<object>)e);
            else
                ChangeOccured = true;
            
        }

        /// <summary>
        /// Auto-change errors share the protocol-wide error path, like every other request in this
        /// file.
        /// </summary>
        void autochangeReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        /// <summary>
        /// The answer keeps the auto-change request as sender instead of this protocol, unlike the
        /// record relay above.
        /// </summary>
        void autochangeReq_OnAutoChangeReqAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onAutoChangeReqResult != null)
                onAutoChangeReqResult(sender, e);
        }

        /// <summary>
        /// The salt request shares the parser, frame writer and blocker with every other request
        /// built here, so all of them read from and write to the same connection pipeline. Three
        /// events are wired: the command answer, errors and the salt value itself.
        /// </summary>
        void InitGetSaltReq()
        {
            getSaltReq = new GetSalt(this.parsingManager, this.framewriter, this.blocker);

            getSaltReq.OnGetSaltREQAnswer += new EventHandler<DataEventArgs<ICmdResult>>(getSaltReq_OnGetSaltREQAnswer);
            getSaltReq.OnError += new EventHandler<DataEventArgs<IError>>(getSaltReq_OnError);
            getSaltReq.OnSalt += new EventHandler<DataEventArgs<object>>(getSaltReq_OnSalt);
        }

        /// <summary>
        /// Salt values are raised with this protocol as the sender. The salt answer itself goes out
        /// on OnGetSaltREQResult.
        /// </summary>
        void getSaltReq_OnSalt(object sender, DataEventArgs<object> e)
        {
            if (OnSaltFeedback != null)
                OnSaltFeedback(this, e);
        }

        void getSaltReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }
        
        /// <summary>
        /// Passes the original sender through, so subscribers of OnGetSaltREQResult see the GetSalt
        /// object, not this protocol.
        /// </summary>
        void getSaltReq_OnGetSaltREQAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnGetSaltREQResult != null)
                OnGetSaltREQResult(sender, e);
        }
        /// <summary>
        /// Wired like the salt request: one event for the command answer, one for the token payload
        /// and one for errors.
        /// </summary>
        void InitGetWebToken()
        {
            getWebToken = new GetWebToken(parsingManager, framewriter, blocker);

            getWebToken.OnGetWebTokenAnswer += new EventHandler<DataEventArgs<ICmdResult>>(getWebToken_OnGetWebTokenAnswer);
            getWebToken.OnToken += new EventHandler<DataEventArgs<object>>(getWebToken_OnToken);
            getWebToken.OnError += new EventHandler<DataEventArgs<IError>>(getWebToken_OnError);
        }

        void getWebToken_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        /// <summary>
        /// Token values are raised with this protocol as the sender. The command result goes
        /// separately to OnGetWebTokenResult.
        /// </summary>
        void getWebToken_OnToken(object sender, DataEventArgs<object> e)
        {
            if (OnTokenFeedback != null)
                OnTokenFeedback(this, e);
        }
        /// <summary>
        /// Keeps the GetWebToken object as sender, unlike getWebToken_OnToken, which raises with
        /// this protocol.
        /// </summary>
        void getWebToken_OnGetWebTokenAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnGetWebTokenResult != null)
                OnGetWebTokenResult(sender, e);
        }

        /// <summary>
        /// Only the answer and error events are wired; no payload event is subscribed for password
        /// changes.
        /// </summary>
        void InitChangePass()
        {
            changePass = new ChangePass(parsingManager, framewriter, blocker);
            changePass.OnChangePassAnswer += new System.EventHandler<DataEventArgs<ICmdResult>>(changePass_OnChangePassAnswer);
            changePass.OnError += new System.EventHandler<DataEventArgs<IError>>(changePass_OnError);
        }

        void changePass_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void changePass_OnChangePassAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnChangePassResult != null)
                OnChangePassResult(sender, e);
        }

        /// <summary>
        /// The answer of the VoIP mode request is re-raised on OnPerformSetVOIPModeReqResult.
        /// </summary>
        void InitSetVoIPMode()
        {
            setVoIPMode = new SetVOIPMode(parsingManager, framewriter, blocker);
            setVoIPMode.OnSetVoIPModeAnswer += new System.EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>>(setVoIPMode_OnSetVoIPModeAnswer);
            setVoIPMode.OnError += new System.EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Error.IError>>(setVoIPMode_OnError);
        }

        void setVoIPMode_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void setVoIPMode_OnSetVoIPModeAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnPerformSetVOIPModeReqResult != null)
                OnPerformSetVOIPModeReqResult(sender, e);
        }
 	
        /// <summary>
        /// The language change request reports only a command answer and errors.
        /// </summary>
        void InitChangeLang()
        {
            changeLang = new ChangeLang(parsingManager, framewriter, blocker);
            changeLang.OnChangeLangAnswer += new System.EventHandler<DataEventArgs<ICmdResult>>(changeLang_OnChangeLangAnswer);
            changeLang.OnError += new System.EventHandler<DataEventArgs<IError>>(changeLang_OnError);
        }

        void changeLang_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void changeLang_OnChangeLangAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnChangeLangResult != null)
                OnChangeLangResult(sender, e);
        }

        /// <summary>
        /// The SMS receive-ack request reports its result on OnSMSReceiveAckReq, which is relayed
        /// to OnSMSReceiveAckReqResult.
        /// </summary>
        void InitReceiveAck()
        {
            receiveAck = new SMSReceiveAckReq(parsingManager, framewriter, blocker);
            receiveAck.OnSMSReceiveAckReq += new System.EventHandler<DataEventArgs<ICmdResult>>(receiveAck_OnSMSReceiveAckReq);
            receiveAck.OnError += new System.EventHandler<DataEventArgs<IError>>(receiveAck_OnError);
        }

        void receiveAck_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void receiveAck_OnSMSReceiveAckReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnSMSReceiveAckReqResult != null)
                OnSMSReceiveAckReqResult(sender, e);
        }
        
        /// <summary>
        /// Same wiring as the receive-ack request, for the acknowledge-ack command.
        /// </summary>
        void InitAcknowledgeAck()
        {
            ackAck = new SMSAcknowledgeAckReq(parsingManager, framewriter, blocker);
            ackAck.OnSMSAcknowledgeAckReq += new System.EventHandler<DataEventArgs<ICmdResult>>(ackAck_OnSMSAcknowledgeAckReq);
            ackAck.OnError += new System.EventHandler<DataEventArgs<IError>>(ackAck_OnError);
        }

        void ackAck_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void ackAck_OnSMSAcknowledgeAckReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnSMSAcknowledgeAckReqResult != null)
                OnSMSAcknowledgeAckReqResult(sender, e);
        }

        /// <summary>
        /// The speaker request's OnSpeakerReq event is handled by speakerReq_OnSpeakerReqResult,
        /// which re-raises it on OnSpeakerReqResult.
        /// </summary>
        void InitSpeakerReq()
        {
            speakerReq = new SpeakerReq(parsingManager, framewriter, blocker);
            speakerReq.OnSpeakerReq += new System.EventHandler<DataEventArgs<ICmdResult>>(speakerReq_OnSpeakerReqResult);
            speakerReq.OnError += new System.EventHandler<DataEventArgs<IError>>(speakerReq_OnError);
        }

        void speakerReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void speakerReq_OnSpeakerReqResult(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnSpeakerReqResult != null)
                OnSpeakerReqResult(sender, e);
        }

        /// <summary>
        /// Besides the command answer and errors, the SMS register request also delivers info
        /// answers, which are relayed separately to OnSMSRegisterInfoAns.
        /// </summary>
        void InitRegisterReq()
        {
            registerReq = new SMSRegisterReq(parsingManager, framewriter, blocker);
            registerReq.OnSMSRegisterReq += new System.EventHandler<DataEventArgs<ICmdResult>>(registerReq_OnSMSRegisterReq);
            registerReq.OnSMSRegisterInfoAns += new System.EventHandler<DataEventArgs<object>>(registerReq_OnSMSRegisterInfoAns);
            registerReq.OnError += new System.EventHandler<DataEventArgs<IError>>(registerReq_OnError);
        }

        /// <summary>
        /// Only e.Data is carried over: the payload is wrapped in a new DataEventArgs and raised
        /// with this protocol as sender.
        /// </summary>
        void registerReq_OnSMSRegisterInfoAns(object sender, DataEventArgs<object> e)
        {
            if (OnSMSRegisterInfoAns != null)
                OnSMSRegisterInfoAns(this, new DataEventArgs<object>(e.Data));
        }
        void registerReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void registerReq_OnSMSRegisterReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnSMSRegisterReqResult != null)
                OnSMSRegisterReqResult(sender, e);
        }
        
        /// <summary>
        /// The create-group request is the only group request here with a second, non-answer event.
        /// </summary>
        void InitGroupCreateREQCmd()
        {
            createGroupReq = new CreateGroupReq(parsingManager, framewriter, blocker);
            createGroupReq.OnCreateGroupReq += new System.EventHandler<DataEventArgs<ICmdResult>>(createGroupReq_OnCreateGroupReq);
            // Group event feedback from the create request is raised on OnGroupEventFeedback. Its
            // command result goes to OnGroupCreateReqResult.
            createGroupReq.OnGroupeventFeedback += new System.EventHandler<DataEventArgs<object>>(createGroupReq_OnGroupeventFeedback);
            createGroupReq.OnError += new System.EventHandler<DataEventArgs<IError>>(createGroupReq_OnError);
        }

        /// <summary>
        /// Unlike the salt and token feedback, group event feedback keeps the CreateGroupReq object
        /// as sender.
        /// </summary>
        void createGroupReq_OnGroupeventFeedback(object sender, DataEventArgs<object> e)
        {
            if (onGroupEventFeedback != null)
                onGroupEventFeedback(sender, e);
        }

        void createGroupReq_OnCreateGroupReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onGroupCreateReqResult != null)
                onGroupCreateReqResult(sender, e);
        }

        void createGroupReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        /// <summary>
        /// The add-member, delete-member, free, dial and acoustics requests below all follow the
        /// same two-event pattern: answer relayed to a result event, error to FireError.
        /// </summary>
        void InitGroupAddMemberREQCmd()
        {
            groupAddMemberReq = new GroupAddMemberReq(parsingManager, framewriter, blocker);
            groupAddMemberReq.OnGroupAddMemberReq += new System.EventHandler<DataEventArgs<ICmdResult>>(groupAddMemberReq_OnGroupAddMemberReq);
            groupAddMemberReq.OnError += new System.EventHandler<DataEventArgs<IError>>(groupAddMemberReq_OnError);
        }

        void groupAddMemberReq_OnGroupAddMemberReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onGroupAddMemberReqResult != null)
                onGroupAddMemberReqResult(sender, e);
        }

        void groupAddMemberReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void InitGroupDelMemberREQCmd()
        {
            groupDelMemberReq = new GroupDelMemberReq(parsingManager, framewriter, blocker);
            // The handler name says "Add", but it relays the delete-member answer to
            // OnGroupDelMemberReqResult.
            groupDelMemberReq.OnGroupDelMemberReq += new System.EventHandler<DataEventArgs<ICmdResult>>(groupDelMemberReq_OnGroupAddMemberReq);
            groupDelMemberReq.OnError += new System.EventHandler<DataEventArgs<IError>>(groupDelMemberReq_OnError);
        }

        void groupDelMemberReq_OnGroupAddMemberReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onGroupDelMemberReqResult != null)
                onGroupDelMemberReqResult(sender, e);
        }

        void groupDelMemberReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void InitGroupFreeREQCmd()
        {
            groupFreeReq = new GroupFreeReq(parsingManager, framewriter, blocker);
            groupFreeReq.OnGroupFreeReq += new System.EventHandler<DataEventArgs<ICmdResult>>(groupFreeReq_OnGroupFreeReq);
            groupFreeReq.OnError += new System.EventHandler<DataEventArgs<IError>>(groupFreeReq_OnError);
        }

        void groupFreeReq_OnGroupFreeReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (onGroupFreeReqResult != null)
                onGroupFreeReqResult(sender, e);
        }

        void groupFreeReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void InitGroupDialREQCmd()
        {
            groupDialReq = new GroupDialReq(parsingManager, framewriter, blocker);
            groupDialReq.OnGroupDialReq += new System.EventHandler<DataEventArgs<ICmdResult>>(groupDialReq_OnGroupDialReq);
            groupDialReq.OnError += new System.EventHandler<DataEventArgs<IError>>(groupDialReq_OnError);
        }
        /// <summary>
        /// Raised with the GroupDialReq object as sender.
        /// </summary>
        void groupDialReq_OnGroupDialReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnGroupDialReqResult != null)
                this.OnGroupDialReqResult(sender, e);
        }

        void groupDialReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        /// <summary>
        /// The acoustics answer arrives on OnGroupConfAcousticsReq and is handled by
        /// groupConfAcousticsReq_OnConfAcousticsReq.
        /// </summary>
        void InitGroupConfAcousticsREQCmd()
        {
            groupConfAcousticsReq = new GroupConfAcousticsReq(parsingManager, framewriter, blocker);
            groupConfAcousticsReq.OnGroupConfAcousticsReq += new System.EventHandler<DataEventArgs<ICmdResult>>(groupConfAcousticsReq_OnConfAcousticsReq);
            groupConfAcousticsReq.OnError += new System.EventHandler<DataEventArgs<IError>>(groupConfAcousticsReq_OnError);
        }
        void groupConfAcousticsReq_OnConfAcousticsReq(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnGroupConfAcousticsReqResult != null)
                this.OnGroupConfAcousticsReqResult(sender, e);
        }

        void groupConfAcousticsReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        /// <summary>
        /// Permission requests deliver records as well as a command answer, so three events are
        /// wired.
        /// </summary>
        void InitGetPermissionReq()
        {
            getpermissionReq = new GetPermissionReq(parsingManager, framewriter, blocker);
            getpermissionReq.OnGetPermissionReqAnswer += new System.EventHandler<DataEventArgs<ICmdResult>>(getpermissionReq_OnGetPermissionReqAnswer);
            getpermissionReq.OnError += new System.EventHandler<DataEventArgs<IError>>(getpermissionReq_OnError);
            getpermissionReq.OnRecord += new System.EventHandler<DataEventArgs<object>>(getpermissionReq_OnRecord);
        }

        /// <summary>
        /// Each permission record is raised on both OnPermissionRecordBook and
        /// OnGetPermissionRecord, with this protocol as sender, and unlike auto-change records it
        /// is forwarded regardless of ServingSyncReq.
        /// </summary>
        void getpermissionReq_OnRecord(object sender, DataEventArgs<object> e)
        {
            if (OnPermissionRecordBook != null)
                OnPermissionRecordBook(this, (DataEventArgs<object>)e);
            if (OnGetPermissionRecord != null)
                OnGetPermissionRecord(this, (DataEventArgs<object>)e);
        }

        void getpermissionReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void getpermissionReq_OnGetPermissionReqAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnGetPermissionReqResult != null)
                OnGetPermissionReqResult(sender, e);
        }

        void InitSMSSendReq()
        {
            smssendReq = new SMSSendReq(parsingManager, framewriter, blocker);
            smssendReq.OnSMSSendReqAnswer += new System.EventHandler<DataEventArgs<ICmdResult>>(smssendReq_OnSMSSendReqAnswer);
            smssendReq.OnError += new System.EventHandler<DataEventArgs<IError>>(smssendReq_OnError);
            smssendReq.OnRecord += new System.EventHandler<DataEventArgs<object>>(smssendReq_OnRecord);
        }

        /// <summary>
        /// SMS send records are forwarded as they are, with this protocol as sender, and without
        /// the sync check used for auto-change records.
        /// </summary>
        void smssendReq_OnRecord(object sender, DataEventArgs<object> e)
        {
            if (OnSMSSendReqRecord != null)
                OnSMSSendReqRecord(this, e);
        }

        void smssendReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void smssendReq_OnSMSSendReqAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnSMSSendReqResult != null)
                OnSMSSendReqResult(sender, e);
        }

        /// <summary>
        /// The send-change answer is handled by ProtocolCtip2_OnSendChangeReqResult, which
        /// re-raises it on OnSendChangeReqResult.
        /// </summary>
        void InitSendChangeReq()
        {
            sendchangeReq = new SendChangeReq(parsingManager, framewriter, blocker);
            sendchangeReq.OnError += new System.EventHandler<DataEventArgs<IError>>(sendchangeReq_OnError);
            sendchangeReq.OnSendChangeReqAnswer += new EventHandler<DataEventArgs<ICmdResult>>(ProtocolCtip2_OnSendChangeReqResult);
        }

        void ProtocolCtip2_OnSendChangeReqResult(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnSendChangeReqResult != null)
                OnSendChangeReqResult(sender, e);
        }


        void sendchangeReq_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        void InitStream()
        {
            // Stream here is a type with a three-argument constructor, so it is not the abstract
            // System.IO.Stream from the using directives, which has no such constructor.
            stream = new Stream(parsingManager, framewriter,blocker);
          
            stream.OnError +=new EventHandler<DataEventArgs<IError>>(stream_OnError);
            stream.OnVersionReceived += new EventHandler<DataEventArgs<List<IServerInfoPart>>>(stream_OnVersionReceived);
        }

        void stream_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        /// <summary>
        /// The list must hold at least two parts, with the Ctip2 version at index 0 and a
        /// ServerInfo at index 1; fewer parts make the indexing throw, and a part of another type
        /// makes the as-casts yield null and the member reads below throw.
        /// </summary>
        void stream_OnVersionReceived(object sender, DataEventArgs<List<IServerInfoPart>> e)
        {
            List<IServerInfoPart> parts = e.Data;

            IVersionCTIP2 ctiProtocolVersion = parts[0] as IVersionCTIP2;
            // The server's values are stored before the version check, so they are kept even when
            // the version is rejected.
            PBXSerialNumber = (parts[1] as ServerInfo).Version;
            PBXType = (parts[1] as ServerInfo).Type;
		    PBXProtocolVersion = ctiProtocolVersion.ToString();

            // Casting the parsed double to Int32 keeps only the integer part, so a server version
            // of 2.5 gives 2. Parsing with InvariantCulture reads the dot as the decimal separator
            // whatever the current culture.
            Int32 version = (Int32)double.Parse(ctiProtocolVersion.ToString(), CultureInfo.InvariantCulture);
            Int32 appVersion = (Int32)double.Parse(App.CTIP_PROTOCOL_VERSION, CultureInfo.InvariantCulture);
		
            // The server is accepted only if its integer part equals the app's and its full value
            // is at least the app's minimum. With an app version of 2.3 and a minimum of 2.1,
            // server 2.5 passes (2 == 2 and 2.5 >= 2.1), 2.0 fails the minimum and 3.0 fails the
            // integer match. The numbers are compared as decimals, so 2.10 counts as 2.1.
            if (version == appVersion 
                && double.Parse(ctiProtocolVersion.ToString(),CultureInfo.InvariantCulture) >= double.Parse(App.CTIP_MIN_PROTOCOL_VERSION,CultureInfo.InvariantCulture) )
            {
                // The flag is set before the event fires, so handlers of OnHandshakeResult
                // already see it as true.
                CorrectProtocolVersion = true;
                if (OnHandshakeResult != null)
                    OnHandshakeResult(this, new DataEventArgs<List<IServerInfoPart>>(e.Data));
            }
            else
            {
                // Without a connection the mismatch is ignored: CorrectProtocolVersion keeps its
                // previous value, no error is logged and no handshake result is raised.
                if (connection != null)
                {
                    CorrectProtocolVersion = false;

                    // The mismatch is reported through log_OnError with a SocketError rather than
                    // through FireError, and OnHandshakeResult is not raised.
                    this.log_OnError(this, new DataEventArgs<IError>(new SocketError(1,
                        I18N._("Wrong Protocol Version"))));
                }
            }
        }

        /// <summary>
        /// The status request wires four events: errors, deleted ids, subscriber states and the
        /// register answer.
        /// </summary>
        void InitStatus()
        {
            status = new Status(parsingManager, framewriter, blocker);

            status.OnError += new EventHandler<DataEventArgs<IError>>(status_OnError);
            status.OnIdDeleted += new EventHandler<DataEventArgs<IProtocolObjectId>>(status_OnIdDeleted);
            status.OnSubscriberState += new EventHandler<DataEventArgs<ISubscriber>>(status_OnSubscriberState);
            status.OnRegisterAnswer += new EventHandler<DataEventArgs<ICmdResult>>(status_OnRegisterAnswer);
        }

        void status_OnError(object sender, DataEventArgs<IError> e)
        {
            FireError(e);
        }

        /// <summary>
        /// The register answer is raised with this protocol as sender, unlike most command answers
        /// in this file, which keep the request object as sender.
        /// </summary>
        void status_OnRegisterAnswer(object sender, DataEventArgs<ICmdResult> e)
        {
            if (OnRegisterResult != null)
                this.OnRegisterResult(this, e);
        }

    }
}
