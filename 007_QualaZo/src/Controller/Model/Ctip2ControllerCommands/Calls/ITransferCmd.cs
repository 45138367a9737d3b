/*
 * Transfer command: a get-only TransferParam plus the CallReference inherited from ICallCRCmd.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface ITransferCmd : ICallCRCmd
    {
        TransferParam Param { get; }
    }
}
