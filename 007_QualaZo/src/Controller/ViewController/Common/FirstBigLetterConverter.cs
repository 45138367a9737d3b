/*
 * Converts a bound string for display by upper-casing its first character and leaving the rest as
 * it is; converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace QualaZo.Controller.ViewController.Common
{
    public class FirstBigLetterConverter:IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string val = (string)value;
            if (!String.IsNullOrEmpty(val))
            {
                // Null or empty input is returned unchanged; for example, "line" becomes "ine"
                // here and then "Line" on the next line.
                val = val.Substring(1, val.Length - 1);
                val = ((string)value).Substring(0, 1).ToUpper() + val;
            }
            return val;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
