/*
 * Timeout responder contract. TimeOutOccured receives a message string, and as an element the
 * responder also accepts ITimeoutCmd commands.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;

namespace QualaZo.Controller.Model
{
    interface ITimeoutResponder : ITimeoutResponderElement
    {
        void TimeOutOccured(string message);
    }
}
