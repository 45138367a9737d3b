/*
 * A WPF multi-value converter that returns the first bound string. When that string is null or
 * empty, it returns the converter parameter in its place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.Globalization;

namespace QualaZo.QualaZo_II.Tools
{
    class ChangeStringIfEmptyConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only values[0] is read. A value that is not a string becomes null through the as
            // cast, so it also takes the fallback.
            string result = values[0] as string;
            string param = parameter as string;
            if (string.IsNullOrEmpty(result))
            {
                // If the parameter is not a string, param is null, so the converter returns null.
                result = param;
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
