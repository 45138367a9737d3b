/*
 * Takes one IStateAssemblerCmd through ServeStateAssemblerController.
 */
using QualaZo.Controller.Model.StateAssemblerControllerCommands;

namespace QualaZo.Model.ModelApi.CallsState {
    interface IStateAssemblerControllerElement {
        void ServeStateAssemblerController(IStateAssemblerCmd command);

    }
}
