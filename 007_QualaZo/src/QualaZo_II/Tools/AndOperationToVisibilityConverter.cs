/*
 * Combines several bound values into one Visibility for a WPF multi-binding: Visible only when
 * every value is the boolean true, and Collapsed otherwise.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    public class AndOperationToVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Boolean result = true;
            Visibility visibility = Visibility.Collapsed;

            foreach (var v in values)
            {
                // Object.Equals compares each boxed value with true, so null, false, the string
                // "True" or any non-bool value gives Collapsed. An empty values array leaves
                // result true and gives Visible.
                result &= Object.Equals(v, true);
            }
            visibility = result.Equals(true) ? Visibility.Visible : Visibility.Collapsed;
            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
