/*
 * Asks to clear history. The void method reports its outcome through OnHistoryClrResult.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolHistoryClr
    {
        void PerformHistoryClrCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnHistoryClrResult;
    }
}
