/*
 * WPF multi-value converter that builds the channel list for one Peldavex line entry from the
 * bound user (first value) and the line entry (second value). Display types 1 and 2 lay out fixed
 * slots: for each id in LineList they create numbered placeholder channels and overwrite slots
 * with the user's live connections, then flatten all lines into one list. Type 1 uses only
 * non-FREE connections, while type 2 uses every connection. Any other type returns just the
 * matching non-FREE connections, sorted. A missing entry, LineList or user data gives an empty
 * collection.
 */
using System;
using System.Linq;
using System.Windows.Data;
using SeldaRix.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galrolia.Localization;

namespace QualaZo.QualaZo_II.Tools
{
    internal class GetPeldavexLineChanelListConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// LineList entries above zero are line ids, matched against a channel's ParentId. Entries
        /// of zero or below stand for the user's own number and match a ParentId equal to the
        /// user's id or "0". All three branches use this rule.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var userItem = values[0] as AppUser;

            var peldavexLineItem = values[1] as PeldavexLine;

            var avoCallItem = values[2];

            // Starts empty and is returned unchanged when a guard below fails, so the binding gets
            // an empty collection rather than null.
            ICollection<ChannelItem> chanelList = new ObservableCollection<ChannelItem>();

            if (peldavexLineItem != null && peldavexLineItem.LineList != null)
            {
                if (peldavexLineItem.PeldavexLineDisplayType == 1)
                {
                    var linesLst = new List<LineItem>();

                    // Without a user or its connection list, type 1 adds nothing and the empty
                    // collection is returned.
                    if (userItem != null && userItem.AllLineConnections != null)
                    {
                        try
                        {
                            // Only connections not in the FREE state are kept. A channel is added
                            // once per LineList entry it matches, so two entries that both match
                            // it add it twice. An exception in this gathering is swallowed, and
                            // whatever was gathered so far is kept.
                            var chanelCurLst = userItem.AllLineConnections.Where(c => c.State != "FREE");
                            foreach (var chanel in chanelCurLst)
                            {
                                foreach (var x in peldavexLineItem.LineList)
                                {
                                    if (x > 0)
                                    {
                                        if (x.ToString() == chanel.ParentId)
                                        {
                                            chanelList.Add(chanel);
                                        }
                                    }
                                    else
                                    {
                                        if (chanel.ParentId == userItem.Id.ToString() || chanel.ParentId == "0")
                                        {
                                            chanelList.Add(chanel);
                                        }
                                    }
                                }
                            }

                        }
                        catch
                        {
                        }

                        // Builds one LineItem per listed id. A positive id is looked up in the
                        // user's lines by Id, and an id with no matching line adds nothing. A
                        // non-positive id, or a user with no Lines, builds an own-number block
                        // sized by ChannelIn instead.
                        foreach (var x in peldavexLineItem.LineList)
                        {
                            if (x > 0 && userItem != null && userItem.Lines != null && chanelList != null)
                            {
                                foreach (var line in userItem.Lines)
                                {
                                    if (line.Id == x.ToString())
                                    {
                                        var linePeldavex = new LineItem() { Id = x.ToString(), ChannelsNumber = line.ChannelsNumber };
                                        // Placeholders are numbered from 1. For example,
                                        // ChannelsNumber 3 gives Index 1, 2 and 3 in slots 0, 1
                                        // and 2, each carrying the line's comment and extension.
                                        for (var i = 0; i < line.ChannelsNumber; i++)
                                        {
                                            linePeldavex.Channels.Add(new ChannelItem() { ParentId = x.ToString(), Index = i + 1, ParentComment = line.Comment, ExtNo = line.ExtNo });
                                        }
                                        foreach (var chanel in chanelList)
                                        {
                                            if (chanel.ParentId == x.ToString())
                                            {
                                                try
                                                {
                                                    // Here a live channel's Index is treated as 1-based,
                                                    // so Index 2 replaces slot 1. A null Index or an
                                                    // out-of-range slot throws and falls to the catch.
                                                    linePeldavex.Channels[(chanel.Index.Value) - 1] = chanel;
                                                }
                                                catch
                                                {
                                                    // The fallback treats Index as 0-based and keeps the
                                                    // channel only if it fits. With 3 slots, Index 0
                                                    // lands in slot 0, while Index 3 fails both attempts
                                                    // and the channel is dropped.
                                                    if (chanel.Index != null)
                                                    {
                                                        if (chanel.Index.Value < linePeldavex.Channels.Count)
                                                        {
                                                            linePeldavex.Channels[chanel.Index.Value] = chanel;
                                                        }
                                                    }
                                                }

                                            }
                                        }

                                        linesLst.Add(linePeldavex);
                                    }
                                }

                            }
                            else
                            {
                                // The own-number block gets ChannelIn placeholders with the user's
                                // id as ParentId and ParentComment and the user's Number as
                                // extension. The LineItem Id is still the LineList value.
                                var linePeldavex = new LineItem() { Id = x.ToString(), ChannelsNumber = userItem.ChannelIn };

                                for (var i = 0; i < userItem.ChannelIn; i++)
                                {
                                    linePeldavex.Channels.Add(new ChannelItem() { ParentId = userItem.Id.ToString(), Index = i + 1, ParentComment = userItem.Id.ToString(), ExtNo = userItem.Number });
                                }
                                // This overlay uses Index directly as a 0-based slot. With
                                // ChannelIn 2, Index 1 fills slot 1, and Index 2 is skipped
                                // because it is not below the count. Channels with a null Index
                                // are skipped.
                                foreach (var chanel in chanelList)
                                {
                                    if (chanel.ParentId == userItem.Id.ToString() || chanel.ParentId == "0")
                                    {
                                        if (chanel.Index != null)
                                        {
                                            if (chanel.Index.Value < linePeldavex.Channels.Count)
                                            {
                                                linePeldavex.Channels[chanel.Index.Value] = chanel;
                                            }
                                        }
                                    }
                                }

                                linesLst.Add(linePeldavex);
                            }
                        }

                        // Flattening keeps the LineList order of lines and the slot order within
                        // each line, giving one list of live and placeholder channels.
                        var lstChanels = new List<ChannelItem>();

                        if (linesLst != null)
                        {
                            foreach (var line in linesLst)
                            {
                                foreach (var chanel in line.Channels)
                                {
                                    lstChanels.Add(chanel);
                                }
                            }
                        }

                        // The gathered busy channels are replaced by the laid-out slots.
                        chanelList = lstChanels;

                    }
                }
                else if (peldavexLineItem.PeldavexLineDisplayType == 2)
                {
                    var linesLst = new List<LineItem>();

                    // Type 2 lays out slots like type 1, with two differences. Connections in
                    // every state, FREE included, are gathered. That gathering has no try, so an
                    // exception in it reaches the binding.
                    if (userItem != null && userItem.AllLineConnections != null && peldavexLineItem.LineList != null && chanelList != null)
                    {

                        foreach (var chanel in userItem.AllLineConnections)
                        {
                            foreach (var x in peldavexLineItem.LineList)
                            {
                                if (x > 0)
                                {
                                    if (x.ToString() == chanel.ParentId)
                                    {
                                        chanelList.Add(chanel);
                                    }
                                }
                                else
                                {
                                    if (chanel.ParentId == userItem.Id.ToString() || chanel.ParentId == "0")
                                    {
                                        chanelList.Add(chanel);
                                    }
                                }
                            }
                        }

                        // Uses the same per-id layout and the same 1-based-then-0-based overlay as
                        // type 1.
                        foreach (var x in peldavexLineItem.LineList)
                        {
                            if (x > 0 && userItem != null && userItem.Lines != null)
                            {
                                foreach (var line in userItem.Lines)
                                {
                                    if (line.Id == x.ToString())
                                    {
                                        var linePeldavex = new LineItem() { Id = x.ToString(), ChannelsNumber = line.ChannelsNumber };
                                        for (var i = 0; i < line.ChannelsNumber; i++)
                                        {
                                            linePeldavex.Channels.Add(new ChannelItem() { ParentId = x.ToString(), Index = i + 1, ParentComment = line.Comment, ExtNo = line.ExtNo });
                                        }
                                        // Because FREE connections were gathered too, a free live
                                        // channel can replace a placeholder here.
                                        foreach (var chanel in chanelList)
                                        {
                                            if (chanel.ParentId == x.ToString())
                                            {
                                                try
                                                {
                                                    linePeldavex.Channels[(chanel.Index.Value) - 1] = chanel;
                                                }
                                                catch
                                                {
                                                    if (chanel.Index != null)
                                                    {
                                                        if (chanel.Index.Value < linePeldavex.Channels.Count)
                                                        {
                                                            linePeldavex.Channels[chanel.Index.Value] = chanel;
                                                        }
                                                    }
                                                }

                                            }
                                        }

                                        linesLst.Add(linePeldavex);
                                    }
                                }

                            }
                            else
                            {
                                var linePeldavex = new LineItem() { Id = x.ToString(), ChannelsNumber = userItem.ChannelIn };

                                for (var i = 0; i < userItem.ChannelIn; i++)
                                {
                                    linePeldavex.Channels.Add(new ChannelItem() { ParentId = userItem.Id.ToString(), Index = i + 1, ParentComment = userItem.Id.ToString(), ExtNo = userItem.Number });
                                }

                                foreach (var chanel in chanelList)
                                {
                                    if (chanel.ParentId == userItem.Id.ToString() || chanel.ParentId == "0")
                                    {
                                        if (chanel.Index != null)
                                        {
                                            if (chanel.Index.Value < linePeldavex.Channels.Count)
                                            {
                                                linePeldavex.Channels[chanel.Index.Value] = chanel;
                                            }
                                        }
                                    }
                                }

                                linesLst.Add(linePeldavex);

                            }
                        }

                        // linesLst was created above, so the flatten needs no null check. If no id
                        // produced a block, the result is empty.
                        var lstChanels = new List<ChannelItem>();

                        foreach (var line in linesLst)
                        {
                            foreach (var chanel in line.Channels)
                            {
                                lstChanels.Add(chanel);
                            }
                        }

                        chanelList = lstChanels;

                    }
                }
                else
                {
                    // Other display types build no slot layout; they return only the live non-FREE
                    // channels that match LineList, sorted. Without a user or a connection list,
                    // the empty collection is returned at the end of the method.
                    if (userItem != null)
                    {
                        if (userItem.AllLineConnections != null)
                        {
                            try
                            {
                                var chanelCurLst = userItem.AllLineConnections.Where(c => c.State != "FREE");

                                foreach (var chanel in chanelCurLst)
                                {
                                    // This filter applies only when ButtonName equals the
                                    // localized "Own number" text and Id is 0. It then keeps only
                                    // channels whose CallsState is HOLD_ON, NEW_OC or PARK_ST, and
                                    // skips the rest, including channels with no CallsState.
                                    if (peldavexLineItem.ButtonName == I18N._("Own number"))
                                    {
                                        if (peldavexLineItem.Id == 0 && peldavexLineItem.Id != null && (string.IsNullOrEmpty(chanel.CallsState) || (!string.IsNullOrEmpty(chanel.CallsState) && chanel.CallsState != QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.HOLD_ON.ToString() && chanel.CallsState != QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.NEW_OC.ToString() && chanel.CallsState != QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ECallState.PARK_ST.ToString())))
                                        {
                                            continue;
                                        }
                                    }

                                    // Uses the same LineList matching as the layout branches. An
                                    // exception ends the gathering, and what was already added is
                                    // kept.
                                    foreach (var x in peldavexLineItem.LineList)
                                    {
                                        if (x > 0)
                                        {
                                            if (x.ToString() == chanel.ParentId)
                                            {
                                                chanelList.Add(chanel);
                                            }
                                        }
                                        else
                                        {
                                            if (chanel.ParentId == userItem.Id.ToString() || chanel.ParentId == "0")
                                            {
                                                chanelList.Add(chanel);
                                            }
                                        }
                                    }
                                }

                            }
                            catch
                            {
                            }

                            List<ChannelItem> lstChanSrt = null;

                            try
                            {
                                // ToList forces the sort inside the try, so a failure converting
                                // any channel's ActualCR is caught here. The sort is ascending by
                                // integer value: 12, 3, 7 become 3, 7, 12.
                                lstChanSrt = chanelList.OrderBy(p => System.Convert.ToInt32(p.ActualCR)).ToList();
                            }
                            catch
                            {
                                // The fallback puts the largest VIP first. If that also fails, the
                                // gathered order is kept.
                                try
                                {
                                    lstChanSrt = chanelList.OrderByDescending(p => p.VIP).ToList();
                                }
                                catch
                                {
                                    lstChanSrt = chanelList.ToList();
                                }
                            }

                            // The sorted copy is returned here, not the gathered list.
                            return lstChanSrt;

                        }
                    }
                }
            }

            // Reached for types 1 and 2 (laid-out slots, or empty) and whenever the entry,
            // LineList or user data is missing (empty).
            return chanelList;
        }

        /// <summary>
        /// One-way converter: converting back throws NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
