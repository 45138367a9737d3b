/*
 * Ctip2 controller contract covering login, observation, services, SMS, contact sync, groups,
 * conferences and calls. Most requests go in through Perform methods that take a general IParam
 * and return void, so their answers reach callers through events. Most of these requests have a
 * matching On…Result event carrying an ICmdResult, and several also have a second event for
 * intermediate data such as feedback, records or markers. Ongoing state is pushed through events
 * and observer lists, and commands can also enter through ServeCtip2Controller. Only IsLogedIn,
 * GetCommandFactory and GetCtip2Version return values directly.
 */
using System;
using System.Collections.Generic;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.Logs;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.Communication.Error;
using System.Windows;

using System.Windows.Controls;


using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using SeldaRix.Data.History;

using SeldaRix.Data;
using IService = QualaZo.Model.ModelApi.Communication.Ctip2.IService;

namespace QualaZo.Controller.Model
{
    /// <summary>
    /// Because it extends IDisposable, the owner of an implementation ends its lifetime through
    /// Dispose.
    /// </summary>
    interface ICtip2Controller : ICtip2ControllerElement, IDisposable
    {
        void SetIP(string ip);

        /// <summary>
        /// Login takes the login name and pin as plain strings and returns nothing; any outcome has
        /// to come from the events below.
        /// </summary>
        void Login(string login, string pin);
        void TryToDisconnect();

        /// <summary>
        /// Registers an asynchronous command, which exposes Result(ICmdResult) and a nullable CId.
        /// RemoveAsynCmdForProcess is its counterpart for taking a command off again.
        /// </summary>
        void AddAsynCmdForProcess(ICtip2AsynCmd cmd);
        void RemoveAsynCmdForProcess(ICtip2AsynCmd cmd);

        bool IsLogedIn { get; }

        /// <summary>
        /// These Perform methods accept any IParam, so the compiler does not check that the
        /// parameter matches the request. The caller must pass the matching Params type.
        /// </summary>
        void PerformLogCmd(IParam param);
        /// <summary>
        /// The salt request reports twice: OnGetSaltREQResult carries the ICmdResult, and
        /// OnGetSaltREQFeedback carries an untyped object that handlers must cast.
        /// </summary>
        void PerformGetSaltREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGetSaltREQResult;
        event EventHandler<DataEventArgs<object>> OnGetSaltREQFeedback;
        /// <summary>
        /// The log stream result and the terminal type and VoIP configuration events are the
        /// outputs tied to PerformLogCmd.
        /// </summary>
        event EventHandler<DataEventArgs<ICmdResult>> OnLogStreamResult;
        event EventHandler<DataEventArgs<IResTermType>> OnLogTermType;
        event EventHandler<DataEventArgs<IResVoIPConf>> OnLogVoIPConf;

        /// <summary>
        /// Observation starts with a RegisterParam and stops with an UnregisterParam. Each
        /// direction has its own result event.
        /// </summary>
        void StartObservation(RegisterParam registerParam);
        void SetStatus(IParam status);


        event EventHandler<DataEventArgs<ICmdResult>> OnStartObservationResult;

        void StopObservation(UnregisterParam unregisterParan);
        event EventHandler<DataEventArgs<ICmdResult>> OnStopObservationResult;

        /// <summary>
        /// Returns a CommandFactory, which callers can use to build commands for this controller.
        /// </summary>
        CommandFactory GetCommandFactory();

        /// <summary>
        /// Service observation uses the same RegisterParam and UnregisterParam types as
        /// StartObservation and StopObservation.
        /// </summary>
        void StartServicesObservation(RegisterParam register);
        void StopServicesObservation(UnregisterParam unregisterParan);

        /// <summary>
        /// SetServices and GetServices take typed parameters, unlike the Perform methods.
        /// OnServicesResult carries the ICmdResult, and OnServicesState delivers each IService.
        /// </summary>
        void SetServices(SetServiceParam param);
        void GetServices(GetServiceParam param);

        event EventHandler<DataEventArgs<ICmdResult>> OnServicesResult;
        event EventHandler<DataEventArgs<IService>> OnServicesState;

        /// <summary>
        /// Both SMS events carry untyped object payloads, so handlers must cast them.
        /// </summary>
        event EventHandler<DataEventArgs<object>> OnSMSAcknowledge;
        event EventHandler<DataEventArgs<object>> OnSMSReceive;

        /// <summary>
        /// Takes an SMSReceive, the same kind of object an incoming message would produce, rather
        /// than an IParam.
        /// </summary>
        void ForceSendSMS(SMSReceive smsToReceive);

        void PerformDBCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnDBResult;

        /// <summary>
        /// Contact sync reports on three events: the ICmdResult, ISyncReqResult records as
        /// feedback, and OnContactSyncEnded, a plain EventHandler with no payload.
        /// </summary>
        void PerformSyncReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSyncReqResult;
        event EventHandler<DataEventArgs<ISyncReqResult>> OnSyncReqRecordsFeedback;
        event EventHandler OnContactSyncEnded;

        /// <summary>
        /// Auto change has a result event plus a marker event whose payload is an untyped object.
        /// </summary>
        void PerformAutoChangeReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnAutoChangeReqResult;
        event EventHandler<DataEventArgs<object>> OnAutoChangeReqMarker;

        void PerformGetWebTokenCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGetWebTokenResult;
        event EventHandler<DataEventArgs<object>> OnGetWebTokenFeedback;

        void PerformChangePassCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnChangePassResult;

        void PerformChangeLangCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnChangeLangResult;

        void PerformSMSReceiveAckReq(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSReceiveAckReqResult;

        void PerformSMSAcknowledgeAckReq(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSAcknowledgeAckReqResult;

        void PerformSMSRegisterReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSRegisterReqCmdResult;

        void PerformSMSUnregisterReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSUnregisterReqCmdResult;

        void PerformSpeakerReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSpeakerReqCmdResult;

        /// <summary>
        /// Permission requests and SMS sends each raise a result event and a separate answer event,
        /// and the answer event's payload is an untyped object.
        /// </summary>
        void PerformGetPermissionReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGetPermissionReqResult;
        event EventHandler<DataEventArgs<object>> OnGetPermissionReqAnswer;

        void PerformSMSSendReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSSendReqResult;
        event EventHandler<DataEventArgs<object>> OnSMSSendReqAnswer;

        void PerformHistoryClrCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnHistoryClrResult;

        void PerformSendChangeReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSendChangeReqResult;




        /// <summary>
        /// Observers are added and removed in pairs. A removal with no earlier add depends on the
        /// implementation.
        /// </summary>
        void AddSubsStateObserver(ISubsStateObserver observer);
        void RemoveSubsStateObserver(ISubsStateObserver observer);

        void AddReadyMadeObserver(IReadyMadeObserver observer);
        void RemoveReadyMadeObserver(IReadyMadeObserver observer);

        void AddRouteObserver(IRouteObserver observer);
        void RemoveRouteObserver(IRouteObserver observer);

        void AddHookOffObserver(IHookOffObserver observer);
        void RemoveHookOffObserver(IHookOffObserver observer);

        /// <summary>
        /// PerformCallCmd and PerformTermCmd have no result event in this interface, so call
        /// outcomes arrive through the push events and observers.
        /// </summary>
        void PerformCallCmd(IParam param);
        void PerformTermCmd(IParam param);

        /// <summary>
        /// The EConfCommandTypes argument chooses which conference operation the IParam is used
        /// for.
        /// </summary>
        void PerformConfCmd(IParam param, EConfCommandTypes commandTypes);

        /// <summary>
        /// Group creation shares OnGroupEventFeedback for untyped intermediate data. Each group
        /// operation after it has its own result event.
        /// </summary>
        void PerformGroupCreateREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupCreateREQResult;
        event EventHandler<DataEventArgs<object>> OnGroupEventFeedback;

        void PerformGroupAddMemberREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupAddMemberREQResult;

        void PerformGroupDelMemberREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupDelMemberREQResult;

        void PerformGroupFreeREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupFreeREQResult;
        /// <summary>
        /// Log items, errors, and connection opened and closed notices arrive as events,
        /// independent of any single request.
        /// </summary>
        event EventHandler<DataEventArgs<ILogItem>> OnLogEvent;
        event EventHandler<DataEventArgs<IError>> OnErrorStateEvent;
        event EventHandler<DataEventArgs<ConnectionOpened>> OnConnectionOpenedStateEvent;
        event EventHandler<DataEventArgs<ConnectionClosed>> OnConnectionClosedStateEvent;

        void PerformGroupConfAcousticsREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupConfAcousticsREQResult;

        void PerformGroupDialREQCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGroupDialREQResult;
        /// <summary>
        /// Database records arrive one IDBResult per event, separate from the OnDBResult
        /// completion.
        /// </summary>
        event EventHandler<DataEventArgs<IDBResult>> OnDBRecord;

        event EventHandler<DataEventArgs<IRoute>> OnRouteData;
        /// <summary>
        /// The hook-off value is a nullable EHookOff, so handlers must deal with a null payload.
        /// </summary>
        event EventHandler<DataEventArgs<EHookOff?>> OnHookOff;
        event EventHandler<DataEventArgs<IRegisterInfo>> OnRegisterInfoAnswer;
        event EventHandler<DataEventArgs<QualaZo.Model.Communication.Protocols.Ctip2.Log.ILineLogInfo>> OnRegisterLineAnswer;
        event EventHandler<DataEventArgs<RecordEVResult>> OnRecordEvent;
        event EventHandler<DataEventArgs<ILineList>> OnGetLineListReqAns;

        event EventHandler<DataEventArgs<IProtocolObjectId>> OnObjectDeleted;
        event EventHandler<DataEventArgs<ISubscriber>> OnSubscriberState;
        event EventHandler<DataEventArgs<IConference>> OnConference;
        /// <summary>
        /// Version data comes both as an event and from GetCtip2Version. Each gives a list of
        /// IServerInfoPart.
        /// </summary>
        event EventHandler<DataEventArgs<List<IServerInfoPart>>> OnVersionCtip2;

        List<IServerInfoPart> GetCtip2Version();
        /// <summary>
        /// Sends the given string as a frame. Unlike the Perform methods, it takes no IParam.
        /// </summary>
        void SendFrame(string message);

        /// <summary>
        /// The VoIP mode request reports on OnPerformSetVOIPModeReqResult.
        /// </summary>
        void PerformSetVOIPModeReq(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnPerformSetVOIPModeReqResult;
    }

    /// <summary>
    /// Single command entry point of the Ctip2 controller. The matching
    /// ICtip2Cmd.VisitCtip2Controller receives the controller back.
    /// </summary>
    interface ICtip2ControllerElement
    {
        void ServeCtip2Controller(ICtip2Cmd command);
    }
}
