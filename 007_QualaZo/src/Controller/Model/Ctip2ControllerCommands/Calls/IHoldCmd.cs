/*
 * Hold command. Because it extends ICallCRCmd, it carries the GetCR string alongside the HoldParam
 * exposed by Param.
 */
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    interface IHoldCmd : ICallCRCmd
    {
        HoldParam Param { get; }
    }
}
