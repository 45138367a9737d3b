/*
 * Multi-binding converter that subtracts every later value from the first, e.g. values 300, 20 and
 * 5 give 275.0, while an empty array gives 0. Each element is unboxed as double, so an int or
 * DependencyProperty.UnsetValue throws InvalidCastException.
 */
using System;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class SubstractValueConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values,
        Type targetType,
        object parameter,
        System.Globalization.CultureInfo culture)
        {
            double valueToReturn = 0;
            if (values.Length > 0)
            {
                valueToReturn = (double)values[0];
                for (int i = 1; i < values.Length; i++)
                {
                    valueToReturn -= (double)values[i];
                }
            }
            return valueToReturn;
        }

        public object[] ConvertBack(object value,
          Type[] targetTypes,
          object parameter,
          System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
