/*
 * WPF binding converter that shows an element only in MULTI app mode: Visible for EAppMode.MULTI,
 * Collapsed for any other value, null included. Converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class AppModeToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;
            if (Equals(value, Model.ModelApi.EAppMode.MULTI))
            {
                result = Visibility.Visible;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
