/*
 * Base for call commands: exposes the read-only CallReference string that most Calls command
 * interfaces inherit.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    internal interface ICallCRCmd
    {
        string CallReference
        {
            get;
        }
    }
}
