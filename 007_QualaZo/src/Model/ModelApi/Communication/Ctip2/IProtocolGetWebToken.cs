/*
 * Requests a web token. The command result and the token feedback arrive on separate events.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolGetWebToken
    {
        void PerformGetWebTokenCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnGetWebTokenResult;        
    }
}
