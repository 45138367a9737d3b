/*
 * WPF multi-value converters that turn contact, call and SMS-log data into display text, a
 * Visibility or a bool. GetPresentationNumber and GetPresentationNumberConf pick one number from a
 * Contact and pass phone entries through ClirTypeConverter, which swaps in the localized
 * "(Restricted)" text when the phone's CLIR flag is set; the chosen text is then wrapped in
 * parentheses. SmsLogItemClirTypeConverter applies the same restriction to SMS log entries through
 * the contact matched by the user. No converter keeps state between calls, and none converts back:
 * ConvertBack either throws or returns null, so they only suit one-way bindings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows;

using Galrolia.Localization;
using SeldaRix.Data;
using SeldaRix.Data.History;


using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Hides an element whose position falls outside a given span: values are column, row, column
    /// span and row span, in that order.
    /// </summary>
    class PosOnGridToVisiblilty : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility rv = Visibility.Visible;

            // With fewer than four values or any still unset, the element stays Visible rather
            // than failing.
            if (values.Length >= 4 &&
                values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue &&
                values[2] != DependencyProperty.UnsetValue && values[3] != DependencyProperty.UnsetValue)
            {
                int myColumn = System.Convert.ToInt32(values[0]);
                int myRow = System.Convert.ToInt32(values[1]);

                int colSpan = System.Convert.ToInt32(values[2]);
                int rowSpan = System.Convert.ToInt32(values[3]);


                // Positions are compared as zero-based indices against counts, so with colSpan 3
                // the columns 0 to 2 show and column 3 collapses.
                if (myColumn >= colSpan || myRow >= rowSpan)
                {
                    rv = Visibility.Collapsed;
                }
            }


            return rv;
        }


        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns the contact's number as text when no converter parameter is given; with a numeric
    /// parameter it instead returns a Visibility saying whether that text passes a length test.
    /// </summary>
    class GetPresentationNumber : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string rvalue = string.Empty;
            Visibility rvisibility = Visibility.Collapsed;

            int descriptionLength = 0;

            // int.Parse throws when the parameter is not numeric text, so only integer strings
            // belong here.
            if (parameter != null)
                descriptionLength = int.Parse(parameter as string);

            if (values != null && values.Length > 1 && values[0] is Contact)
            {
                Contact cnt = (values[0] as Contact);
                // values[1] that is not an EContactsFilter gives null here and the plain contact
                // Number is used.
                EContactsFilter? contactsFilter = values[1] as EContactsFilter?;

                if (contactsFilter == null)
                    rvalue = cnt.Number;
                else
                {
                    if (contactsFilter.Value == EContactsFilter.ALL_NUMBERS)
                    {
                        // A DefaultPhoneId of 0 means the contact's own Number is preferred over
                        // its phone list.
                        if (cnt.DefaultPhoneId == 0)
                        {
                            rvalue = cnt.Number;
                        }

                        // Otherwise the phone whose Id equals DefaultPhoneId is shown, through
                        // ClirTypeConverter so a CLIR-flagged phone appears as the restricted
                        // text.
                        if (cnt.Phones != null && cnt.Phones.Count > 0 && string.IsNullOrEmpty(rvalue))
                        {
                            foreach (var phone in cnt.Phones)
                                if (cnt.DefaultPhoneId == phone.Id)
                                {
                                    rvalue = new ClirTypeConverter().Convert(new object[] { phone.Number, phone.CLIR }, null, null, null) as string;
                                    break;
                                }
                        }
                        // Fallback when nothing was found: the contact Number, or, if that is
                        // empty too, the first phone, again passed through the CLIR check.
                        if (string.IsNullOrEmpty(rvalue))
                        {
                            rvalue = cnt.Number;
                            if (string.IsNullOrEmpty(cnt.Number) && cnt.Phones != null && cnt.Phones.Count() > 0)
                            {
                                var phone = cnt.Phones.First();
                                ClirTypeConverter converter = new ClirTypeConverter();
                                rvalue = converter.Convert(new object[] { phone.Number, phone.CLIR }, null, null, null) as string;
                            }
                        }
                    }



                    else if (contactsFilter.Value == EContactsFilter.INT_NUMBERS)
                    {
                        rvalue = cnt.Number;
                    }
                    else if (contactsFilter.Value == EContactsFilter.LANDLINE_NUMBERS && cnt.Phones != null && cnt.Phones.Count > 0)
                    {
                        // Starts from the first phone and is replaced by the default phone when
                        // one matches; this branch shows the raw number without any CLIR check.
                        rvalue = cnt.Phones.ElementAt(0).Number;

                        if (cnt.Phones != null && cnt.Phones.Count > 0)
                        {
                            foreach (Phone num in cnt.Phones)
                                if (num.Id == cnt.DefaultPhoneId)
                                {
                                    rvalue = num.Number;
                                    break;
                                }
                        }
                    }
                }
            }

            // Text already starting with "(" is left alone, so the result is never wrapped twice.
            if (!string.IsNullOrEmpty(rvalue) && rvalue[0].ToString() != "(")
            {
                rvalue = "(" + rvalue + ")";
            }


            string temp = !string.IsNullOrEmpty(rvalue) ? rvalue : "";

            // A non-negative parameter shows the element when the text is longer than it; a
            // negative one shows it when the text is shorter than its absolute value. For
            // "(12345678)", ten characters, parameter "10" collapses it while "-12" makes it
            // visible.
            if (parameter != null && !string.IsNullOrEmpty(temp))
            {
                if (!(descriptionLength < 0))
                {
                    if (temp.Length > descriptionLength)
                    {
                        rvisibility = Visibility.Visible;
                    }
                }
                else
                {
                    if (temp.Length < Math.Abs(descriptionLength))
                    {
                        rvisibility = Visibility.Visible;
                    }
                }
            }


            if (parameter != null)
            {

                // The ShowNumbers setting overrides the length test, so turning it off always
                // collapses the element.
                if (!Properties.GalroliaSettings.Default.ShowNumbers)
                {
                    rvisibility = Visibility.Collapsed;
                }
                return rvisibility;
            }
            else
                return !string.IsNullOrEmpty(rvalue) ? rvalue : "";
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same number selection as the ALL_NUMBERS branch of GetPresentationNumber, but without a
    /// filter or visibility mode; values must still hold at least two items though only the first
    /// is read.
    /// </summary>
    class GetPresentationNumberConf : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string rvalue = string.Empty;

            if (values != null && values.Count() > 1 && values[0] is Contact)
            {
                Contact cnt = (values[0] as Contact);

                if (cnt.DefaultPhoneId == 0)
                {
                    rvalue = cnt.Number;
                }

                if (cnt.Phones != null && cnt.Phones.Count > 0 && string.IsNullOrEmpty(rvalue))
                {
                    foreach (var phone in cnt.Phones)
                        if (cnt.DefaultPhoneId == phone.Id)
                        {
                            rvalue = new ClirTypeConverter().Convert(new object[] { phone.Number, phone.CLIR }, null, null, null) as string;
                            break;
                        }
                }
                if (string.IsNullOrEmpty(rvalue))
                {
                    rvalue = cnt.Number;
                    if (string.IsNullOrEmpty(cnt.Number) && cnt.Phones != null && cnt.Phones.Count() > 0)
                    {
                        var phone = cnt.Phones.First();
                        ClirTypeConverter converter = new ClirTypeConverter();
                        rvalue = converter.Convert(new object[] { phone.Number, phone.CLIR }, null, null, null) as string;
                    }
                }

                // As above, wrapping is skipped when the text already starts with "(".
                if (!string.IsNullOrEmpty(rvalue) && rvalue[0].ToString() != "(")
                {
                    rvalue = "(" + rvalue + ")";
                }
            }

            return !string.IsNullOrEmpty(rvalue) ? rvalue : "";
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns true when every value, formatted with the parameter as a composite format string,
    /// gives the same text as the first value.
    /// </summary>
    class StringComparer : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;
            // Without a parameter "{0}" is used, so the values 5 and "5" both format to "5" and
            // compare equal.
            string perameterLocalized = parameter != null ? parameter.ToString() : "{0}";

            // Null or empty input yields false, not true.
            if (values != null && values.Count() > 0)
            {

                string firstValue = string.Format(perameterLocalized, values[0]);

                foreach (object value in values)
                {
                    result = firstValue == string.Format(perameterLocalized, value);
                    if (!result) break;
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }



    }



    /// <summary>
    /// Builds the caller-number text from values[0] number, values[1] CLIR flag and an optional
    /// values[2] holding either a CallStates value or a header string; parameter "2" wraps a shown
    /// number in parentheses.
    /// </summary>
    public class ClirTypeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {           
            // With fewer than two values the number is empty and CLIR counts as set, so the
            // restricted text is returned.
            string number = values.Count() >= 2 ? values[0] as string : "";
            // Only a boxed true sets CLIR; false, null or any other object leaves the number
            // visible.
            bool clir = values.Count() >= 2 ? object.Equals(values[1], true) : true;
            // values[2] counts as a call state only when it is a non-string whose ToString names a
            // CallStates member; a boxed integer formats as digits, which are not a member name.
            CallStates? callState = values.Count() >= 3 && values[2] != null && !(values[2] is string) && Enum.IsDefined(typeof(CallStates), values[2].ToString()) ? (CallStates?)Enum.Parse(typeof(CallStates), values[2].ToString()) : null;
            // A string in values[2] becomes the header appended after the number.
            string telHeader = values.Count() >= 3 && values[2] != null && !callState.HasValue ? values[2] as string : string.Empty;
            string rvalue = number;
            if (clir)
                rvalue = I18N._("(Restricted)");
            else
                if (!clir && string.IsNullOrEmpty(number))
                {
                    // An empty unrestricted number becomes null during any known call state except
                    // DisconnectError; otherwise the empty or null number is returned as it came.
                    if (callState != null && callState != CallStates.DisconnectError)
                        rvalue = null;
                }
                else
                    if (parameter as string == "2")
                        rvalue = "(" + number + ")";

            // The header is appended even to the restricted text or a null result, since string
            // concatenation treats null as empty.
            if (!string.IsNullOrEmpty(telHeader))
                rvalue += " (#*" + telHeader + ")";

            // In the HandsetUp state the bare number wins, dropping the restricted text,
            // parentheses and header.
            if (callState == CallStates.HandsetUp)
                rvalue = number;

            return rvalue;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Shows an SMS log entry's number, replaced by the restricted text when the sender's matching
    /// contact phone has CLIR set; values are the log item and the AppUser used for the contact
    /// lookup.
    /// </summary>
    public class SmsLogItemClirTypeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SmsLogItem logItem = values[0] as SmsLogItem;
            AppUser user = values[1] as AppUser;

            string rvalue = string.Empty;
            Contact contactSender = null;
            bool clir = false;
            if (logItem != null)
            {
                // Any non-null parameter wraps the number in parentheses, whatever its value.
                if (parameter != null)
                {
                    rvalue = "(" + logItem.Number + ")";
                }
                else { rvalue = logItem.Number; }

                if (user != null)
                    contactSender = user.GetMatchingContact(logItem);

                // The object cast makes this a plain reference comparison with null, bypassing any
                // equality operator defined on Contact.
                if ((object)contactSender != null)
                {
                    // Matching is by substring, so the parenthesized text still matches the
                    // phone's bare number; the first matching phone decides the CLIR flag.
                    foreach (var number in contactSender.Phones)
                        if (rvalue.Contains(number.Number))
                        {
                            clir = number.CLIR;
                            break;
                        }

                    if (clir && !string.IsNullOrEmpty(rvalue))
                        rvalue = I18N._("(Restricted)");
                }

                // A log number that fails IsPhoneNumber is shown as a single space, overriding
                // both the number and the restricted text.
                if (!logItem.Number.IsPhoneNumber())
                    rvalue = " ";
            }

            return rvalue;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
