/*
 * Command contract for the book search controller. VisitBookSearchController receives that
 * controller as its argument, so a command can call the controller's members without casting.
 */
using QualaZo.Controller.Model;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

using SeldaRix.Data;
using log4net;

namespace QualaZo.Controller.Model.BookSearchControllerCommands
{
    interface IBookSearchControllerCmd : IAbstractCommand
    {
        void VisitBookSearchController(IBookSearchController controller);
    }
}
