/*
 * Reserve request command: a ReserveReqParam alongside the CallReference inherited from
 * ICallCRCmd.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{

    internal interface IReserveReqCmd : ICallCRCmd
    {
        ReserveReqParam Param { get; }
    }
}
