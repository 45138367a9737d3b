/*
 * ThreePTY command whose ThreePTYParam is settable, unlike the get-only Param of every other call
 * command.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface IThreePTYCmd : ICallCRCmd
    {
        ThreePTYParam Param { get; set; }
    }
}
