/*
 * Sub find command, public unlike the other DB commands, holding a get-only DBFindParam.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.DB
{
    public interface IFindSubCmd
    {
        DBFindParam Param { get; }
    }
}
