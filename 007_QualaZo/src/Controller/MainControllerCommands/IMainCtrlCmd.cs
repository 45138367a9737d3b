/*
 * A command that also receives the main controller through VisitMainController.
 */
namespace QualaZo.Controller.MainControllerCommands
{
    internal interface IMainCtrlCmd : Commands.IAbstractCommand
    {
        void VisitMainController(IMainController controller);
    }
}
