/*
 * Two entry points take an IParam. PerformCmd answers through OnSMSReceiveAckReq, while
 * PerformSMSUnregisterReqCmd has no result event of its own in this contract.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface ISMSReceiveAckReq : IBase {

        void PerformCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSReceiveAckReq;

        void PerformSMSUnregisterReqCmd(IParam param);
        
    }
}
