/*
 * Two converters that show a scroll indicator only when content lies beyond an edge. The left one
 * checks that a single offset is above zero, and the right one checks that the visible span plus
 * the offset stops short of the full extent.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    public class ScrollbarOnFarLeftConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null hides the indicator; any non-null value must be a boxed double for the cast.
            if (value == null) return Visibility.Hidden;
            return ((double)value > 0) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


    public class ScrollbarOnFarRightConverter : IMultiValueConverter

    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Guard cases return false rather than a Visibility value.
            if (values == null) return false;
            if (values[0] == null) return false;
            if (values[1] == null) return false;
            if (values[2] == null) return false;

            if (values[0].Equals(double.NaN)) return false;
            if (values[1].Equals(double.NaN)) return false;
            if (values[2].Equals(double.NaN)) return false;

            double ht_visible = 0;
            double ht_offset = 0;
            double ht_extent = 0;
            // The three values are read as visible span, offset and extent; text that fails to
            // parse leaves 0.
            double.TryParse(values[0].ToString(), out ht_visible);
            double.TryParse(values[1].ToString(), out ht_offset);
            double.TryParse(values[2].ToString(), out ht_extent);
            // Rounding to two places keeps tiny floating-point remainders from showing the
            // indicator at the end. For example, 300 visible plus 199.996 offset rounds to 500.00,
            // which is not below an extent of 500, so the result is Hidden.
            return ((Math.Round(ht_visible + ht_offset, 2) < Math.Round(ht_extent, 2)) ? Visibility.Visible : Visibility.Hidden);

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
