/*
 * Gives read-only access to the LineLoginParam that a command carries.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    public interface ILineLogCmd
    {
        LineLoginParam Param { get; }
    }

}
