/*
 * Conference command contract. IConferencesControllerElement.ServeConferencesController accepts
 * it, and VisitConferencesController hands back the typed controller.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Conferences.Commands
{
    interface IConferCtrlCmd : IAbstractCommand
    {
        void VisitConferencesController(IConferencesController controller);
    }
}
