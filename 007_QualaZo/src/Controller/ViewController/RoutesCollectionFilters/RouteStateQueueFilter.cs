using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Properties;

namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
    /// <summary>
    /// Decides which route states stay out of the queue; true means the item is removed.
    /// </summary>
    class RouteStateQueueFilter
    {
        /// <summary>
        /// Filter for collection contains Route states
        /// </summary>
        /// <param name="obj">Hole state.</param>
        /// <returns>True => state has to be removed from collection.</returns>
        public bool FilterItem(object obj)
        {
            bool remove = false;

            // Objects that are not IRouteState are always kept.
            if (obj is IRouteState)
            {
                var tmpRouteState = obj as IRouteState;
                // A route with no state is judged only by its transfer state below.
                if (tmpRouteState.State.HasValue)
                {
                    switch (tmpRouteState.State.Value)
                    {
                        case ECallState.NEW_CALL:
                            //alredy in queue
                            remove = true;
                            break;
                        case ECallState.CONNECT:
                            //Nothing to do because there is already in queue!!
                            remove = true;
                            break;
                        case ECallState.HOLD_ON:
                            //Nothing to do because there is already in queue!!
                            remove = true;
                            break;
                        case ECallState.PARKON:
                            remove = true;
                            break;
                        case ECallState.ALERTING:
                            remove = true;
                            break;
                        case ECallState.PROCEEDING:
                            //Nothing to do because that state comes just after ECallState.NEW_CALL.
                            remove = true;
                            break;
                        case ECallState.TRANSFERED:
                            // A transferred call is removed only when both hide-transfer settings
                            // are off; otherwise it stays in the queue.
                            if (!GalroliaSettings.Default.HideTransferAlerting && !GalroliaSettings.Default.HideTransferAlertingInQueue)
                            {
                                remove = true;
                            }
                            break;
                        case ECallState.DISCONNECT:
                            //Nothing to do because there is already in queue!!
                            remove = true;
                            break;
                        // Unknown states are kept, so a new call state shows up in the queue until
                        // it is listed here.
                        default:
                            //Nothing to do because unknown state!!
                            break;
                    }
                }
                // A pending transfer can remove the item whatever its call state, under the same
                // two settings.
                if (tmpRouteState.TransferState == ETransferState.PENDING)
                    if (!GalroliaSettings.Default.HideTransferAlerting && !GalroliaSettings.Default.HideTransferAlertingInQueue)
                    {
                        remove = true;
                    }
            }
            return remove;
        }
    }
}
