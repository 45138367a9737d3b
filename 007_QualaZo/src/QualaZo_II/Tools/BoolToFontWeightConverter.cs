/*
 * Maps a binding value to a font weight, one way only: a positive int or true gives Bold, e.g. 3
 * gives Bold. Anything else gives Normal, including null, 0, negative ints, false and other types.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    public class BoolToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FontWeight ret = FontWeights.Normal;

            if (value != null)
            {
                if ((value is int && (int)value > 0) || (value is bool && (bool)value))
                {
                    ret = FontWeights.Bold;
                }
            }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
