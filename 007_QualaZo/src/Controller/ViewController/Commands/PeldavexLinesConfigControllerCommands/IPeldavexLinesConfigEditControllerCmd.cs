/*
 * Command interface whose visit method receives an edit controller for the command to act on.
 */
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.ViewController.Commands.PeldavexLinesConfigControllerCommands
{
    internal interface IPeldavexLinesConfigEditControllerCmd : IAbstractCommand
    {
        void VisitPeldavexLinesConfigController(IPeldavexConfigLineEditController controller);
    }
}
