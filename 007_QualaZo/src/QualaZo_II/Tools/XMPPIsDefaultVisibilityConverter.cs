/*
 * Ignores the bound value and returns Visible only when the settings list more than one XMPP
 * account; no settings, no accounts or a single account give Collapsed. Two accounts, for example,
 * give Visible. Converting back is not supported.
 */
using QualaZo.Properties;
using System;
using System.Windows;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class XMPPIsDefaultVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility result = Visibility.Collapsed;
            result = GalroliaSettings.Default.XMPPAccounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
