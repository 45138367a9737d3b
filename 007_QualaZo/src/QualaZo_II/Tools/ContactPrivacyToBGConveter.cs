/*
 * WPF value converter that picks a background gradient brush, private or public, from a bool or a
 * SeldaRix.Data.Contact's Private flag, reading both brushes from a shared XAML resource
 * dictionary.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    class ContactPrivacyToBGConveter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The dictionary is built and loaded from the pack URI anew on every conversion.
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new Uri("pack://application:,,,/QualaZo;component/Resources/PhoneCTI/CommonStyles/ColorsAndBrushesInclude.xaml", UriKind.RelativeOrAbsolute);
            LinearGradientBrush foundBrush = null;
            // Public brush is the fallback for null or any value that is neither bool nor Contact.
            foundBrush = (LinearGradientBrush)rd["ContactGeneralBackgroundV_public"];
            if (value != null && value is bool)
            {
                // True selects the private brush; false keeps the public one.
                foundBrush = object.Equals(value, true) ? (LinearGradientBrush)rd["ContactGeneralBackgroundV_private"] : (LinearGradientBrush)rd["ContactGeneralBackgroundV_public"];
            }
            else if (value != null && value is SeldaRix.Data.Contact)
            {
                foundBrush = (value as SeldaRix.Data.Contact).Private ? (LinearGradientBrush)rd["ContactGeneralBackgroundV_private"] : (LinearGradientBrush)rd["ContactGeneralBackgroundV_public"];
            }

            return foundBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: binding back to the source throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
