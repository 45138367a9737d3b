/*
 * Builds a caption for an SMS log item in a WPF multi-binding, reading values[0] as SmsLogItem and
 * values[1] as AppUser. An item with a conference id shows its conference name, or a localized
 * "Conference" label when the name is empty. Any other item shows the comment of the user's
 * matching contact. The result is an empty string when either value is null or of another type, or
 * when no contact matches.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using SeldaRix.Data.History;
using SeldaRix.Data;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
    class SMSGetUserCommentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            /* for sms log item data will be provided */
            SmsLogItem data = values[0] as SmsLogItem;

            AppUser currUser = values[1] as AppUser;

            string comment = "";

            if (currUser != null && data != null)
            {
                // The conference check comes first, so a conference item never looks up a contact.
                if (!string.IsNullOrEmpty(data.ConfId))
                {
                    if (!string.IsNullOrEmpty(data.ConfName))
                    {
                        comment = data.ConfName;
                    }
                    else
                    {
                        comment = I18N._("Conference");
                    }
                }
                else
                {
                    Contact matchContact = currUser.GetMatchingContact(data);

                    if (matchContact != null)
                    {
                        // The parameter makes no difference here: both branches take the contact's
                        // comment unchanged.
                        if (parameter != null)
                        {
                            comment = matchContact.Comment;
                        }
                        else
                        {
                            comment = matchContact.Comment;
                        }
                    }
                }
            } // if (currUser != null && data != null)

            return comment;
        }

        /// <summary>
        /// Binding is one-way, so converting back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
