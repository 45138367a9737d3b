/*
 * Exposes the SMS, speaker and status parts of the protocol by forwarding each request to a helper
 * object. SMS register, unregister and acknowledge requests go to receiveAck, speaker requests go
 * to speakerReq, and registration, release and status changes go to status. The methods add no
 * logic of their own, so ordering, validation and result reporting rest with those helpers. Result
 * events for these requests are declared alongside, except the release result, whose accessors
 * store nothing.
 */
using System;
using System.Net.Sockets;
using QualaZo.Model.Communication.Protocols;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal partial class ProtocolCtip2 :
        IProtocolCtip2, IProtocolAuthorization,
        IProtocolDb, IProtocolSyncReq,
        IProtocolStatus, IProtocolCall, IProtocolHistoryClr,
        IProtocolAutoChangeReq,
        IProtocolGetPermissionReq, IProtocolGetWebToken,
        IProtocolAuthorizationEvents, IProtocolDBEvents,
        IProtocolStatusEvents, IProtocolGetSaltREQ,
        IProtocolAutoChangeReqEvents, IProtocolSendChangeReq, IProtocolSMSSendReq,
        IProtocolGetWebTokenEvents, IProtocolChangeLang, IProtocolGetSaltEvents, IProtocolGetPermissionReqEvents,
       IProtocolSMSSendReqEvents, IProtocolChangePass, IProtocolSMSReceiveAckReq, IProtocolSMSRegisterReq,
           IProtocolSMSAcknowledgeAckReq, IProtocolSpeakerReq, IProtocolGroupHandleReq, IProtocolCallEvents,
        IProtocolSMSObserver,
        IProtocolService, IProtocolConferences, IProtocolTerm,
        IDisposable

    {
        #region IProtocolSMSReceiveAckReq Members

        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSReceiveAckReqResult;

        #endregion

        #region IProtocolSMSUnregisterReq Members

        /// <summary>
        /// Unlike the other SMS methods, this one calls receiveAck's dedicated unregister entry
        /// point rather than its generic PerformCmd.
        /// </summary>
        public void PerformSMSUnregisterReqCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            receiveAck.PerformSMSUnregisterReqCmd(param);
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSUnregisterReqResult;

        #endregion

        #region IProtocolSMSAcknowledgeAckReq Members

        /// <summary>
        /// Uses the same receiveAck.PerformCmd call as PerformSMSRegisterReqCmd, so which request
        /// goes out is decided by the param passed in.
        /// </summary>
        public void PerformSMSAcknowledgeAckReqCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            receiveAck.PerformCmd(param);
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSAcknowledgeAckReqResult;

        #endregion

        #region IProtocolSpeakerReq Members

        /// <summary>
        /// Speaker requests go to their own helper, speakerReq, separate from the SMS helper.
        /// </summary>
        public void PerformSpeakerReqCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            speakerReq.PerformCmd(param);
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnSpeakerReqResult;

        #endregion

        #region IProtocolSMSRegisterReq Members

        public void PerformSMSRegisterReqCmd(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam param)
        {
            receiveAck.PerformCmd(param);
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnSMSRegisterReqResult;

        public event EventHandler<DataEventArgs<object>> OnSMSRegisterInfoAns;

        #endregion

        #region IProtocolStatus Members

        /// <summary>
        /// Returns whatever status.Register reports for the object id, unchanged.
        /// </summary>
        public bool Register(IProtocolObjectId id)
        {
            return status.Register(id);
        }

        /// <summary>
        /// Works like the one-argument overload but also passes the ERegisterParams on to
        /// status.Register.
        /// </summary>
        public bool Register(IProtocolObjectId id, ERegisterParams param)
        {
            return status.Register(id, param);
        }

        /// <summary>
        /// Unlike the id-based overloads, this one returns nothing and hands the prepared
        /// RegisterParam to status.Send as is.
        /// </summary>
        public void Register(QualaZo.Model.Communication.Protocols.Ctip2.Params.RegisterParam registerParam)
        {
            status.Send(registerParam);
        }

        public event EventHandler<DataEventArgs<ICmdResult>> OnRegisterResult;

        /// <summary>
        /// Id-based counterpart of the UnregisterParam overload below, with the outcome left
        /// entirely to status.Release.
        /// </summary>
        public void Release(IProtocolObjectId id)
        {
            status.Release(id);
        }

        public void Release(QualaZo.Model.Communication.Protocols.Ctip2.Params.UnregisterParam unregisterParan)
        {
            status.Send(unregisterParan);
        }

        /// <summary>
        /// Any IParam takes the same status.Send path used for the register and unregister
        /// parameters.
        /// </summary>
        public void SetStatus(QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam statusparam)
        {
            status.Send(statusparam);
        }

        /// <summary>
        /// The add and remove accessors are empty, so a handler subscribed here is not stored and
        /// can never be invoked through this event.
        /// </summary>
        public event EventHandler<DataEventArgs<QualaZo.Model.ModelApi.Communication.ICmdResult>> OnReleaseResult
        {
            add { }
            remove { }
        }

        #endregion

        #region IProtocolHistoryClr Members

        public event EventHandler<DataEventArgs<ICmdResult>> OnLogResult;

        public event EventHandler<DataEventArgs<IResTermType>> OnLogTermType;

        #endregion

        #region IProtocolAutoChangeReq Members

        public event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.IResAppType>> OnLogAllowedAppType;

        #endregion

        #region IProtocolConferences Members

        public event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<QualaZo.Model.ModelApi.Communication.Ctip2.Log.IResVoIPConf>> OnLogVoIPConf;

        #endregion
    }
}
