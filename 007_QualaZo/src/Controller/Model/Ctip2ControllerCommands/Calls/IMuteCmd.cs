/*
 * Mute command that exposes a MuteParam. Unlike the dial, hold and park commands, it does not
 * extend ICallCRCmd, so it has no GetCR.
 */
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    interface IMuteCmd
    {
        MuteParam Param { get; }
    }
}
