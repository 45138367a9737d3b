/*
 * Maps an SMS status to a localized word, either through the static Convert that other converters
 * call or through the binding Convert, which passes the value as a nullable SmsStatus.
 * RapportReceive, Waiting and Received share the word for Received.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Globalization;
using Galrolia.Localization;
using SeldaRix.Data.History;

namespace QualaZo.QualaZo_II.Tools
{
    internal class SmsStatusToTextConverter : IValueConverter
    {
        /// <summary>
        /// With forcontact true, every status yields an empty string except Deleted; a null status
        /// or an unlisted value matches no case and also returns empty.
        /// </summary>
        public static string Convert(SmsStatus? status, bool forcontact = false)
        {
            string str = "";
                switch (status)
                {
                    case (SmsStatus.Sending):
                        if (!forcontact)
                            str = I18N._("Sending");
                        break;
                    case (SmsStatus.NotSent):
                        if (!forcontact)
                            str = I18N._("No Sent");
                        break;
                    case (SmsStatus.SentOk):
                        if (!forcontact)
                            str = I18N._("Sent");
                        break;
                    case (SmsStatus.SentReject):
                        if (!forcontact)
                            str = I18N._("Rejected");
                        break;
                    case (SmsStatus.Delivered):
                        if (!forcontact)
                            str = I18N._("Delivered");
                        break;
                    case (SmsStatus.NonDelivered):
                        if (!forcontact)
                            str = I18N._("No Delivered");
                        break;
                    case (SmsStatus.RapportReceive):
                    case (SmsStatus.Waiting):
                    case (SmsStatus.Received):
                        if (!forcontact)
                            str = I18N._("Received");
                        break;
                    case (SmsStatus.NonReceive):
                        if (!forcontact)
                            str = I18N._("No Received");
                        break;
                    // Deleted is the only case not gated by forcontact, so its word Read shows in
                    // both modes.
                    case (SmsStatus.Deleted):
                        str = I18N._("Read");
                        break;
                    default:
                        break;
                }

            return str;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast gives null for anything that is not an SmsStatus, which yields an empty
            // string; this path always uses the non-contact wording.
            return Convert(value as SmsStatus?, false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
