/*
 * Multi-binding converter that yields true when a list of channels holds one whose CallsState is
 * NEW_OC or NEW_CALL. While the fifth value reads BUSY or CALL, the check is skipped and the
 * result is false, unless the second value reads RELEASE. Conversion works in one direction only.
 */
using SeldaRix.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    internal class GetPeldavexLineActiveChanelListConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int chcount = values.Count();

            object result = false;

            var g = (values[0] != null && values[0] is IEnumerable<object>) ? values[0] as IEnumerable<object> : null;
            var gr = (values[1] != null) ? values[1].ToString() : null;
            // With four or fewer values, tt is empty, so it never blocks the check.
            var tt = (chcount > 4 && values[4] != null) ? values[4].ToString() : string.Empty;

            bool found = false;

            // && binds tighter than ||, so RELEASE lets the check run even while tt is BUSY. For
            // example, BUSY with RELEASE and one NEW_CALL channel gives true.
            if (g != null && (tt != "BUSY" && tt != "CALL" || gr == "RELEASE"))
            {
                try
                {
                    // Any element that is not a ChannelItem makes the cast throw, and the empty
                    // catch then leaves found false.
                    var ch = g.Cast<SeldaRix.Data.ChannelItem>().ToArray();

                    if (ch != null)
                    {
                        found = ch.Any(c => !String.IsNullOrEmpty(c.CallsState) && (c.CallsState == "NEW_OC" || c.CallsState == "NEW_CALL"));
                    }
                }
                catch { }
            }
            return result = found;
        }

        /// <summary>
        /// The binding is one-way, so this throws on use.
        /// </summary>
        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
