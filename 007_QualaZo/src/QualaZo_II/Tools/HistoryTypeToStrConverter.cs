/*
 * Turns a call-history type into a localized label by matching its string form against five known
 * names and passing a fixed English phrase through I18N._; converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Globalization;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
    class HistoryTypeToStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = null;
            if (value != null)
            {
                try
                {
                    // Matching is exact and case-sensitive on ToString(), so an enum value and a
                    // string of the same name give the same label.
                    switch (value.ToString())
                    {
                        case "OutCall":
                            str = I18N._("Outcoming call");
                            break;
                        case "InCall":
                            str = I18N._("Incoming call");
                            break;
                        case "MissedCall":
                            str = I18N._("Missed call");
                            break;
                        case "VoiceMail":
                            str = I18N._("Voice mail");
                            break;
                        case "ReceivedBySomeone":
                            str = I18N._("Received by someone else");
                            break;
                        // Unknown names, like a null value, leave str null rather than empty, so
                        // the binding target receives null.
                        default:
                            break;
                    }
                }
                catch (InvalidCastException) { }
            }

            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
