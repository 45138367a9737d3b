/*
 * Sends a change request. Because the method returns void, its outcome appears on
 * OnSendChangeReqResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSendChangeReq
    {
        void PerformSendChangeReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnSendChangeReqResult;   
    }
}
