/*
 * Colors a bound number red when it is less than the converter parameter and black otherwise; both
 * are parsed as int.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Media;
using System.Globalization;

namespace QualaZo.QualaZo_II.Tools
{
    public class LessThanConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Brush color = Brushes.Black;
            int comparedValue = 0;
            int comparingValue = 0;

            // A missing or unparsable value or parameter counts as 0; for example, value "abc"
            // with parameter "5" compares 0 with 5 and gives red.
            if (value != null)
                int.TryParse(value.ToString(), out comparingValue);

            if (parameter != null)
                int.TryParse(parameter.ToString(), out comparedValue);

            if (comparingValue < comparedValue)
                color = Brushes.Red;

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
