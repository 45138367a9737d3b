/*
 * Acts as a predicate for a route collection view. It keeps routes that are transferred, or that
 * have a pending or done transfer, according to the user's hide settings. Objects that are not
 * IRouteState are rejected.
 */
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Properties;

namespace QualaZo.Controller.ViewController.RoutesCollectionFilters
{
	public class RouteStateTransferedFilter
	{
		public bool FilterItem(object obj)
		{
			bool result = false;
			if (obj is IRouteState)
			{
				IRouteState route = obj as IRouteState;
				if (route.State.HasValue)
				{
					ECallState state = route.State.Value;
					if (state == ECallState.TRANSFERED)
					{
						// The second condition ignores TransferState, so any TRANSFERED route
						// passes when alerting is shown but hidden in the queue.
						if ((route.TransferState == ETransferState.DONE && !GalroliaSettings.Default.HideTransferDone)
							|| (!GalroliaSettings.Default.HideTransferAlerting && GalroliaSettings.Default.HideTransferAlertingInQueue))
						{
							result = true;
						}
					}
				}
				// This check runs even without a State value; a DONE transfer with
				// HideTransferDone false passes through either branch.
				if (route.TransferState == ETransferState.PENDING)
				{
					if (!GalroliaSettings.Default.HideTransferAlerting && GalroliaSettings.Default.HideTransferAlertingInQueue)
					{
						result = true;
					}
				}
				else if (route.TransferState == ETransferState.DONE && !GalroliaSettings.Default.HideTransferDone)
				{
					result = true;
				}
			}
			return result;
		}
	}
}
