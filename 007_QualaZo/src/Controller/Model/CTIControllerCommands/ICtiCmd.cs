/*
 * Command contract for the CTI controller. VisitCtiController takes the ICTIController, so each
 * command works on the typed controller.
 */
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;

namespace QualaZo.Controller.Model.CTIControllerCommands
{
    interface ICtiCmd : IAbstractCommand
    {
        void VisitCtiController(ICTIController controler);
    }
}
