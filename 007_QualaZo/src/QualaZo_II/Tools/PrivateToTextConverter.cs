/*
 * Turns two bound values into a group label. It returns the I18N._ result for "Private Group" when
 * the first value is boolean true, for "Internal Group" when the second parses as a byte above
 * zero, and for "Public Group" otherwise.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace QualaZo.QualaZo_II.Tools
{
    public class PrivateToTextConverter : IMultiValueConverter
    {


        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string phoneName = string.Empty;
            // A missing value, or a second value that is not a byte from 0 to 255, leaves the
            // empty string as the result.
            try
            {
                bool onlyMe = object.Equals(values[0], true);
                bool isInternal = (byte.Parse(values[1].ToString()) > 0 ? true : false);
                phoneName = onlyMe ? Galrolia.Localization.I18N._("Private Group") : isInternal ? Galrolia.Localization.I18N._("Internal Group") : Galrolia.Localization.I18N._("Public Group");
            }
            catch { }
            return phoneName;
        }

        /// <summary>
        /// One-way only; binding back throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
