/*
 * UnHold command: a get-only UnHoldParam read alongside the inherited CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface IUnHoldCmd : ICallCRCmd
    {
        UnHoldParam Param { get; }
    }
}
