/*
 * Sends a term command and reports its outcome through OnTermResult, since the method returns
 * void.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolTerm
    {
        void PerformTermCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnTermResult;
    }
}
