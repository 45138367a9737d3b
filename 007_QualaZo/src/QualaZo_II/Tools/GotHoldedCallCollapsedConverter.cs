using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using System;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Multi-binding converter that always returns true and ignores its values and parameter.
    /// </summary>
    class GotHoldedCallCollapsedConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool gotHolded = true;

            return gotHolded;
        }

        /// <summary>
        /// Throws, so only one-way bindings can use this converter.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
