/*
 * GroupDial request command exposing its GroupDialREQParam for both reading and assignment.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IGroupDialREQCmd
    {
        GroupDialREQParam Param { get; set; }
    }
}
