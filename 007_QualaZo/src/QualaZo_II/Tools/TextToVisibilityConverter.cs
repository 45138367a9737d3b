/*
 * Shows an element only when its bound value has text: null or empty, as judged by IsEmpty, gives
 * Collapsed, or Hidden when any ConverterParameter is supplied so that the element still keeps its
 * layout space. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    public class TextToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility tmp = Visibility.Visible;
            if (value == null || value.ToString().IsEmpty())
            {
                tmp = Visibility.Collapsed;
                if (parameter != null)
                {
                    tmp = Visibility.Hidden;
                }
            }
            return tmp;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
