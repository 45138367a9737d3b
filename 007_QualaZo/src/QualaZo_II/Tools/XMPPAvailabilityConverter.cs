/*
 * Turns a collection of Communicator objects into a Visibility or a bool, chosen by the converter
 * parameter. Visible needs both an XMPP communicator in the collection and at least one XMPP
 * account in GalroliaSettings. The bool is true when any configured account is Online. Both
 * results start as Collapsed and false, which is what a null value or missing XMPPAccounts
 * settings return.
 */
using System;
using System.Linq;
using System.Windows.Data;
using SeldaRix.Data;
using System.Collections.ObjectModel;
using QualaZo.Properties;

namespace QualaZo.QualaZo_II.Tools
{
    class XMPPAvailabilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Visibility visibility = System.Windows.Visibility.Collapsed;
            bool isEnabled = false;
            string go = "Visibility";
            // The parameter "IsEnabled" selects the bool; null, empty or any other text falls back
            // to Visibility.
            if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
                go = parameter.ToString();
            
            if(value != null)
            {
                if (GalroliaSettings.Default.XMPPAccounts != null)
                {
                    bool accountsActive = (GalroliaSettings.Default.XMPPAccounts.Accounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts.Count > 0) ? true : false;

                    // A value that is not an ObservableCollection<Communicator> leaves comm null,
                    // and the Where call then throws ArgumentNullException.
                    ObservableCollection<Communicator> comm = value as ObservableCollection<Communicator>;
                    Communicator xmpp = comm.Where(p => p.Typ.Equals(CommunicatorType.XMPP)).FirstOrDefault();
                    if (xmpp != null && accountsActive)
                        visibility = System.Windows.Visibility.Visible;

                    // This result ignores the bound collection and depends only on the account
                    // states held in settings.
                    isEnabled = GalroliaSettings.Default.XMPPAccounts.Accounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts.Where(p => p.StateType == XMPPState.Online).ToList().Count > 0 ? true : false;
                }
            }

            switch (go)
            {
                case "Visibility":
                    return visibility;
                case "IsEnabled":
                    return isEnabled;

                default:
                    return visibility;

            }
        }
        public object ConvertBack(object value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
