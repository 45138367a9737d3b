/*
 * GroupDelMember request command; Param holds a read-write GroupDelMemberREQParam.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IGroupDelMemberREQCmd
    {
        GroupDelMemberREQParam Param { get; set; }
    }
}
