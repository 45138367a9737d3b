/*
 * Sends an SMS acknowledge-ack request. The outcome arrives on OnSMSAcknowledgeAckReqResult, since
 * the method returns void.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSMSAcknowledgeAckReq
    {
        void PerformSMSAcknowledgeAckReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSAcknowledgeAckReqResult;        
    }
}
