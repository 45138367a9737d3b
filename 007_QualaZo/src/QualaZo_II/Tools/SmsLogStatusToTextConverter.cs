/*
 * Shows the status text of an SMS log entry: the status of the last item in its content list,
 * worded by SmsStatusToTextConverter with its non-contact wording.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Globalization;
using SeldaRix.Data.History;

namespace QualaZo.QualaZo_II.Tools
{
    class SmsLogStatusToTextConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SmsLogItem item = value != null ? value as SmsLogItem : null;
            string status = string.Empty;
            if (item != null)
            {
                try
                {
                    // Any failure here, such as Last() on an empty list, is swallowed and leaves
                    // the empty string; a value that is not an SmsLogItem also gives empty.
                    status = SmsStatusToTextConverter.Convert(item.ContentList.Last().Status, false);
                }
                catch { }
            }

            return status;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
