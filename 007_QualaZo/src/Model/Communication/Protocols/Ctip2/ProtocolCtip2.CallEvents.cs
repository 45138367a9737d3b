using System;
using SeldaRix.Data;
using SeldaRix.Data.History;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using log4net;
namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Protocol implementation of Ctip2.
    /// </summary>
    internal partial class ProtocolCtip2 : IProtocolCtip2, IProtocolAuthorization, IProtocolDb, IProtocolSyncReq, IProtocolStatus, IProtocolCall, IProtocolHistoryClr, IProtocolAutoChangeReq, IProtocolGetPermissionReq, IProtocolGetWebToken, IProtocolAuthorizationEvents, IProtocolDBEvents, IProtocolStatusEvents, IProtocolGetSaltREQ, IProtocolAutoChangeReqEvents, IProtocolSendChangeReq, IProtocolSMSSendReq, IProtocolGetWebTokenEvents, IProtocolChangeLang, IProtocolGetSaltEvents, IProtocolGetPermissionReqEvents, IProtocolSMSSendReqEvents, IProtocolChangePass, IProtocolSMSReceiveAckReq, IProtocolSMSRegisterReq, IProtocolSMSAcknowledgeAckReq, IProtocolSpeakerReq, IProtocolGroupHandleReq, IProtocolCallEvents, IProtocolSMSObserver, IProtocolService, IProtocolConferences, IProtocolTerm, IDisposable
    {
        /// <summary>
        /// On chat acknowledge event.
        /// </summary>
        public event EventHandler<DataEventArgs<object>> OnSMSAcknowledge
        {
            // Each event forwards to a private delegate field; subscribers accumulate on that
            // field and are called in the order they were added.
            add { onSMSAcknowledge += value; }
            // Removing a handler that was never added leaves the field unchanged; removing the
            // last one sets the field to null, so raising code must check for null first.
            remove { onSMSAcknowledge -= value; }
        }

        /// <summary>
        /// On chat receive event.
        /// </summary>
        public event EventHandler<DataEventArgs<object>> OnSMSReceive
        {
            add { onSMSReceive += value; }
            remove { onSMSReceive -= value; }
        }

        /// <summary>
        /// On route data event.
        /// </summary>
        public event EventHandler<DataEventArgs<IRoute>> OnRouteData
        {
            add { onRouteData += value; }
            remove { onRouteData -= value; }
        }

        /// <summary>
        /// On hook off event.
        /// </summary>
        public event EventHandler<DataEventArgs<EHookOff?>> OnHookOff
        {
            // The payload is a nullable EHookOff, so handlers must allow for an event with no
            // value.
            add { onHookOff += value; }
            remove { onHookOff -= value; }
        }

        /// <summary>
        /// On register info answer event.
        /// </summary>
        public event EventHandler<DataEventArgs<IRegisterInfo>> OnRegisterInfoAnswer
        {
            add { onRegisterInfoAnswer += value; }
            remove { onRegisterInfoAnswer -= value; }
        }

        /// <summary>
        /// On record event data.
        /// </summary>
        public event EventHandler<DataEventArgs<RecordEVResult>> OnRecordEvent
        {
            add { onRecordEvent += value; }
            remove { onRecordEvent -= value; }
        }

        /// <summary>
        /// On get line list request and answer.
        /// </summary>
        public event EventHandler<DataEventArgs<ILineList>> OnGetLineListReqAns
        {
            add { onGetLineListReqAns += value; }
            remove { onGetLineListReqAns -= value; }
        }

        /// <summary>
        /// On call state event.
        /// </summary>
        public event EventHandler<DataEventArgs<ICall>> OnCallState
        {
            // OnCallState keeps no subscribers: both accessors are empty, so adding a handler has
            // no effect and nothing subscribed here is ever invoked through this class.
            add { }
            remove { }
        }

        /// <summary>
        /// On call result event.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnCallResult
        {
            // OnCallResult and OnTermResult carry the same ICmdResult type but are stored in
            // separate fields, so a handler on one never sees results of the other.
            add { onCallResult += value; }
            remove { onCallResult -= value; }
        }

        /// <summary>
        /// Perform a call command.
        /// </summary>
        /// <param name="param">Param of command.</param>
        public void PerformCallCmd(IParam param)
        {
            // The command is passed on to the call object unchanged; any check of the param and
            // any result come from that object, reported through OnCallResult.
            call.PerformCmd(param);
        }

        /// <summary>
        /// On term result event.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnTermResult
        {
            add { onTermResult += value; }
            remove { onTermResult -= value; }
        }

        /// <summary>
        /// Perform a term command.
        /// </summary>
        /// <param name="param">Param of command.</param>
        public void PerformTermCmd(IParam param)
        {
            // Terminal commands go to the term object, not the call object; their outcome arrives
            // through OnTermResult rather than OnCallResult.
            term.PerformCmd(param);
        }

        /// <summary>
        /// On conf add result event.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnConfAddResult
        {
            // Conference add and begin results likewise have separate fields; subscribe to both to
            // follow a whole conference setup.
            add { onConfAddResult += value; }
            remove { onConfAddResult -= value; }
        }

        /// <summary>
        /// On conf begin conf result event.
        /// </summary>
        public event EventHandler<DataEventArgs<ICmdResult>> OnConfBeginResult
        {
            add { onConfBeginResult += value; }
            remove { onConfBeginResult -= value; }
        }
    }
}
