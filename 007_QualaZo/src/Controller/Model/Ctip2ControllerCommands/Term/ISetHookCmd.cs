/*
 * Hook command in the Term group whose get-only Param is typed SetServiceParam.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Term
{   
    internal interface ISetHookCmd
    {
        SetServiceParam Param { get; }
    }
}
