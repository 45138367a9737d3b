/*
 * Decides whether a contact row's status element is shown, for a multi-binding whose first value
 * is a contact list item. A value that is not such an item, or that wraps no contact, stays
 * Visible. The checks run in order and each later one overwrites earlier results, so the final
 * XMPP check can make any contact Visible again.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using QualaZo.Properties;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.QualaZo_II.Tools
{
    class StatusToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility ret = Visibility.Visible;
            Contact value = values[0] as ContactsListItem == null ? null : (values[0] as ContactsListItem).Contact;

            if (value != null)
            {

                // A contact with no AppState and no phones is hidden. At this stage only
                // PersonInternal contacts stay visible.
                if (string.IsNullOrEmpty(value.AppState) 
                        && (value.Phones == null || value.Phones.Count == 0)
                   )
                {
                    ret = Visibility.Collapsed;
                }
                else
                    // osoba wewnêtrzna z numerem
                    if (string.IsNullOrEmpty(value.Number) && value.Type != TypeOfContact.PersonInternal)
                    {
                        ret = Visibility.Collapsed;
                    }
                    else
                        // w przeciwnym razie same osoby wewnêtrzne
                        if (!(value.Type == TypeOfContact.PersonInternal))
                        {
                            ret = Visibility.Collapsed;
                        }

                    // Runs for every contact, not only after the else chain above. AppState
                    // "UNAVAILABLE" hides the element, even for an internal contact that would
                    // otherwise be visible.
                    if (!string.IsNullOrEmpty(value.AppState)
                            && value.AppState == "UNAVAILABLE")
                    {
                        ret = Visibility.Collapsed;
                    }

                    // When at least one XMPP account is configured, a non-empty IM address
                    // overrides all earlier results and shows the element.
                    if (GalroliaSettings.Default.XMPPAccounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts.Count > 0)
                        if (!string.IsNullOrEmpty(value.IM))
                        {
                            ret = Visibility.Visible;
                        }

            }

            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
