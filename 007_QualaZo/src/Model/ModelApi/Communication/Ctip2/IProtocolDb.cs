/*
 * Sends a database command. Its void return leaves OnDBResult as the reply channel.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolDb
    {
        void PerformDBCmd(IParam param);
        event EventHandler<DataEventArgs<ICmdResult>> OnDBResult;
    }
}
