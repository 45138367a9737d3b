/*
 * Exposes the GetLineListReqParam for a line list request command.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    public interface IGetLineListReqCmd
    {
        GetLineListReqParam Param { get; }
    }
}
