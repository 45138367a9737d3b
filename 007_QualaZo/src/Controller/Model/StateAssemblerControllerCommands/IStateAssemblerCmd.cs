/*
 * Command for the state assembler controller: VisitStateAssemblerController receives the
 * IStateAssemblerController to act on.
 */
using QualaZo.Controller.Commands;
using QualaZo.Model.ModelApi.CallsState;

namespace QualaZo.Controller.Model.StateAssemblerControllerCommands
{
    internal interface IStateAssemblerCmd : IAbstractCommand
    {
        void VisitStateAssemblerController(IStateAssemblerController controller);
    }
}
