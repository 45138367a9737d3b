/*
 * Filters a route collection down to parked routes. FilterItem returns true only for an
 * IRouteState whose State has a value equal to ECallState.PARKON. Null, any other object type, a
 * state without a value and every other call state all yield false.
 */
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
    class RouteStateParkedFilter
    {
        public bool FilterItem(object obj)
        {
            bool retVal = false;

            if(obj is IRouteState)
            {
                IRouteState state = obj as IRouteState;
                if(state.State.HasValue)
                {
                    ECallState stateVal = state.State.Value;
                    switch(stateVal)
                    {
                        case ECallState.PARKON:
                            retVal = true;
                            break;
                        default:
                            break;
                    }
                }
            }

            return retVal;
        }
    }
}
