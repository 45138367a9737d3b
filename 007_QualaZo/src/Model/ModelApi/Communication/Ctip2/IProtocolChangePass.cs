/*
 * Requests a password change. The outcome comes through OnChangePassResult, not a return value.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolChangePass
    {
        void PerformChangePassCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnChangePassResult;
    }
}
