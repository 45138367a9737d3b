/*
 * A multi-value WPF converter that turns a conference participant's state into one localized
 * label. It reads up to four bound values by position: call state text, switching state text, an
 * int index and a bool flag. The switching state is checked first, and only when the index is
 * missing or 0. When the flag is true, the call state can then replace that label.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Galrolia.Localization;
using System.Globalization;

namespace QualaZo.QualaZo_II.Tools
{
    class ConferencePartStateConverter : IMultiValueConverter
    {

        /// <summary>
        /// The values are matched by position. Values of the wrong type count as missing, and any
        /// values past the fourth are ignored.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string partCallState = string.Empty;
            string partCommutState = string.Empty;
            int? partIndex = null;
            bool? partControlled = null;

            // "Added" is the default label. It is kept when values is null or empty, or when no
            // rule below changes it.
            string result = I18N._("Added");

            // The Where(x => true).Any() check is true only for a non-empty array, so reading
            // values[0] is safe inside this block.
            if (values != null && values.Where(x => true).Any())
            {
                #region Odczyt wartości
                if (values[0] != null)
                {
                    // A value that is not a string becomes an empty string, so the rules below
                    // skip it.
                    partCallState = values[0] is string ? values[0] as string : string.Empty;
                }

                if (values != null && values.Count() > 1)
                {
                    if (values[1] != null)
                    {
                        partCommutState = values[1] is string ? values[1] as string : string.Empty;
                    }
                }

                if (values != null && values.Count() > 2)
                {
                    if (values[2] != null)
                    {
                        // Only a boxed int is accepted. A long or the string "1" leaves partIndex
                        // null, which is treated like index 0.
                        partIndex = values[2] is int ? values[2] as int? : null;
                    }
                }

                if (values != null && values.Count() > 3)
                {
                    if (values[3] != null)
                    {
                        // Only a boxed bool counts. Anything else leaves partControlled null, so
                        // the call state is never applied.
                        partControlled = values[3] is bool ? values[3] as bool? : null;
                    }
                }
                #endregion

                #region Priorytety odczytu danych o stanie uczestnika konferencji
                if (!string.IsNullOrEmpty(partCommutState))
                {
                    // The switching state affects only index 0 or a missing index. For example,
                    // index 2 with "OFF" keeps "Added".
                    if (!partIndex.HasValue || (partIndex.HasValue && partIndex.Value == 0))
                    {
                        if (partCommutState == "OFF" || partCommutState == "OUTOFORDER")
                        {
                            result = I18N._("Not available");
                        }
                        else if (partCommutState == "FREE" || partCommutState == "SLEEP")
                        {
                        }
                        else
                        {
                            // Any other non-empty switching state that is not listed, for example
                            // "TALK", counts as busy.
                            result = I18N._("Busy");
                        }
                    }
                }

                string partCallStateText = string.Empty;

                if (!string.IsNullOrEmpty(partCallState))
                {
                    // States that are not listed, and case variants such as "dial", leave
                    // partCallStateText empty.
                    switch (partCallState)
                    {
                        case "New":
                            partCallStateText = I18N._("Added");
                            break;
                        case "Dial":
                            partCallStateText = I18N._("Dialing");
                            break;
                        case "Connect":
                            partCallStateText = I18N._("Connected");
                            break;
                        case "Busy":
                            partCallStateText = I18N._("Busy");
                            break;
                        case "Reject":
                            partCallStateText = I18N._("Rejected");
                            break;
                        case "NoAnswer":
                            partCallStateText = I18N._("Not answered");
                            break;
                        case "TpxD":
                            partCallStateText = I18N._("No access");
                            break;
                        case "InvNumber":
                            partCallStateText = I18N._("Wrong number");
                            break;
                        case "Service":
                            partCallStateText = I18N._("Service is on");
                            break;
                        case "NoChannel":
                            partCallStateText = I18N._("No translations");
                            break;
                        case "Normal":
                            partCallStateText = I18N._("Disconnected");
                            break;
                        case "Remove":
                            partCallStateText = I18N._("Removed");
                            break;
                        default:
                            break;
                    }
                }

                // The call state is used only when the flag is true. For example, "Dial" then
                // gives "Dialing", even if the switching state had already produced "Busy".
                if (partControlled.HasValue && partControlled.Value)
                {
                    if (string.IsNullOrEmpty(partCallStateText))
                    {
                        // The check compares the result with the translated "Added". So with the
                        // flag true, an unknown call state and switching state FREE, the returned
                        // label is an empty string, while "Not available" or "Busy" would be kept.
                        if (result == I18N._("Added"))
                        {
                            result = partCallStateText;
                        }
                    }
                    else
                    {
                        result = partCallStateText;
                    }
                }
                #endregion
            }

            // A localized string is always returned, whatever targetType is requested.
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
