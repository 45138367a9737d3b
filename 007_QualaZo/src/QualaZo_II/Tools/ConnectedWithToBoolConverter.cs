/*
 * Binding converter that gives true when the converter parameter equals the bound value and false
 * otherwise, including when no parameter is set. Converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class ConnectedWithToBoolConverter : IValueConverter
    {
        #region Implementation of IValueConverter
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool retVal = false;
            if (parameter != null)
            {
                retVal = parameter.Equals(value);
            }
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
