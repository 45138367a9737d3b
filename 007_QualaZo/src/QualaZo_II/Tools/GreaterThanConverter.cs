/*
 * WPF value converter that returns true when the bound nullable int is greater than the integer
 * given as the converter parameter.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace QualaZo.QualaZo_II.Tools
{
    public class GreaterThanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool returnValue = false;
            int parameterValue = 0;
            Nullable<int> realValue = value as Nullable<int>;

            // A missing or unparsable parameter leaves the threshold at 0. For example, value 5
            // with "3" gives true, and value 2 with "abc" is compared with 0 and also gives true.
            // A null or non-int value gives false.
            if (parameter != null)
                Int32.TryParse(parameter.ToString(), out parameterValue);

            if (realValue.HasValue)
                returnValue = realValue.GetValueOrDefault() > parameterValue && realValue.HasValue;
            return returnValue;
        }

        /// <summary>
        /// ConvertBack returns null, so only source-to-target conversion is supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            return null;
        }
    }
}
