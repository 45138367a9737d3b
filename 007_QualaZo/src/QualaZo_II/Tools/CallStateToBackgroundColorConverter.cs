/*
 * Turns a call channel into the background brush for its row, choosing a color from the channel's
 * call state text and from whether the channel is the user's own.
 */
using System;
using System.Windows.Media;
using System.Windows.Data;
using SeldaRix.Data;

namespace QualaZo.QualaZo_II.Tools
{
	public class CallStateToBackgroundColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Anything that is not a ChannelItem, including null, leaves state null, so the result
			// is a transparent brush.
			ChannelItem state = value != null && value is ChannelItem ? value as ChannelItem : null;

			Color color = Colors.Transparent;
			// Pale green used instead of PeachPuff for the user's own channels in the in-progress
			// states such as MAKE_CALL, PROCEEDING and RESERVE_ST.
			Color mycol = Color.FromRgb(191, 238, 191);

			if (state != null)
			{
				// Matching is on the exact, case-sensitive string; unlisted states and the empty
				// cases keep Transparent. For example, CONNECT gives LightGreen when Mine is true
				// and Salmon when it is false.
				switch (state.CallsState)
				{
				case "MAKE_CALL":
					color = state.Mine ? mycol : Colors.PeachPuff;
					break;
				case "AUTOMAKE":
					color = state.Mine ? mycol : Colors.PeachPuff;
					break;
				case "ECHO":
					color = state.Mine ? mycol : Colors.PeachPuff;
					break;
				case "NEW_CALL":
					color = Colors.Salmon;
					break;
				case "NEW_OC":
					color = Colors.Salmon;
					break;
				case "HOLD_ON":
					color = state.Mine ? mycol : Colors.PeachPuff;
					break;
				case "HOLD_REJECT":
					break;
				case "PROCEEDING":
					color = state.Mine ? mycol : Colors.PeachPuff;
					break;
				case "ALERTING":
					color = state.Mine ? mycol :  Colors.PeachPuff;
					break;
				case "CONNECT":
					color = state.Mine ? Colors.LightGreen : Colors.Salmon;
					break;
				case "DISCONNECT":
					color = Colors.LightYellow;
					break;
				case "RELEASE":
					break;
				case "THREE_PTY":
					break;
				case "TRANSFERED":
					color = Colors.Yellow;
					break;
				case "PARKON":
					color = Colors.LightBlue;
					break;
				case "END_CALL":
					break;
				case "EV_HOLD_RES":
					break;
				case "_3PTY":
					break;
				case "PARK_ST":
					color = Colors.LightBlue;
					break;
				case "RESERVE_ST":
					color = state.Mine ? mycol :  Colors.PeachPuff;
					break;
				case "UNRESERVE_ST":
					break;
				default:
					break;
				}
			}

			// A new SolidColorBrush is built on every call.
			return new SolidColorBrush(color);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only one-way conversion is supported; converting back throws.
			throw new NotImplementedException();
		}

	}
}
