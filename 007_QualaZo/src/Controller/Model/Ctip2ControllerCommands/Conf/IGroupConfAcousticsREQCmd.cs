/*
 * GroupConfAcoustics request command; Param reads and assigns a GroupConfAcousticsREQParam.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IGroupConfAcousticsREQCmd
    {
        GroupConfAcousticsREQParam Param { get; set; }
    }
}
