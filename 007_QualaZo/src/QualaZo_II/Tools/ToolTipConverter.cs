/*
 * Turns a tooltip key, passed as the converter parameter, into display text and ignores the bound
 * value. A non-empty string key first gets the I18N._ result for the key itself. The switch then
 * replaces that result for listed keys, mostly with the same call on the same key. Three keys pass
 * different text to I18N._: "Synchronization", "Chat" and "Minimize". A missing, empty or
 * non-string parameter yields null.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace QualaZo.QualaZo_II.Tools
{
    public class ToolTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as string cast turns a non-string parameter into null, so a numeric or object
            // parameter yields null here and matches no case below.
            string result = !string.IsNullOrEmpty(parameter as string) ? Galrolia.Localization.I18N._(parameter as string) : null;
            // Keys not listed keep the default from the line above, so a new key needs a case only
            // when its text must differ from the key.
            switch (parameter as string)
            {
                // This case and most others pass the key unchanged, giving the same text as the
                // default above.
                case "Disconnect All":
                    result = Galrolia.Localization.I18N._("Disconnect All");
                    break;
                case "Retrieve Suspended":
                    result = Galrolia.Localization.I18N._("Retrieve Suspended");
                    break;
                case "Replace Subscribers":
                    result = Galrolia.Localization.I18N._("Replace Subscribers");
                    break;
                case "Disconnect Called":
                    result = Galrolia.Localization.I18N._("Disconnect Called");
                    break;
                case "Activate 3PTY":
                    result = Galrolia.Localization.I18N._("Activate 3PTY");
                    break;
                case "Hold the call":
                    result = Galrolia.Localization.I18N._("Hold the call");
                    break;
                case "Retrieve the call":
                    result = Galrolia.Localization.I18N._("Retrieve the call");
                    break;
                case "Select the call":
                    result = Galrolia.Localization.I18N._("Select the call");
                    break;
                case "Reject the call":
                    result = Galrolia.Localization.I18N._("Reject the call");
                    break;
                case "End Call":
                    result = Galrolia.Localization.I18N._("End Call");
                    break;
                case "Transfer the call":
                    result = Galrolia.Localization.I18N._("Transfer the call");
                    break;
                // The text passed here has a space on each side, so it differs from the key "Chat"
                // and from the text used for "Start Chat".
                case "Chat":
                    result = Galrolia.Localization.I18N._(" Chat ");
                    break;
                case "Remove Contact":
                    result = Galrolia.Localization.I18N._("Remove Contact");
                    break;
                case "Show All Numbers":
                    result = Galrolia.Localization.I18N._("Show All Numbers");
                    break;
                case "Send SMS":
                    result = Galrolia.Localization.I18N._("Send SMS");
                    break;
                case "Close":
                    result = Galrolia.Localization.I18N._("Close");
                    break;
                case "Maximize":
                    result = Galrolia.Localization.I18N._("Maximize");
                    break;
                // The text passed here ends in a space, unlike the key.
                case "Minimize":
                    result = Galrolia.Localization.I18N._("Minimize ");
                    break;
                case "Always on top toggle":
                    result = Galrolia.Localization.I18N._("Always on top toggle");
                    break;
                case "Start Chat":
                    result = Galrolia.Localization.I18N._("Start Chat");
                    break;
                case "Remove":
                    result = Galrolia.Localization.I18N._("Remove");
                    break;
                case "Remove Number":
                    result = Galrolia.Localization.I18N._("Remove Number");
                    break;
                case "Put Mobile Phone Number":
                    result = Galrolia.Localization.I18N._("Put Mobile Phone Number");
                    break;
                case "Put Mobile Phone Name":
                    result = Galrolia.Localization.I18N._("Put Mobile Phone Name");
                    break;
                case "Number":
                    result = Galrolia.Localization.I18N._("Number");
                    break;
                case "Caption":
                    result = Galrolia.Localization.I18N._("Caption");
                    break;
                case "Put Phone Name":
                    result = Galrolia.Localization.I18N._("Put Phone Name");
                    break;
                case "Find All Servers":
                    result = Galrolia.Localization.I18N._("Find All Servers");
                    break;
                case "Put IP Address":
                    result = Galrolia.Localization.I18N._("Put IP Address");
                    break;
                case "Put PIN Number":
                    result = Galrolia.Localization.I18N._("Put PIN Number");
                    break;
                case "Put Phone Number":
                    result = Galrolia.Localization.I18N._("Put Phone Number");
                    break;
                case "Put Contact Name":
                    result = Galrolia.Localization.I18N._("Put Contact Name");
                    break;
                case "All Available Groups":
                    result = Galrolia.Localization.I18N._("All Available Groups");
                    break;
                case "Bring down":
                    result = Galrolia.Localization.I18N._("Bring down");
                    break;
                // The short key is replaced by a full sentence before the I18N._ call, so this key
                // gives the longest text of any case.
                case "Synchronization":
                    result = Galrolia.Localization.I18N._("Contacts synchronization in progress...");
                    break;
                case "Filters":
                    result = Galrolia.Localization.I18N._("Filters");
                    break;
                case "External numbers":
                    result = Galrolia.Localization.I18N._("External numbers");
                    break;
                case "Put Short Phone Number":
                    result = Galrolia.Localization.I18N._("Put Short Phone Number");
                    break;
                case "Short":
                    result = Galrolia.Localization.I18N._("Short");
                    break;
            }

            // Null only when the parameter was missing, empty or not a string.
            return result;
        }

        /// <summary>
        /// Tooltips bind one way, so converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
