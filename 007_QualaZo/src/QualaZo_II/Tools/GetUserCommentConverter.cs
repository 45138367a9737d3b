/*
 * Builds a caption for an SMS log item in a WPF multi-binding from the matching contact's comment.
 * Without a converter parameter the comment is wrapped in a localized "From" pattern. With a
 * parameter and no comment found, it falls back to the parameter text, or to the number for a
 * conference item.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using SeldaRix.Data.History;
using SeldaRix.Data;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
    class GetUserCommentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            /* for sms log item data will be provided */
            SmsLogItem data = values[0] as SmsLogItem;

            // The values array needs at least two entries, or indexing throws.
            AppUser currUser = values[1] as AppUser;

            string comment = "";

            if (currUser != null && data != null)
            {
                Contact matchContact = currUser.GetMatchingContact(data);

                if (matchContact != null)
                {
                    if (parameter != null)
                    {
                        comment = matchContact.Comment;
                    }
                    else
                    {
                        // For example, a contact comment of "Sales" yields "From Sales" under the
                        // localized pattern.
                        comment = string.Format(I18N._("From {0}"), matchContact.Comment);
                    }
                }
            } // if (currUser != null && data != null)

            if (parameter != null && string.IsNullOrEmpty(comment))
            {
                // A missing item counts as non-conference, so the parameter text is used.
                if (data == null || (data != null && !data.Conference))
                {
                    comment = parameter.ToString();
                }
                else if (data != null)
                {
                    comment = data.Number;
                }
            }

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
