/*
 * Command contract whose visit method receives the book collector controller, so the command can
 * act on it directly.
 */
using SeldaRix.Data;
using QualaZo.Controller.Commands;
using QualaZo.QualaZo_II.Tools;
using log4net;

namespace QualaZo.Controller.Model.BookCollectorControllerCommands
{
    interface IBookCmd : IAbstractCommand
    {
        void VisitBookCollectorController(IBookCollectorController controller);
    }
}
