/*
 * Unregister command carrying an UnregisterParam; it is public and has no CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    public interface IUnregisterCmd
    {
        UnregisterParam Param { get; }
    }
}
