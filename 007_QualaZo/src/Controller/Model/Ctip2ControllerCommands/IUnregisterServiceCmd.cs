/*
 * Service unregistration command; it shares the UnregisterParam type with lamp unregistration.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    public interface IUnregisterServiceCmd
    {
        UnregisterParam Param { get; }
    }
}
