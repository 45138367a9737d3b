/*
 * Sends an auto-change request. The method returns void, so OnAutoChangeReqResult carries its
 * outcome.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolAutoChangeReq
    {
        void PerformAutoChangeReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnAutoChangeReqResult;
        
    }
}
