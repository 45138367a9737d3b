/*
 * Flattens the AppUser in values[0] into a single list for binding, putting each line first and
 * following it with its channels only when the line is expanded. One static ObservableCollection
 * is cleared, refilled and returned on every call, so all bindings using this converter share it.
 * Each conversion also empties what earlier calls returned. The time taken goes to debug output.
 */
using QualaZo.Properties;
using SeldaRix.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Data;

namespace QualaZo.QualaZo_II.Tools
{
    internal class GetLineListConverter : IMultiValueConverter
    {
        private static ICollection<Object> recordsList = null;

        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime start = DateTime.Now;
            AppUser _user = values[0] as AppUser;
            if (recordsList == null)
            {
                recordsList = new ObservableCollection<object>();
            }
            else
            {
                recordsList.Clear();
            }
            // A missing or non-AppUser value, or null Lines, leaves the collection empty.
            if (_user != null)
            {
                if (_user.Lines != null)
                {
                    foreach (var line in _user.Lines)
                    {
                        recordsList.Add(line);
                        // With lines A (expanded, channels c1 and c2) and B (collapsed), the
                        // result is A, c1, c2, B.
                        if (line.Expanded)
                        {
                            foreach (var chan in line.Channels)
                            {
                                recordsList.Add(chan);
                            }
                        }
                    }
                }
            }

            TimeSpan elapsed = DateTime.Now - start;
            Debug.WriteLine(string.Format("GetLineListConverter: {0} ms", elapsed.TotalMilliseconds));
            return recordsList;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
