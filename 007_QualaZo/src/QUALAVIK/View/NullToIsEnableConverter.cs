/*
 * WPF binding converter that turns any non-null value into true and null into false, so bound
 * controls are enabled only when a value exists. Converting back always throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace QualaZo.QUALAVIK.View
{
    class NullToIsEnableConverter:IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isEnable = false;
            if (value != null)
            {
                isEnable = true;
            }
            return isEnable;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

    }
}
