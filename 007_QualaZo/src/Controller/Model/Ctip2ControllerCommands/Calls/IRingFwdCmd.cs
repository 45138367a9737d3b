/*
 * RingFwd command: a get-only RingFwdParam plus the CallReference from ICallCRCmd.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface IRingFwdCmd : ICallCRCmd
    {
        RingFwdParam Param { get; }
    }
}
