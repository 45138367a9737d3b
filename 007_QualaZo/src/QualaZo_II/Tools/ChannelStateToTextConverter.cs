/*
 * Turns a call channel into the localized status text shown for it. The channel's call state
 * string picks a fixed English phrase passed through I18N._, while DISCONNECT and RELEASE instead
 * ask GetRelCauseString to describe why the call ended, using the release cause on the channel's
 * carried route. States with no case, or with an empty case, yield an empty string.
 */
using System;
using System.Windows.Data;
using SeldaRix.Data;
using Galrolia.Localization;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.QualaZo_II.Tools {
	class ChannelStateToTextConverter : IValueConverter {
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// The as cast makes any non-ChannelItem value null, so such input produces an empty
			// string instead of throwing.
			ChannelItem state = value != null ? value as ChannelItem : null;

			string state_text = string.Empty;

			if (state != null) {
				// States are matched as exact, case-sensitive strings; PARKON and PARK_ST both
				// show Parked.
				switch (state.CallsState) {
					case "MAKE_CALL":
						state_text = I18N._("Handset Up");
						break;
					case "ECHO":
						state_text = I18N._("Dialing");
						break;
					case "NEW_CALL":
						state_text = I18N._("Ringing");
						break;
					case "NEW_OC":
						state_text = I18N._("Waiting");
						break;
					case "HOLD_ON":
						state_text = I18N._("Suspended");
						break;
					case "HOLD_REJECT":
						break;
					case "PROCEEDING":
						state_text = I18N._("Calling");
						break;
					case "ALERTING":
						state_text = I18N._(" Call");
						break;
					case "CONNECT":
						state_text = I18N._("Call");
						break;
					case "DISCONNECT":
						// DISCONNECT and RELEASE share the same text, which comes from the release
						// cause rather than from the state.
						state_text = GetRelCauseString(state);
						break;
					case "RELEASE":
						state_text = GetRelCauseString(state);
						break;
					case "THREE_PTY":
						break;
					case "TRANSFERED":
						state_text = I18N._("Transfered");
						break;
					case "PARKON":
						state_text = I18N._("Parked");
						break;
					case "END_CALL":
						break;
					case "EV_HOLD_RES":
						break;
					case "_3PTY":
						break;
					case "PARK_ST":
						state_text = I18N._("Parked");
						break;
					case "RESERVE_ST":
						state_text = I18N._("Reserved");
						break;
					case "UNRESERVE_ST":
						break;
				}
			}

			return state_text;
		}

		/// <summary>
		/// Returns an empty string unless the channel carries an IRoute with a ReleaseCause value;
		/// otherwise it maps that cause to a phrase. Many causes share one phrase: TpXD,
		/// error_network, LCR, access_class_err, the CLIR and restriction causes and limit_price
		/// all give Access exceeded, while causes with empty cases, such as normal, stay empty.
		/// </summary>
		private string GetRelCauseString(ChannelItem state) {
			string rel_cause = string.Empty;

			if (state != null && state.CarriedObject != null && state.CarriedObject is IRoute && (state.CarriedObject as IRoute).ReleaseCause.HasValue) {
				// Example: a route released with busy_called shows Number is busy, while
				// no_channel, overflow_loom and no_resources all show Line is busy.
				switch ((state.CarriedObject as IRoute).ReleaseCause.Value) {
					case ERelCause.normal:
						break;
					case ERelCause.phone_block:
						break;
					case ERelCause.time_talk:
						break;
					case ERelCause.price:
						break;
					case ERelCause.authorization:
						rel_cause = I18N._("No access");
						break;
					case ERelCause.facility_OK:
						break;
					case ERelCause.facility_rejected:
						rel_cause = I18N._("Service rejected");
						break;
					case ERelCause.TpXD:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.error_network:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.timeout_digit:
						break;
					case ERelCause.timeout_alerting:
						// timeout_alerting, timeout_dismiss and no_answer all map to Not answered.
						rel_cause = I18N._("Not answered");
						break;
					case ERelCause.timeout_dismiss:
						rel_cause = I18N._("Not answered");
						break;
					case ERelCause.LCR:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.error_ExMSNDDI:
						break;
					case ERelCause.wrong_number:
						rel_cause = I18N._("Unknown number");
						break;
					case ERelCause.reject_call:
						rel_cause = I18N._("Call dissmissed");
						break;
					case ERelCause.busy_called:
						rel_cause = I18N._("Number is busy");
						break;
					case ERelCause.damaged_called:
						rel_cause = I18N._("Number is broken");
						break;
					case ERelCause.no_channel:
						rel_cause = I18N._("Line is busy");
						break;
					case ERelCause.cause_off:
						rel_cause = I18N._("Number is off");
						break;
					case ERelCause.wrong_PickUp:
						break;
					case ERelCause.overflow_loom:
						rel_cause = I18N._("Line is busy");
						break;
					case ERelCause.access_class_err:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.no_major_number:
						break;
					case ERelCause.CLIR_prohibit:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.cause_urgent_conn_restrict:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.private_conn_restrict:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.urgent_ring_restrict:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.no_CLIP:
						break;
					case ERelCause.service_active:
						break;
					case ERelCause.service_deactive:
						break;
					case ERelCause.service_error:
						rel_cause = I18N._("Unknown number");
						break;
					case ERelCause.no_resources:
						rel_cause = I18N._("Line is busy");
						break;
					case ERelCause.no_answer:
						rel_cause = I18N._("Not answered");
						break;
					case ERelCause.MCID:
						break;
					case ERelCause.ISDN:
						break;
					case ERelCause.call_awarded:
						break;
					case ERelCause.call_intercepted:
						break;
					case ERelCause.call_transfered:
						break;
					case ERelCause.DND:
						rel_cause = I18N._("Number unaccessible");
						break;
					case ERelCause.account:
						break;
					case ERelCause.limit_price:
						rel_cause = I18N._("Access exceeded");
						break;
					case ERelCause.AlarmClockAccepted:
						break;
					case ERelCause.facility_Queue:
						break;
					case ERelCause.NewMesage:
						break;
					case ERelCause.wrong_codec:
						break;
					case ERelCause.Error:
						break;
				}
			}

			return rel_cause;
		}

		/// <summary>
		/// Only one-way conversion is supported; converting back throws.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotImplementedException();
		}

	}
}
