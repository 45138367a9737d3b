/*
 * Turns a release cause into translated display text: Get gives a detail line and GetMain gives a
 * headline.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using Galrolia.Localization;

namespace QualaZo.Controller.Model.PhoneStateController.Extension {
	static class HumanERelCause {
		internal static string Get( ERelCause code ) {
			// Causes without a case leave this null; service_active, for example, yields null here
			// even though GetMain has text for it.
			string result = null;
			switch( code ) {
				case ERelCause.facility_OK:
					result = I18N._( "Service accepted" );
					break;
				case ERelCause.AlarmClockAccepted:
					result = I18N._( "Alarm clock service is accepted" );
					break;
				case ERelCause.busy_called:
					result = I18N._( "Subscriber is busy" );
					break;
				case ERelCause.damaged_called:
					result = I18N._( "Damaged subscriber" );
					break;
				case ERelCause.no_answer:
					result = I18N._( "No answer" );
					break;
				case ERelCause.timeout_digit:
					result = I18N._( "Dialing timeout" );
					break;
			}

			return result;
		}

		internal static string GetMain( ERelCause eRelCause ) {
			string result;
			switch( eRelCause ) {
				case ERelCause.facility_OK:
				// Both acceptance causes share one headline.
				case ERelCause.AlarmClockAccepted:
					result = I18N._( "Operation confirmed" );
					break;
				case ERelCause.service_active:
					result = I18N._( "Service active" );
					break;
				case ERelCause.service_deactive:
					result = I18N._( "Service disabled" );
					break;
				// Any cause not listed above, including busy_called and no_answer, is shown as a
				// failed connection.
				default:
					result = I18N._( "Connection failed" );
					break;
			}
			return result;
		}
	}
}
