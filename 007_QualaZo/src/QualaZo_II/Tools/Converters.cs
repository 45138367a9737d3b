/*
 * WPF value converters that turn phone records and integers into display values for bindings.
 * FetchNumberCommentConverter takes the comment text and comment type from a phone object and
 * passes them to GetPhoneCommentConverter. That converter maps a known type to a localized label,
 * or falls back to the free text. Its ConvertBack reverses the mapping, splitting an edited label
 * back into comment text and type. IntToVisibilityConverter compares an integer against a
 * threshold given as the binding parameter.
 */
using System;
using System.Linq;
using SeldaRix.Data;
using System.Windows.Data;
using System.Globalization;
using Galrolia.Localization;
using System.Windows;

namespace QualaZo.QualaZo_II.Tools
{
    class FetchNumberCommentConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Stays null for a Contact or any other value that is not a phone, so the binding
            // receives null.
            string Comment = null;

            if (!(value is Contact))
            {
                // MobilePhone is tested before Phone and passes no type, so
                // GetPhoneCommentConverter takes its free-text branch and returns the stored
                // comment, or an empty string when that comment is null.
                if (value is MobilePhone)
                {
                    MobilePhone phone0;
                    if ((phone0 = value as MobilePhone) != null)
                    {
                        Comment = new GetPhoneCommentConverter().Convert(new object[] { phone0.Comment, null }, null, null, null) as string;
                    }
                }
                else if (value is Phone)
                {
                    Phone phone1;
                    if ((phone1 = value as Phone) != null)
                    {
                        // Passes the comment text first and its type second, the order
                        // GetPhoneCommentConverter expects; for example, CmtType "Work" yields the
                        // localized "Office" label whatever the comment text is.
                        Comment = new GetPhoneCommentConverter().Convert(new object[] { phone1.Comment, phone1.CmtType }, null, null, null) as string;
                    }
                }
            }
            return Comment;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    class GetPhoneCommentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;
            // values[0] is the free comment text and values[1] the type name; an array without
            // exactly two items leaves both null, and the result is an empty string.
            string val0 = values.Count() == 2 ? values[1] as string : null;
            string val1 = values.Count() == 2 ? values[0] as string : null;

            // A null type or "Custom" shows the free text; a type name not listed below matches no
            // case and also yields an empty string.
            if (val0 != null && val0 != "Custom")
            {
                switch (val0)
                {
                    case "Mobile":
                        result = I18N._("Mobile");
                        break;
                    case "Work":
                        // The stored name "Work" is shown as "Office", just as "WorkFax" below is
                        // shown as "Office Fax".
                        result = I18N._("Office");
                        break;
                    case "Home":
                        result = I18N._("Home");
                        break;
                    case "Main":
                        result = I18N._("Main");
                        break;
                    case "WorkFax":
                        result = I18N._("Office Fax");
                        break;
                    case "HomeFax":
                        result = I18N._("Home Fax");
                        break;
                    case "MobilePhone":
                        result = I18N._("MobilePhone");
                        break;
                }
            }
            else
            {
                if (val1 != null)
                {
                    result = val1;
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            string cmtType = string.Empty;
            string comment = string.Empty;

            string val0;
            // A value that is not a string skips the matching and returns two empty strings.
            if ((val0 = value as string) != null)
            {
                // Labels are compared in this order against their current localized form, and the
                // first match wins; for example, the localized "Office" becomes comment "Office"
                // with type "Work".
                if (val0 == I18N._("Mobile"))
                {
                    comment = I18N._("Mobile");
                    cmtType = "Mobile";
                }
                else if (val0 == I18N._("Office"))
                {
                    comment = I18N._("Office");
                    cmtType = "Work";
                }
                else if (val0 == I18N._("Home"))
                {
                    comment = I18N._("Home");
                    cmtType = "Home";
                }
                else if (val0 == I18N._("Main"))
                {
                    comment = I18N._("Main");
                    cmtType = "Main";
                }
                else if (val0 == I18N._("Office Fax"))
                {
                    comment = I18N._("Office Fax");
                    cmtType = "WorkFax";
                }
                else if (val0 == I18N._("Home Fax"))
                {
                    comment = I18N._("Home Fax");
                    cmtType = "HomeFax";
                }
                else if (val0 == I18N._("MobilePhone"))
                {
                    comment = I18N._("MobilePhone");
                    cmtType = "MobilePhone";
                }
                else
                {
                    // Text that matches no label is kept as-is and tagged "Custom", which Convert
                    // then shows unchanged.
                    comment = val0;
                    cmtType = "Custom";
                }
            }

            // Returned in the same order Convert takes them: comment first, type second.
            object[] values = new object[2];
            values[0] = comment;
            values[1] = cmtType;

            return values;
        }
    }

    class IntToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? val = value as int?;
            // The parameter must be a numeric string such as "2", because int.Parse throws on
            // anything else; a null parameter leaves the result Collapsed.
            int param = parameter != null ? int.Parse(parameter as string) : 0;

            Visibility isVisible = Visibility.Collapsed;

            if (parameter != null && val != null)
            {
                // With parameter "2", 3 is Visible and 2 is Collapsed; negatives compare by
                // magnitude, so -1 is Visible (1 < 2) and -5 is Collapsed.
                if (val >= 0)
                {
                    if (val > param)
                        isVisible = Visibility.Visible;
                }
                else
                {
                    if (System.Math.Abs(val.Value) < param)
                        isVisible = Visibility.Visible;
                }
            }
            return isVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


}
