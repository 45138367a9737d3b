/*
 * Maps a binding value to true when it is non-null and false when it is null, for use as an
 * enabled flag; converting back turns true into false and false into null.
 */
using System;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class NullToIsEnableConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;
            if (value != null)
            {
                result = true;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            bool? result;
            result = null;

            // When value is null or not a bool, the as-cast yields an empty nullable and reading
            // Value throws InvalidOperationException.
            if ((value as bool?).Value == true)
            {
                result = false;
            }
            else
            {
                result = null;
            }
            return result;
        }

        #endregion
    }
}
