/*
 * Returns Collapsed for a call route that belongs to someone else and has a state. values[0] must
 * be an IRoute and values[1] an AppUser, and both are read only when at least two values are
 * bound. The result stays Visible when either is missing or of the wrong type, when Dst_Id equals
 * the user's Id as text, or when the route's State is null.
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
    internal class CallIsMineVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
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
                        // This is an exact string comparison: Dst_Id "42" with user Id 42 matches
                        // and keeps the row Visible.
                        if (route.Dst_Id != appUser.Id.ToString())
                        {
                            if (route.State.HasValue)
                            {
                                isVisible = Visibility.Collapsed;
                            }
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
