/*
 * Shows a held-call indicator for the AppUser in values[0] by scanning the user's
 * AllLineConnections for a route addressed to that user. With a converter parameter, any such
 * route in HOLD_ON makes the result Visible. Without a parameter, a HOLD_ON route or an auto-dial
 * connection not in RELEASE counts only while the user's own CallState is CONNECT, or is NEW_CALL,
 * ALERTING or PROCEEDING on an OUTGOING call. No match, no user or no connections gives Collapsed.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using SeldaRix.Data;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
     internal class GotHoldedCallVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility isVisible = Visibility.Collapsed;
            var appUser = values.Count<object>() > 0 && values[0] is AppUser ? values[0] as AppUser : null;
            if (appUser != null && appUser.AllLineConnections != null && appUser.AllLineConnections.Any())
            {
                foreach (var channelItem in appUser.AllLineConnections)
                {
                    // && binds tighter than ||, so the test reads: route to this user AND (state
                    // HOLD_ON OR (no parameter AND AutoDial AND CallsState text not "RELEASE")).
                    if (channelItem.CarriedObject != null && channelItem.CarriedObject is IRoute && (channelItem.CarriedObject as IRoute).Dst_Id == appUser.Id.ToString()
                             && ((channelItem.CarriedObject as IRoute).State.HasValue && (channelItem.CarriedObject as IRoute).State.Value == ECallState.HOLD_ON ||
                             parameter == null && channelItem.AutoDial && channelItem.CallsState != ECallState.RELEASE.ToString()))
                    {
                        // Exceptions while reading the user's call state are swallowed, and the
                        // scan moves on to the next connection.
                        try
                        {
                            if (parameter != null)
                            {
                                isVisible = Visibility.Visible;
                                break;
                            }
                            // An ALERTING call with CallDirection "INCOMING" does not count here,
                            // so the loop keeps looking at later connections.
                            if (appUser.CallState == "CONNECT" ||
                                ((appUser.CallState == "NEW_CALL" || appUser.CallState == "ALERTING" || appUser.CallState == "PROCEEDING") && appUser.CallDirection == "OUTGOING"))
                            {
                                isVisible = Visibility.Visible;
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return isVisible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
