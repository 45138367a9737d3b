/*
 * Acknowledges a received SMS and reports the outcome on OnSMSReceiveAckReqResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSMSReceiveAckReq
    {
        void PerformSMSReceiveAckReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSMSReceiveAckReqResult;
        /// <summary>
        /// No result event in this interface pairs with this request, so its outcome is not
        /// reported here.
        /// </summary>
        void PerformSMSUnregisterReqCmd(IParam param);
    }
}
