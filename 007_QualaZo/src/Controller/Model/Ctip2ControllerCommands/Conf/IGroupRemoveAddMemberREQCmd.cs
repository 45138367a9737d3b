/*
 * Group member command whose settable Param is typed GroupAddMemberREQParam, with no
 * CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Conf
{
    internal interface IGroupRemoveAddMemberREQCmd
    {
        GroupAddMemberREQParam Param { get; set; }
    }
}
