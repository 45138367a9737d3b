/*
 * Timeout command contract. VisitTimeoutController receives an ITimeoutResponder, pairing with
 * ITimeoutResponderElement.ServeTimeoutResponder.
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
    interface ITimeoutCmd
    {
        void VisitTimeoutController(ITimeoutResponder controler);

    }
}
