/*
 * Multi-value converter that formats a contact count in parentheses, such as "(3)". It takes the
 * contacts from a Group or from an ObservableCollection<Contact>. A Group in values[0] wins.
 * Otherwise, when there are more than two values, a Group in values[2] is used. Otherwise
 * values[0] is tried as a contact collection. Fewer than two values, or no match, gives an empty
 * string.
 */
using SeldaRix.Data;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    internal class GetContactsCount : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String ret = "";
            ObservableCollection<Contact> col = null;

            // Example: values = {a group with 3 contacts, anything} gives "(3)".
            if (values[0] != null && values[0] is Group)
            {
                col = (values[0] as Group).Contacts;
            }
            else
            {
                if (values.Count() > 2)
                {
                    if (values[2] != null && values[2] is Group)
                    {
                        col = (values[2] as Group).Contacts;
                    }
                    else
                    {
                        if (values.Length >= 2)
                        {
                            if (values[0] != null)
                            {
                                // The as cast yields null for any other type, and the result is
                                // then an empty string.
                                col = values[0] as ObservableCollection<Contact>;
                            }
                        }
                    }
                }
                else
                {
                    if (values.Length >= 2)
                    {
                        if (values[0] != null)
                        {
                            col = values[0] as ObservableCollection<Contact>;
                        }
                    }
                }
            }

            // The length check also applies to the Group branch, so a single-element array returns
            // an empty string even when it holds a Group.
            if (col != null && values.Length >= 2)
            {
                var numb = col.Count;
                ret = $"({numb})";
            }

            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
