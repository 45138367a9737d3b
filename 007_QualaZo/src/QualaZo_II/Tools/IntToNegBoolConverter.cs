/*
 * Converts an int binding value to a bool that is true only when the value is below a threshold,
 * which is 1 by default and can be replaced by an int converter parameter; converting back is not
 * supported.
 */
using System;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    [ValueConversion(typeof(int), typeof(bool))]
    class IntToNegBoolConverter : IValueConverter
    {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            bool res = false;
            // With the default threshold of 1 the result is true exactly for zero and negative
            // values, e.g. 0 gives true and 1 gives false.
            int arg = 1;

            // A parameter given as text, such as a plain XAML ConverterParameter string, is not an
            // int and leaves the threshold at 1.
            if (parameter != null && parameter is int)
            {
                arg = (int)parameter;
            }

            if (value != null)
            {
                // A non-null value that is not an int throws on the cast. Values below arg
                // yield true.
                int tmp = (int)value;
                if (tmp < arg)
                {
                    res = true;
                }
            }
            return res;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
