/*
 * Turns a boxed bool into display text for one-way bindings. True gives the converter parameter's
 * text, or "True" when no parameter is set. False, null or any non-bool value gives an empty
 * string, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    public class BoolToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;
            if(value != null && value.Equals(true))
            {
              result =value.ToString();
              if(parameter != null)
              {
                  result = parameter.ToString();
              }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
