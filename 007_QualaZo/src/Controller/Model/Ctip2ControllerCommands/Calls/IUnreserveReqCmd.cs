/*
 * UnReserve request command: an UnReserveReqParam plus the CallReference from ICallCRCmd, both
 * read-only.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface IUnReserveReqCmd : ICallCRCmd
    {
        UnReserveReqParam Param { get; }
    }
}
