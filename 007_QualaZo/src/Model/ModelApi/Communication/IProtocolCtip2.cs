/*
 * Joins 32 request and event interfaces plus IDisposable into one protocol surface, so one
 * implementing object serves all of them. It adds log and error events, a first time-out frame and
 * a VoIP mode request with its own result event.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication
{
    /// <summary>
    /// Because the interface inherits IDisposable, its owner must call Dispose when finished.
    /// </summary>
    internal interface IProtocolCtip2 : IProtocolAuthorization
        , IProtocolDb
        , IProtocolSyncReq
        , IProtocolStatus
        , IProtocolCall
        , IProtocolHistoryClr
        , IProtocolAutoChangeReq
        , IProtocolGetPermissionReq
        , IProtocolGetWebToken
        , IProtocolAuthorizationEvents
        , IProtocolDBEvents
        , IProtocolStatusEvents
        , IProtocolGetSaltREQ
        , IProtocolAutoChangeReqEvents
        , IProtocolSendChangeReq
        , IProtocolSMSSendReq
        , IProtocolGetWebTokenEvents
        , IProtocolChangeLang
        , IProtocolGetSaltEvents
        , IProtocolGetPermissionReqEvents
        , IProtocolSMSSendReqEvents
        , IProtocolChangePass
        , IProtocolSMSReceiveAckReq
        , IProtocolSMSRegisterReq
        , IProtocolSMSAcknowledgeAckReq
        , IProtocolSpeakerReq
        , IProtocolGroupHandleReq
        , IProtocolCallEvents
        , IProtocolSMSObserver
        , IProtocolService
        , IProtocolConferences
        , IProtocolTerm
        , IDisposable
    {
        /// <summary>
        /// These share names and types with IProtocolLinkService's events, so one class can satisfy
        /// both interfaces with a single public event each.
        /// </summary>
        event EventHandler<DataEventArgs<Logs.ILogItem>> OnLogEvent;
        event EventHandler<DataEventArgs<Error.IError>> OnError;
        void SendFirstTimeOutFrame();

        void PerformSetVOIPModeReq(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnPerformSetVOIPModeReqResult;
    }
}
