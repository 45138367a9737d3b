/*
 * Decides whether a call route row shows, from an IRoute in values[0] and an AppUser in values[1].
 * With fewer than two values, wrong types or a route without State, it stays Visible. A converter
 * parameter switches between two rule sets. With it, released or ended routes are hidden, and
 * routes for another destination show only in NEW_CALL, NEW_OC or PARK_ST. Without it, only routes
 * for another destination in CONNECT are hidden.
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
    internal class RouteDstToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility isVisible = Visibility.Visible;
            if (values != null)
            {
                var route = values.Count() > 1 && values[0] is IRoute ? values[0] as IRoute : null;
                if (route != null)
                {

                    var appUser = values.Count() > 1 && values[1] is AppUser ? values[1] as AppUser : null;
                    if (appUser != null)
                    {
                        if (route.State.HasValue)
                        {
                            // The release check ignores the destination, so a released route
                            // addressed to this user is hidden too.
                            if (parameter != null)
                            {
                                if (route.State.Value == ECallState.RELEASE || route.State.Value == ECallState.END_CALL)
                                {
                                    isVisible = Visibility.Collapsed;
                                }
                            }
                            // Example with Dst_Id "5" and user Id 7: with a parameter, NEW_OC
                            // stays Visible and CONNECT is Collapsed. Without a parameter, CONNECT
                            // is Collapsed and HOLD_ON stays Visible.
                            if (route.Dst_Id != appUser.Id.ToString())
                            {
                                if (parameter == null && route.State.Value == ECallState.CONNECT)
                                {
                                    isVisible = Visibility.Collapsed;
                                }
                                else if (parameter != null && route.State.Value != ECallState.NEW_CALL && route.State.Value != ECallState.NEW_OC && route.State.Value != ECallState.PARK_ST)
                                {
                                    isVisible = Visibility.Collapsed;
                                }
                            }
                            

                        }
                    }
                }
            }
 
            return isVisible;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
