/*
 * Pick command. It extends ICallCRCmd, so callers get the GetCR string together with its
 * PickParam.
 */
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    interface IPickReqCmd : ICallCRCmd
    {
        PickParam Param { get; }
    }
}
