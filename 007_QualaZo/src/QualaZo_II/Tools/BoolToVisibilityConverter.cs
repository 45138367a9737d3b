/*
 * WPF converter that turns a boolean into a Visibility value; the converter parameter picks which
 * hidden state false maps to, and the "-1" parameter inverts the result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden is the default. Any non-null parameter switches the false state to Collapsed,
            // e.g. value false with parameter "x" gives Collapsed.
            Visibility ret = Visibility.Hidden;
            if (parameter != null)
            {
                ret = Visibility.Collapsed;
            }

            if (value != null && value.Equals(true))
            {
                ret = Visibility.Visible;
            }

            // The "-1" parameter inverts the mapping: true gives Collapsed, and false or any other
            // non-true value gives Visible. A null value skips this block and stays Collapsed.
            if (parameter != null && parameter.Equals("-1") && value != null)
            {
                if (value.Equals(true))
                {
                    ret = Visibility.Collapsed;
                }
                else
                {
                    ret = Visibility.Visible;
                }
            }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack returns false whatever the input.
            return false;
        }
    }
}
