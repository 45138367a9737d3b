/*
 * Service registration command; it shares the RegisterParam type with lamp registration.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    public interface IRegisterServiceCmd 
    {
        RegisterParam Param { get; }
    }
}
