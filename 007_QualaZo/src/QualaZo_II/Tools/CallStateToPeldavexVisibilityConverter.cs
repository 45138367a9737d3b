/*
 * Decides whether call-related controls are shown, either per channel by matching it against the
 * user's current connected call, or globally from a single state value.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Linq;
using SeldaRix.Data;

namespace QualaZo.QualaZo_II.Tools
{
	public class CallStateToPeldavexVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A missing, null or non-ChannelItem first value gives null, and the same holds for
			// the AppUser in the second position; either null keeps the result Collapsed.
			ChannelItem state = values.Count() >= 1 ? (values[0] != null && values[0] is ChannelItem ? values[0] as ChannelItem : null) : null;
			AppUser user = values.Count() >=2 ? (values[1] != null && values[1] is AppUser ? values[1] as AppUser : null) : null;

			Visibility visibility = Visibility.Collapsed;

			if (user != null && state != null && user.CallReference.HasValue && (user.CallState == "CONNECT"))
			{
				// The user's numeric call reference is compared as text; for example, a reference
				// of 42 matches only a channel whose ActualCR is exactly "42".
				if (user.CallReference.Value.ToString() == state.ActualCR)
				{
					switch (state.CallsState)
					{
						case "CONNECT":
							visibility = Visibility.Visible;
							break;
						default:
							break;
					}
				}
			}

			return visibility;
		}
		
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

	}

	public class CallStateToGlobalPeldavexVisibilityConverter : IMultiValueConverter
	{
		/// <summary>
		/// Returns a bool rather than a Visibility: true only when the first value's ToString() is
		/// exactly CONNECT, and false for null, no values or any other text.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string state = values != null && values.Any() && values[0] != null ? values[0].ToString() : null;

			bool is_visible = false;

			if (state != null && state == "CONNECT")
			{
				is_visible = true;
			}

			return is_visible;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

	}
}
