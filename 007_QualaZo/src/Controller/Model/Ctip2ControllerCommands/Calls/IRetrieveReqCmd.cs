/*
 * Retrieve request command whose Param is typed only as the general IParam, plus CallReference.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface IRetrieveReqCmd : ICallCRCmd
    {
        IParam Param { get; }
    }
}
