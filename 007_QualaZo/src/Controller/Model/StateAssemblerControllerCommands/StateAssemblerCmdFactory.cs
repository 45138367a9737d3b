/*
 * Builds the state assembler commands from one facade given at construction: each Get method
 * returns a new command bound to that same facade, so all commands from one factory act on the
 * same element.
 */
using System;

using QualaZo.Model.ModelApi.CallsState;

namespace QualaZo.Controller.Model.StateAssemblerControllerCommands
{
    public class StateAssemblerCmdFactory
    {
        private IStateAssemblerControllerElement facade = null;

        internal StateAssemblerCmdFactory(IStateAssemblerControllerElement cFacade)
        {
            // A null facade is rejected here, so every command the factory builds later gets a
            // non-null facade.
            if (cFacade != null)
            {
                facade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        internal GetRouteStateCollectionCmd GetGetServiceCmd()
        {
            return new GetRouteStateCollectionCmd(facade);
        }

        internal RemoveOwnRouteStateObserver GetRemoveOwnRouteStateObserver()
        {
            return new RemoveOwnRouteStateObserver(facade);
        }

        internal AddOwnRouteStateObserver GetAddOwnRouteStateObserver()
        {
            return new AddOwnRouteStateObserver(facade);
        }

        internal TempChangeBellManagCmd GetTempChangeBellManagCmd()
        {
            return new TempChangeBellManagCmd(facade);
        }
    }
}
