/*
 * Builds the list of channels shown for the user in values[0]. It keeps connections from
 * AllLineConnections whose CallsState matches the HOLD_ON, PARK_ST, PARKON or NEW_OC name and
 * whose ParentId is the user's Id or "0", then orders them. One static collection, shared by every
 * instance, is cleared and refilled on each Convert call. ConvertBack is not supported.
 */
namespace QualaZo.QualaZo_II.Tools
{
    using log4net;
    using SeldaRix.Data;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    internal class GetChanelListConverter : IMultiValueConverter
    {
        /// <summary>
        /// Static, so every binding using this converter refills the same collection; a caller
        /// holding it sees it emptied by the next Convert.
        /// </summary>
        private static ICollection<ChannelItem> chanelList = null;
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var user = values[0] as AppUser;
            if (chanelList == null)
            {
                chanelList = new ObservableCollection<ChannelItem>();
            }
            else
            {
                chanelList.Clear();
            }

            List<LineItem> list = new List<LineItem>();
            if (user != null && user.AllLineConnections != null)
            {
                try
                {
                    foreach (var chanel in user.AllLineConnections.Where(c => ((c.CallsState) == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.HOLD_ON.ToString()
                    || (c.CallsState) == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.PARK_ST.ToString()
                    || (c.CallsState) == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.PARKON.ToString()
                    || (c.CallsState) == QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_OC.ToString()
                    )))
                    {
                        if (!string.IsNullOrEmpty(chanel.ParentId))
                        {
                            if (chanel.ParentId == user.Id.ToString() || chanel.ParentId == "0")
                            {
                                chanelList.Add(chanel);
                            }
                        }
                    }
                }
                catch { }

                List<ChannelItem> cl = null;
                try
                {
                    // ToList forces the sort inside the try. An ActualCR that Convert.ToInt32
                    // cannot turn into a number falls through to ordering by VIP descending, and
                    // failing that to the unsorted order.
                    cl = chanelList.OrderBy(p=> System.Convert.ToInt32(p.ActualCR)).ToList();
                    
                }catch
                {
                    try
                    {
                        cl = chanelList.OrderByDescending(p =>p.VIP).ToList();
                    }catch
                    {
                        cl = chanelList.ToList();
                    }
                }
                // The sorted result is a new List, not the shared collection.
                return cl;
            }
            else
                return chanelList;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
