/*
 * Requests permissions. The command result arrives on OnGetPermissionReqResult, separate from the
 * permission record event.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolGetPermissionReq
    {
        void PerformGetPermissionReqCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGetPermissionReqResult;
        
    }
}
