/*
 * WPF value converter that maps a boolean binding value to a brush: gold for true, white for
 * everything else; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace QualaZo.QualaZo_II.Tools
{
    class BoolToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Brush brush = Brushes.White;
            // Equals(true) matches only a boxed true, so null, false or a non-boolean value all
            // stay white.
            if (value != null && value.Equals(true))
            {
                brush = Brushes.Gold;
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
