/*
 * WPF multi-value converter that yields true when the first bound value's Id, converted to int,
 * appears in the second value's LineList. For example, Id 3 with LineList {1, 3} gives true; a
 * missing or wrong-typed value, or an empty list, gives false.
 */
using System;
using System.Linq;
using System.Windows.Data;
using SeldaRix.Data;
using QualaZo.Model.CallsState;

namespace QualaZo.QualaZo_II.Tools
{
    class LineListForPeldavexConfigEditConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;
            LineParam l = values[0] as LineParam;
            PeldavexLine a = values[1] as PeldavexLine;

            // The checks run left to right, so Contains is reached only after both values cast and
            // the list has entries.
            if (l != null && a!=null && a.LineList!=null && a.LineList.Count>0 && a.LineList.Contains(System.Convert.ToInt32(l.Id)))
            {
                result = true;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            object[] result = new object[1];

           return result;
        }

        #endregion
    }
}
