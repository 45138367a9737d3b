/*
 * Register command carrying a RegisterParam; it is public and has no CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    public interface IRegisterCmd
    {
        RegisterParam Param { get; }
    }
}
