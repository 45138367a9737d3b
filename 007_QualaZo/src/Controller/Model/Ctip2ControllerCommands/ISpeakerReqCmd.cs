/*
 * Speaker request command. Its Param is a general SetOnOffParam from the SetInerParams namespace.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    public interface ISpeakerReqCmd
    {
        SetOnOffParam Param { get; }
    }
}
