using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Yields true when any bound value is true (only a boxed true counts). Nothing is written
    /// back: the sources keep their values when the target changes.
    /// </summary>
    public class OrOperationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Any(value => object.Equals(value, true));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return targetTypes.Select(t => Binding.DoNothing).ToArray();
        }
    }
}
