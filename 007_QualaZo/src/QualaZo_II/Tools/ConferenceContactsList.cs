/*
 * Filters a contacts collection for a WPF multi-binding, taking the list from values[0] and an
 * AppUser from values[1] and returning a new collection without the user's own entries. Null is
 * returned when the inputs have other types or the list is empty, and ConvertBack is unsupported.
 */
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    class ConferenceContactsList : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<ContactsListItem> resultCollection = null;
            AppUser myUser = null;

            if (values != null && values.Any() && values[0] is ObservableCollection<ContactsListItem>) {
                if (values[1] != null && values[1] is AppUser) {
                    myUser = values[1] as AppUser;

                    ObservableCollection<ContactsListItem> contactsCollection = values[0] as ObservableCollection<ContactsListItem>;
                    if (contactsCollection.Any()) {
                        resultCollection = new ObservableCollection<ContactsListItem>();
                        Contact myContact = myUser.GetAppUserContact;
                        foreach (ContactsListItem item in contactsCollection) {
                            // The object casts force a reference comparison, skipping any
                            // overloaded equality on Contact. When myContact is null no item
                            // passes, so the result is an empty collection rather than null.
                            if (!item.IsMine && myContact != null && (object)item.Contact != (object)myContact) {
                                resultCollection.Add(item);
                            }
                        }
                    }
                }
            }

            return resultCollection;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Binding must be one-way, since the filtered list cannot be split back into its
            // inputs.
            throw new NotSupportedException();
        }
    }
}
