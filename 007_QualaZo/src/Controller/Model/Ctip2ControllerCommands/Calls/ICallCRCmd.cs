/*
 * Base for call commands. GetCR returns a string that is shared by every command interface
 * extending this one, such as dial, hold and park.
 */
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands.Calls
{
    interface ICallCRCmd
    {
        string GetCR();
    }
}
