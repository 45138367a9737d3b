/*
 * Base for Ctip2 controller commands. VisitCtip2Controller receives the ICtip2Controller, which
 * takes commands in through ServeCtip2Controller, so the two calls form a pair.
 */
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Controller.Model.Ctip2ControllerCommands
{
    interface ICtip2Cmd : IAbstractCommand
    {
        void VisitCtip2Controller(ICtip2Controller controler);
    }
}
