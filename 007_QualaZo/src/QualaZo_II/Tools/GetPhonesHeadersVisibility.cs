/*
 * Binding converter that collapses a phone header when the bound list of MobilePhone or Phone
 * items holds more than one entry, and shows it otherwise.
 */
using SeldaRix.Data;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    public class GetPhonesHeadersVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = Visibility.Visible;
            // Any other value, null included, matches neither list type and leaves the result
            // Visible; e.g. two phones give Collapsed, one or none give Visible.
            List<MobilePhone> mobilePhones = value as List<MobilePhone>;
            List<Phone> phones = value as List<Phone>;
            if (mobilePhones != null)
            {
                visibility = mobilePhones.Count > 1 ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (phones != null)
            {
                visibility = phones.Count > 1 ? Visibility.Collapsed : Visibility.Visible;
            }

            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
