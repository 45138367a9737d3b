/*
 * WPF multi-value converter that turns the first bound value into a list of line choices. When
 * that value is an AppUser, the list starts with an entry for the user's own id, labelled with the
 * localized "Own number" text. It is followed by the user's other lines that have an extension
 * number. A non-null converter parameter narrows those lines to ones whose status text contains
 * "out"; the parameter's value itself is never read. Conversion is one-way.
 */
using System;
using System.Linq;
using System.Windows.Data;
using SeldaRix.Data;
using System.Collections.ObjectModel;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Pairs a display name with an id. Id is a string, so the user's id and the line ids can share
    /// one list.
    /// </summary>
    public class LineId
    {
        public string Name { get; set; }

        public string Id { get; set; }
    }

    public class GetLineListIdConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-AppUser first value yields an empty collection, not null.
            var userItem = values[0] != null ? values[0] as AppUser : null;
            var forwardList = new ObservableCollection<LineId>();

            if (userItem != null)
            {
                forwardList.Add(new LineId() { Id = userItem.Id.ToString(), Name = I18N._("Own number") });

                if (userItem.Lines != null && userItem.Lines.Any())
                {
                    if (parameter != null)
                    {
                        try
                        {
                            // Case-insensitive substring test on the status text: any status whose
                            // text contains "out" in any case passes, and lines with no status are
                            // dropped. An exception here is swallowed, and the entries added so
                            // far are kept.
                            var lineOutConnections = userItem.Lines.Where(g => g.Status != null && g.Status.Value.ToString().ToLower().Contains("out"));

                            foreach (var lineItem in lineOutConnections)
                            {
                                // Skips a line whose id repeats the own-number entry and any line
                                // without an extension. For example, Comment "Desk" with ExtNo
                                // "21" becomes the name "Desk (21)".
                                if (lineItem.Id != userItem.Id.ToString() && !string.IsNullOrEmpty(lineItem.ExtNo))
                                {
                                    forwardList.Add(new LineId() { Id = lineItem.Id, Name = lineItem.Comment + " (" + lineItem.ExtNo + ")" });
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {

                        // Without a parameter there is no status filter, but the same id and
                        // extension checks apply.
                        foreach (var lineItem in userItem.Lines)
                        {
                            if (lineItem.Id != userItem.Id.ToString() && !string.IsNullOrEmpty(lineItem.ExtNo))
                            {
                                forwardList.Add(new LineId() { Id = lineItem.Id, Name = lineItem.Comment + " (" + lineItem.ExtNo + ")" });
                            }
                        }
                    }
                }
            }

            return forwardList;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
