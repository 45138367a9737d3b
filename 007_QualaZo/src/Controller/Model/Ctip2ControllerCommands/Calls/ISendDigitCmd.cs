/*
 * SendDigit command: a SendDigitParam plus the inherited CallReference, both get-only.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface ISendDigitCmd : ICallCRCmd
    {
        SendDigitParam Param { get; }
    }
}
