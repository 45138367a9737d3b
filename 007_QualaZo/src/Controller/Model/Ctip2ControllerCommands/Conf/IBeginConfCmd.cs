/*
 * Conference begin command exposing a settable ConfBeginParam, like every Conf command here.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IBeginConfCmd
    {
        ConfBeginParam Param { get; set; }
    }
}
