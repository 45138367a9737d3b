/*
 * Call commands go out through PerformCallCmd. Since it returns void, OnCallResult reports the
 * outcome.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolCall
    {
        void PerformCallCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnCallResult;               
    }
}
