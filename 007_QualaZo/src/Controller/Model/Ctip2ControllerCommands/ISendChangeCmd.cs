using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    /// <summary>
    /// Exposes the parameter to send for this request.
    /// </summary>
    public interface ISendChangeCmd
    {
        SendChangeParam Param { get; }
    }
}
