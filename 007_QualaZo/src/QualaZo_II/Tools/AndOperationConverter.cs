/*
 * Multi-binding converter that ANDs its inputs, counting a value as true only if it equals boolean
 * true. An empty array gives true, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    public class AndOperationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = true;
            foreach (object value in values)
            {
                // Anything but a boxed true, such as null or the string "true", makes the result
                // false. For example, {true, "true"} gives false.
                result &= object.Equals(value, true);
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
