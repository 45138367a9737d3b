/*
 * Recording command: adds a get-only RecordingParam to the CallReference inherited from
 * ICallCRCmd.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface IRecordingCmd : ICallCRCmd
    {
        RecordingParam Param { get; }
    }
}
