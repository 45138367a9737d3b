/*
 * Sends an SMS request. Its command outcome comes back on OnSMSSendReqResult, not as a return
 * value.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSMSSendReq
    {
        void PerformSMSSendReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSSendReqResult;                
    }
}
