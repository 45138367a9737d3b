/*
 * Send-change command whose outcome arrives through events rather than return values. OnResult
 * pairs the command with its ICmdResult, while OnTimeOut carries only the command itself.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    public interface ISendChangeCmd : IAbstractCommand
    {
        SendChangeParam Param { get; }
        event EventHandler<DataEventMultiArgs<ISendChangeCmd, ICmdResult>> OnResult;
        event EventHandler<DataEventArgs<ISendChangeCmd>> OnTimeOut;
    }
}
