/*
 * SetState command holding a SetStateParam; public and, unlike most call commands, without a
 * CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{   
    public interface ISetStateCmd
    {
        SetStateParam Param { get; }
    }
}
