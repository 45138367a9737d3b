/*
 * Builds the list of call and SMS history rows that a WPF multi-binding shows for a user, from
 * four bound values: the user, a search text, a type filter and a period filter. Convert picks
 * rows from the user's History by type, sets the RecVisibility of each recorded call from the
 * user's RecAccess, and then narrows the rows by period. After that it either keeps the rows that
 * match every search word or, when there is no search text and the GroupHistory setting is on,
 * collapses them to the newest row per contact and one row per SMS conference. The result is
 * sorted newest first by CompareItemsByDate, and each row then gets the contact behind it.
 * FullfillsCriteria, InDateCriteria, FindMatchingMessage and IsLastMessage are the per-row tests,
 * and the list itself is held in a static field that each call replaces.
 */
#region Using Directives

using Galrolia.Localization;
using QualaZo.Properties;
using SeldaRix.Data;
using SeldaRix.Data.History;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;

#endregion

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Only Convert does any work; ConvertBack throws, so a binding using this converter can only
    /// pass values from source to target.
    /// </summary>
    internal class GetHistoryListConverter : IMultiValueConverter
    {
        /// <summary>
        /// The binding passes this filter as an int that Convert casts to the enum, so the order of
        /// the members is their meaning: All is 0, Calls is 1, and so on up to SMS at 10.
        /// Reordering or inserting members changes which filter a bound number selects.
        /// </summary>
        public enum EHistoryFilterType
        {
            /// <summary>
            /// Else selects call rows whose HType is EAppHistoryType.Any. InSMS, OutSMS and SMS
            /// select SmsLogItem rows, Calls and WithRecord select HistoryRow rows, and All selects
            /// both kinds.
            /// </summary>
            All, Calls, InCall, OutCall, Missed, Else, VMail, WithRecord, InSMS, OutSMS, SMS,
        }

        /// <summary>
        /// Cast from an int in the same way as the type filter, so Week is 0 and All is 5.
        /// </summary>
        public enum EHistoryDayType
        {
            /// <summary>
            /// Any date from seven days before today up to now, which is eight calendar days
            /// counting today.
            /// </summary>
            Week,
            /// <summary>
            /// Only the current calendar month of the current year.
            /// </summary>
            Month,
            /// <summary>
            /// Only the previous calendar month, not the last two months together. If today is in
            /// January this is December of the year before, because AddMonths carries the year.
            /// </summary>
            Months2,
            /// <summary>
            /// Only the calendar month two months back.
            /// </summary>
            Months3,
            /// <summary>
            /// Only the calendar month three months back. For example, with today in March it is
            /// December of the previous year.
            /// </summary>
            Months4,
            /// <summary>
            /// No period limit; Convert skips the date pass entirely for this value.
            /// </summary>
            All
        }

        /// <summary>
        /// Shared by every instance and every call; each Convert replaces it with a new list, so a
        /// result already handed to a binding is never changed by a later call.
        /// </summary>
        private static List<IHistoryRow> recordsList = null;
        #region IMultiValueConverter Members

        /// <summary>
        /// values must hold at least four entries: the AppUser, the search string, and the type and
        /// period filters, each of the filters as a boxed int. A null user, a missing History or a
        /// null type filter gives an empty list.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Start time for the elapsed-milliseconds line that is written to the debug output
            // after the final sort.
            var beg = DateTime.Now;
            AppUser appUser = values[0] as AppUser;

            string searchText = values[1] as string;

            // Only a boxed int is accepted here. Null or any other kind of value makes the filter
            // null, and then the list stays empty.
            EHistoryFilterType? histFilter = (values[2] as int?) == null ? null : (EHistoryFilterType?)((int)values[2]);

            EHistoryDayType? dayFilter = (values[3] as int?) == null ? null : (EHistoryDayType?)((int)values[3]);

            // Read once up front and compared by reference at the end, where it marks the row
            // whose contact is the user's own contact.
            var appuserContact = appUser != null ? appUser.GetAppUserContact : null;

            if (recordsList == null)
            {
                recordsList = new List<IHistoryRow>();
            }
            else
            {
                // A new list is used so that the one handed to the binding by the last call keeps
                // its contents; it stays empty when no filter branch assigns another list.
                recordsList = new List<IHistoryRow>();
            }

            // Without a user or a History, or with no type filter, no branch assigns a list, so
            // the later passes run on the empty list created above.
            if (appUser != null && appUser.History != null)
            {
                if (histFilter.HasValue)
                {
                    // Each case copies the matching references into a new list with ToList. The
                    // row objects are therefore the same ones held in History, and the later steps
                    // change them in place.
                    switch (histFilter.Value)
                    {
                        case EHistoryFilterType.InCall:
                            recordsList = appUser.History.Where(t => t != null && t is HistoryRow && (t as HistoryRow).HType == SeldaRix.Data.History.EAppHistoryType.CallIn).ToList();
                            break;

                        case EHistoryFilterType.OutCall:
                            recordsList = appUser.History.Where(t => t != null && t is HistoryRow && (t as HistoryRow).HType == SeldaRix.Data.History.EAppHistoryType.CallOut).ToList();
                            break;

                        case EHistoryFilterType.Missed:
                            recordsList = appUser.History.Where(t => t != null && t is HistoryRow && (t as HistoryRow).HType == SeldaRix.Data.History.EAppHistoryType.CallLost).ToList();
                            break;

                        case EHistoryFilterType.Else:
                            recordsList = appUser.History.Where(t => t != null && t is HistoryRow && (t as HistoryRow).HType == SeldaRix.Data.History.EAppHistoryType.Any).ToList();
                            break;

                        case EHistoryFilterType.VMail:
                            recordsList = appUser.History.Where(t => t != null && t is HistoryRow && (t as HistoryRow).HType == SeldaRix.Data.History.EAppHistoryType.Voicemail).ToList();
                            break;

                        case EHistoryFilterType.All:
                            // A HistoryRow always passes, and an SmsLogItem passes through
                            // IsLastMessage or FindMatchingMessage. FindMatchingMessage returns
                            // false for a null argument, so any row that is neither kind is
                            // dropped.
                            recordsList = appUser.History.Where(t => (t != null && t is HistoryRow) || (t != null && t is SmsLogItem && IsLastMessage(t as SmsLogItem, appUser)) || FindMatchingMessage(t as SmsLogItem, appUser)).ToList();
                            break;

                        case EHistoryFilterType.WithRecord:
                            recordsList = appUser.History.Where(t => t != null && t is HistoryRow && (t as HistoryRow).Record).ToList();
                            break;

                        case EHistoryFilterType.InSMS:
                            // && binds tighter than ||. A message therefore passes when it is
                            // incoming and IsLastMessage holds, or when FindMatchingMessage holds,
                            // whatever its direction.
                            recordsList = appUser.History.Where(t => t != null && t is SmsLogItem && ((t as SmsLogItem).IsIncomming && IsLastMessage(t as SmsLogItem, appUser) || FindMatchingMessage(t as SmsLogItem, appUser))).ToList();
                            break;

                        case EHistoryFilterType.OutSMS:
                            // Same grouping as InSMS with the direction reversed: the message is
                            // outgoing and IsLastMessage holds, or FindMatchingMessage holds in
                            // either direction.
                            recordsList = appUser.History.Where(t => t != null && t is SmsLogItem && (!(t as SmsLogItem).IsIncomming && IsLastMessage(t as SmsLogItem, appUser) || FindMatchingMessage(t as SmsLogItem, appUser))).ToList();
                            break;

                        case EHistoryFilterType.SMS:
                            recordsList = appUser.History.Where(t => t != null && t is SmsLogItem && (IsLastMessage(t as SmsLogItem, appUser) || FindMatchingMessage(t as SmsLogItem, appUser))).ToList();
                            break;

                        case EHistoryFilterType.Calls:
                            recordsList = appUser.History.Where(t => t != null && t is HistoryRow).ToList();
                            break;

                        // An int outside the enum's range lands here and keeps the empty list
                        // created above.
                        default:
                            break;
                    }
                }
            }

            // Only rows that have a recording are touched: without RecAccess their RecVisibility
            // is set to false, otherwise to true. The rows are shared with History, so the flag
            // stays set on them after this call returns.
            if (appUser != null && !appUser.RecAccess)
            {
                foreach (var element in recordsList)
                {
                    var record = element;

                    if (record is HistoryRow && (record as HistoryRow).Record)
                    {
                        (record as HistoryRow).RecVisibility = false;
                    }
                }
            }

            else
            {
                foreach (var element in recordsList)
                {
                    var record = element;

                    if (record is HistoryRow && (record as HistoryRow).Record)
                    {
                        (record as HistoryRow).RecVisibility = true;
                    }
                }
            }

            // Applied before search and grouping, so that grouping picks each contact's newest row
            // within the chosen period.
            if (dayFilter.HasValue && dayFilter.Value != EHistoryDayType.All)
            {
                recordsList = recordsList.Where(rec => InDateCriteria(dayFilter, rec)).ToList();
            }

            // A search text and grouping exclude each other. With any search text, every matching
            // row is kept and none are grouped.
            if (!string.IsNullOrEmpty(searchText))
            {
                recordsList = recordsList.Where(rec => FullfillsCriteria(searchText, rec, appUser)).ToList();
            }

            else if (GalroliaSettings.Default.GroupHistory)
            {
                // tmplist collects the rows that are kept, and tmpcontacts the contacts already
                // shown. Calls and messages share tmpcontacts, so a contact already shown through
                // a call is not shown again for an older SMS, and the other way round.
                List<IHistoryRow> tmplist = new List<IHistoryRow>();

                List<Contact> tmpcontacts = new List<Contact>();

                // Sorting newest first before the walk is what makes the first row kept for each
                // contact its latest one.
                recordsList.Sort(CompareItemsByDate);

                for (int i = 0; i < recordsList.Count; i++)
                {
                    // An exception for one row is swallowed, and only that row is left out of the
                    // grouped list.
                    try
                    {
                        IHistoryRow element = recordsList[i];

                        if (element is SmsLogItem)
                        {
                            // Messages without a conference id are grouped per contact. Messages
                            // that have one go to the conference branch below.
                            if (string.IsNullOrEmpty((element as SmsLogItem).ConfId))
                            {
                                // When the message maps to a contact and has a number, that
                                // contact is the grouping key. An unread message is always kept,
                                // so a contact can appear more than once.
                                var contact = appUser.GetMatchingContact(element as SmsLogItem);

                                if (contact != null && !string.IsNullOrEmpty((element as SmsLogItem).Number))
                                {
                                    if (!tmpcontacts.Contains(contact) || (element as SmsLogItem).IsUnread)
                                    {
                                        tmpcontacts.Add(contact);
                                        tmplist.Add(element);
                                    }
                                }
                                else
                                {
                                    // Otherwise a new Contact holding the number as both Comment
                                    // and Number becomes the key. Messages with an empty number,
                                    // and unread ones, are always kept.
                                    if (!tmpcontacts.Any(c => c.Comment == (element as SmsLogItem).Number && c.Number == (element as SmsLogItem).Number) || (element as SmsLogItem).IsUnread || string.IsNullOrEmpty((element as SmsLogItem).Number))
                                    {
                                        tmpcontacts.Add(new Contact() { Comment = (element as SmsLogItem).Number, Number = (element as SmsLogItem).Number });
                                        tmplist.Add(element);
                                    }
                                }
                            }

                            else
                            {
                                // Only the first, and therefore newest, message of each conference
                                // id adds a row. Later messages find a row with that ConfId
                                // already in tmplist.
                                if (!tmplist.Any(s => s is SmsLogItem && !string.IsNullOrEmpty((s as SmsLogItem).ConfId) && (s as SmsLogItem).ConfId == (element as SmsLogItem).ConfId))
                                {
                                    // The localized word is the starting name, and it is kept when
                                    // no other name is found.
                                    string confName = I18N._("Conference");
                                    if (!string.IsNullOrEmpty((element as SmsLogItem).ConfName))
                                    {
                                        confName = (element as SmsLogItem).ConfName;
                                    }
                                    else
                                    {
                                        // Failures while looking for a name are caught here, so
                                        // the conference row is still added below with whatever
                                        // name had been reached.
                                        try
                                        {
                                            // The contacts taking part are those whose SmsLog
                                            // holds a message with this conference id.
                                            var contacts = appUser.Contacts.Where(c => c.SmsLog != null && c.SmsLog.Any(s => s.ConfId == (element as SmsLogItem).ConfId));
                                            if (contacts != null && contacts.Any())
                                            {
                                                // If any of those contacts has a message with a
                                                // ConfName, the name comes from the last History
                                                // message of this conference that carries a
                                                // ConfName. When there is no such message, the
                                                // localized word stays.
                                                if (contacts.Any(c => c.SmsLog.Any(s => !string.IsNullOrEmpty(s.ConfName))))
                                                {
                                                    var confRecords = appUser.History.Where(c => c is SmsLogItem && !string.IsNullOrEmpty((c as SmsLogItem).ConfName) && (c as SmsLogItem).ConfId == (element as SmsLogItem).ConfId);
                                                    if (confRecords != null && confRecords.Any())
                                                    {
                                                        confName = (confRecords.Last() as SmsLogItem).ConfName;
                                                    }
                                                }

                                                else
                                                {
                                                    try
                                                    {
                                                        // Otherwise the name is read from ConfUserData with
                                                        // GetConferenceNameFromUserData, using the last
                                                        // History message of this conference whose user data
                                                        // yields a non-empty name.
                                                        var confRecords = appUser.History.Where(c => c is SmsLogItem && !string.IsNullOrEmpty((c as SmsLogItem).ConfUserData) && (c as SmsLogItem).ConfId == (element as SmsLogItem).ConfId && !string.IsNullOrEmpty(SmsLogItem.GetConferenceNameFromUserData((c as SmsLogItem).ConfUserData)));
                                                        if (confRecords != null && confRecords.Any())
                                                        {
                                                            confName = SmsLogItem.GetConferenceNameFromUserData((confRecords.Last() as SmsLogItem).ConfUserData);
                                                        }
                                                    }

                                                    catch
                                                    {
                                                    }

                                                    // Runs only when the lookups leave confName empty.
                                                    // For each contact it then appends a space, followed
                                                    // by the first letter and a dot for each word of the
                                                    // contact's Comment that starts with a letter, and a
                                                    // comma before the next contact. For example, the
                                                    // comments "Sales Team's Desk" and "Front Office"
                                                    // give " S.T.D., F.O.".
                                                    if (string.IsNullOrEmpty(confName))
                                                    {
                                                        foreach (var contact in contacts)
                                                        {
                                                            try
                                                            {
                                                                // The pattern also yields empty matches between
                                                                // words, and these are dropped on the next line. The
                                                                // apostrophe is part of the word class, so "Team's"
                                                                // comes out whole and TrimSuffix cuts it to "Team".
                                                                var words = Regex.Matches(contact.Comment, @"\b[\w']*\b");

                                                                var tmpWords = words.Cast<Match>().Where(m => !string.IsNullOrEmpty(m.Value)).Select(m => TrimSuffix(m.Value));

                                                                if (tmpWords != null && tmpWords.Any())
                                                                {
                                                                    confName += " ";
                                                                    foreach (var word in tmpWords)
                                                                    {
                                                                        if (char.IsLetter(word[0]))
                                                                        {
                                                                            confName += word[0] + ".";
                                                                        }
                                                                    }

                                                                    // Compared by reference with the last contact of the
                                                                    // same query, so no comma follows the last contact.
                                                                    if (contact != contacts.Last())
                                                                    {
                                                                        confName += ",";
                                                                    }
                                                                }
                                                            }

                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        catch
                                        {
                                        }
                                    }

                                    // The conference is shown as a new SmsLogItem rather than the
                                    // original message. Its Number is the conference name,
                                    // Conference is set, IsExternalMessage takes the message's
                                    // IsLastMessageSystem, and it shares the original's
                                    // ContentList.
                                    tmplist.Add(new SmsLogItem() { ConfUserData = (element as SmsLogItem).ConfUserData, ConfName = confName, ConfId = (element as SmsLogItem).ConfId, AppUser = (element as SmsLogItem).AppUser, IsExternalMessage = (element as SmsLogItem).IsLastMessageSystem, Conference = true, Number = confName, ContentList = (element as SmsLogItem).ContentList });
                                }
                            }
                        }

                        else if (element is HistoryRow)
                        {
                            // A call is keyed by the first contact found for its number, but only
                            // when the number is present and CClir has no value.
                            var contacts = appUser.GetMatchingContactsForNumber((element as HistoryRow).CNumber);

                            if (contacts != null && contacts.Any() && !string.IsNullOrEmpty((element as HistoryRow).CNumber) && !(element as HistoryRow).CClir.HasValue)
                            {
                                var contact = contacts.First();

                                // Unread calls are always kept, even when the contact already has
                                // a row.
                                if (!tmpcontacts.Contains(contact) || (element as HistoryRow).Unread)
                                {
                                    tmpcontacts.Add(contact);
                                    tmplist.Add(element);
                                }
                            }
                            else
                            {
                                // Otherwise the key is a new Contact built from the call's name
                                // and number. Calls with a CClir value, with an empty number, or
                                // that are unread are always kept.
                                if (!tmpcontacts.Any(c => c.Comment == (element as HistoryRow).CName && c.Number == (element as HistoryRow).CNumber) || (element as HistoryRow).Unread || (element as HistoryRow).CClir.HasValue || string.IsNullOrEmpty((element as HistoryRow).CNumber))
                                {
                                    tmpcontacts.Add(new Contact() { Comment = (element as HistoryRow).CName, Number = (element as HistoryRow).CNumber });
                                    tmplist.Add(element);
                                }
                            }
                        }
                    }

                    catch
                    {
                    }
                }
                // The grouped list replaces the filtered one, without the rows that were skipped
                // because of exceptions.
                recordsList = tmplist;
            }

            // Sorts again for the search path and the ungrouped path. A row whose date can't be
            // read makes the comparison throw, and because the sorts run outside any try, the
            // exception leaves Convert.
            recordsList.Sort(CompareItemsByDate);

            var time = DateTime.Now - beg;

            // The timing covers filtering, grouping and sorting, but not the contact lookup below.
            Debug.WriteLine(string.Format("GetHistoryListConverter: {0} ms", time.TotalMilliseconds));

            // Each row, including the conference rows built above, gets its ContactBehindRecord. A
            // lookup that throws leaves that row's previous value in place.
            foreach (var element in recordsList)
            {
                try
                {
                    if (element is HistoryRow)
                    {
                        (element as HistoryRow).ContactBehindRecord = appUser.FindContactByNumber((element as HistoryRow).CNumber);
                        // IsAppUserContact is set on the shared Contact object, and it is true
                        // only when that object is the same reference as the user's own contact.
                        if ((element as HistoryRow).ContactBehindRecord != null)
                        {
                            (element as HistoryRow).ContactBehindRecord.IsAppUserContact = appuserContact != null && (element as HistoryRow).ContactBehindRecord == appuserContact;
                        }
                    }

                    else if (element is SmsLogItem)
                    {
                        (element as SmsLogItem).ContactBehindRecord = appUser.GetMatchingContact(element as SmsLogItem);
                        if ((element as SmsLogItem).ContactBehindRecord != null)
                        {
                            (element as SmsLogItem).ContactBehindRecord.IsAppUserContact = appuserContact != null && (element as SmsLogItem).ContactBehindRecord == appuserContact;
                        }
                    }
                }
                catch
                {
                }
            }

            // The same list instance stays held in the static field until the next call.
            return recordsList;

        }

        /// <summary>
        /// Cuts a word at its first apostrophe, so "team's" becomes "team". A word without an
        /// apostrophe comes back unchanged.
        /// </summary>
        private static string TrimSuffix(string word)
        {
            int apostrIndex = word.IndexOf('\'');
            if (apostrIndex != -1)
            {
                word = word.Substring(0, apostrIndex);
            }

            return word;
        }

        /// <summary>
        /// Only source-to-target bindings are supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
        /// <summary>
        /// Returns whether a row matches the search text, which is lowercased first. Unquoted text
        /// is split on spaces, and every word must be found in at least one field of the row; text
        /// starting with a double quote switches to whole-field equality. Rows of any other type,
        /// and text without a non-empty word, give false; an empty text gives true.
        /// </summary>
        private bool FullfillsCriteria(string searchText, IHistoryRow recordrow, AppUser appUser)
        {
            // Null means no word has been checked yet. It then becomes the AND of the results for
            // each word, and if it stays null the method returns false.
            bool? matches = null;

            if (!string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.ToLower();

                // Example: "ab 12" matches a call whose name contains "ab" and whose number
                // contains "12", but not a call that only contains "ab".
                if (searchText[0] != '"')
                {
                    if (recordrow != null && recordrow is HistoryRow)
                    {
                        var row = recordrow as HistoryRow;
                        var words = searchText.Split(' ');

                        foreach (var word in words)
                        {
                            if (!string.IsNullOrEmpty(word))
                            {
                                bool match = false;

                                // Name fields are tested with Contains_Special, and number fields
                                // with plain Contains.
                                if (!string.IsNullOrEmpty(row.CName) && row.CName.ToLower().Contains_Special(word))
                                {
                                    match = true;
                                }

                                // The number is searched only when CClir has no value, and
                                // InfoNumber likewise only when InfoClir has none. DialNumber has
                                // no such condition.
                                if (!string.IsNullOrEmpty(row.CNumber) && row.CNumber.ToLower().Contains(word) && !row.CClir.HasValue)
                                {
                                    match = true;
                                }

                                if (!string.IsNullOrEmpty(row.InfoName) && row.InfoName.ToLower().Contains_Special(word))
                                {
                                    match = true;
                                }

                                if (!string.IsNullOrEmpty(row.InfoNumber) && row.InfoNumber.ToLower().Contains(word) && !row.InfoClir.HasValue)
                                {
                                    match = true;
                                }

                                if (!string.IsNullOrEmpty(row.DialName) && row.DialName.ToLower().Contains_Special(word))
                                {
                                    match = true;
                                }

                                if (!string.IsNullOrEmpty(row.DialNumber) && row.DialNumber.ToLower().Contains(word))
                                {
                                    match = true;
                                }
                                if (!matches.HasValue)
                                {
                                    matches = match;
                                }

                                else
                                {
                                    matches = matches.Value && match;
                                }
                            }
                        }
                    }

                    else if (recordrow != null && recordrow is SmsLogItem)
                    {
                        var row = recordrow as SmsLogItem;
                        // The matching contact supplies the name to search and the rest of the
                        // conversation.
                        var contact = appUser.GetMatchingContact(row);
                        var words = searchText.Split(' ');
      
                        foreach (var word in words)
                        {
                            if (!string.IsNullOrEmpty(word))
                            {
                                bool match = false;

                                if (!string.IsNullOrEmpty(row.Number) && row.Number.ToLower().Contains(word))
                                {
                                    match = true;
                                }

                                if (contact != null && !string.IsNullOrEmpty(contact.Comment) && contact.Comment.ToLower().Contains_Special(word))
                                {
                                    match = true;
                                }

                                // Message text is searched for every word not already found in
                                // the number or the contact name.
                                if (!match)
                                {
                                    if (row.ContentList != null)
                                    {
                                        foreach (var content in row.ContentList)
                                        {
                                            if (!string.IsNullOrEmpty(content.Content) && content.Content.ToLower().Contains_Special(word))
                                            {
                                                match = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            
                                if (!match && contact != null)
                                {
                                    // Searches the contact's messages that come after this one,
                                    // stopping at the first one marked IsNewToday. If the row is
                                    // not in SmsLog, IndexOf gives -1 and the scan starts at the
                                    // first message.
                                    for (int i = contact.SmsLog.IndexOf(row) + 1; i < contact.SmsLog.Count && !contact.SmsLog[i].IsNewToday; i++)
                                    {
                                        var tmprow = contact.SmsLog[i];

                                        if (tmprow.ContentList != null)
                                        {
                                            foreach (var content in tmprow.ContentList)
                                            {
                                                if (!string.IsNullOrEmpty(content.Content) && content.Content.ToLower().Contains_Special(word))
                                                {
                                                    match = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (match)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (!matches.HasValue)
                                {
                                    matches = match;
                                }

                                else
                                {
                                    matches = matches.Value && match;
                                }
                            }
                        }
                    }
                }

                else
                {
                    // Splitting on quotes and '+' drops the empty parts left by the quotes and
                    // the separator.
                    var words = searchText.Split(new char[] { '"', '+' }, StringSplitOptions.RemoveEmptyEntries);

                    // The first part is compared with the localized word for a conference, so the
                    // keyword depends on the UI language.
                    if (words.Length >= 1 && words[0].ToLower() == I18N._("Conference").ToLower())
                    {
                        // Example: a quoted first part equal to the localized conference word,
                        // followed by +"x1", matches only an SMS whose ConfId is x1, ignoring
                        // case. Calls never match this form, and without a second part nothing
                        // matches.
                        matches = false;
                        if (recordrow != null && recordrow is SmsLogItem)
                        {
                            var row = recordrow as SmsLogItem;
                            if (words.Length >= 2 && !string.IsNullOrEmpty(row.ConfId) && row.ConfId.ToLower() == words[1].ToLower())
                            {
                                matches = true;
                            }
                        }
                    }
                    else
                    {
                        // Here each quoted part, which may contain spaces, must equal the whole
                        // name or number of the row, ignoring case. For example, "main office"
                        // matches a call named "Main Office" but not one named "Main Office East".
                        // No CClir test applies in this form.
                        if (recordrow != null && recordrow is HistoryRow)
                        {
                            var row = recordrow as HistoryRow;


                            foreach (var word in words)
                            {
                                if (!string.IsNullOrEmpty(word))
                                {
                                    bool match = false;
                                    if (!string.IsNullOrEmpty(row.CName) && row.CName.ToLower() == word.ToLower())
                                    {
                                        match = true;
                                    }

                                    if (!string.IsNullOrEmpty(row.CNumber) && row.CNumber.ToLower() == word.ToLower())
                                    {
                                        match = true;
                                    }

                                    if (!matches.HasValue)
                                    {
                                        matches = match;
                                    }

                                    else
                                    {
                                        matches = matches.Value && match;
                                    }
                                }
                            }
                        }

                        else if (recordrow != null && recordrow is SmsLogItem)
                        {
                            var row = recordrow as SmsLogItem;
                            var contact = appUser.GetMatchingContact(row);

                            foreach (var word in words)
                            {
                                if (!string.IsNullOrEmpty(word))
                                {
                                    bool match = false;
                                    if (!string.IsNullOrEmpty(row.Number) && row.Number.ToLower() == word.ToLower())
                                    {
                                        match = true;
                                    }

                                    if (contact != null && !string.IsNullOrEmpty(contact.Comment) && contact.Comment.ToLower() == word.ToLower())
                                    {
                                        match = true;
                                    }

                                    if (!matches.HasValue)
                                    {
                                        matches = match;
                                    }

                                    else
                                    {
                                        matches = matches.Value && match;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // An empty text matches every row; Convert only calls this method with a non-empty
                // text.
                matches = true;
            }

            if (!matches.HasValue)
            {
                return false;
            }

            else
            {
                return matches.Value;
            }
        }

        /// <summary>
        /// Sort comparison that puts the newest row first: y is compared with x, so the later time
        /// sorts earlier. A call's time comes from StartTime split on '-', ' ' and ':' into year,
        /// month, day, hour, minute and second. An SMS uses the ArrivalTime of the first entry in
        /// its ContentList.
        /// </summary>
        private static int CompareItemsByDate(IHistoryRow x, IHistoryRow y)
        {
            DateTime XContent, YContent;

            char[] spliter = { '-', ' ', ':' };

            if (x is HistoryRow)
            {
                var tmp = (x as HistoryRow).StartTime.Split(spliter);

                // int.Parse throws on a part that is not a number, and fewer than six parts throws
                // IndexOutOfRangeException.
                XContent = new DateTime(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), int.Parse(tmp[4]), int.Parse(tmp[5]));
            }

            else
            {
                XContent = (x as SmsLogItem).ContentList.First().ArrivalTime;
            }

            if (y is HistoryRow)
            {
                var tmp = (y as HistoryRow).StartTime.Split(spliter);

                YContent = new DateTime(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]), int.Parse(tmp[3]), int.Parse(tmp[4]), int.Parse(tmp[5]));
            }

            else
            {
                YContent = (y as SmsLogItem).ContentList.First().ArrivalTime;
            }

            return YContent.CompareTo(XContent);
        }

        /// <summary>
        /// Tests a row against a period filter by its date alone, with the time of day dropped. A
        /// null row or a null filter gives false.
        /// </summary>
        private bool InDateCriteria(EHistoryDayType? dayFilter, IHistoryRow recrow)
        {

            bool matches = false;

            if (recrow != null && dayFilter != null)
            {
                // Only the first three parts, year, month and day, are used, so ':' is not needed
                // as a separator here.
                char[] spliter = { '-', ' ' };

                var startTime = new DateTime();

                string[] tmp;

                if (recrow is HistoryRow)
                {
                    tmp = (recrow as HistoryRow).StartTime.Split(spliter);
                    startTime = new DateTime(int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]));
                }

                else
                {
                    // An SMS with a null ContentList fails every period, All included, while an
                    // empty ContentList throws at First.
                    if ((recrow as SmsLogItem).ContentList != null)
                    {
                        startTime = (recrow as SmsLogItem).ContentList.First().ArrivalTime.Date;
                    }

                    else
                    {
                        return false;
                    }
                }

                switch (dayFilter)
                {
                    // Convert never passes All, but a direct call with it returns true.
                    case EHistoryDayType.All:
                        {
                            matches = true;

                            break;
                        }
                    case EHistoryDayType.Week:
                        {
                            // Compares the row's date with midnight seven days ago, so that whole
                            // day is included.
                            if (startTime >= DateTime.Today.AddDays(-7))
                            {
                                matches = true;
                            }
                            break;
                        }
                    case EHistoryDayType.Month:
                        {
                            if (!(startTime.Month != DateTime.Today.Month || startTime.Year != DateTime.Today.Year))
                            {
                                matches = true;
                            }
                            break;
                        }
                    case EHistoryDayType.Months2:
                        {
                            if (!(startTime.Month != DateTime.Today.AddMonths(-1).Month || startTime.Year != DateTime.Today.AddMonths(-1).Year))
                            {
                                matches = true;
                            }
                            break;
                        }
                    case EHistoryDayType.Months3:
                        {
                            if (!(startTime.Month != DateTime.Today.AddMonths(-2).Month || startTime.Year != DateTime.Today.AddMonths(-2).Year))
                            {
                                matches = true;
                            }
                            break;
                        }
                    case EHistoryDayType.Months4:
                        {
                            if (!(startTime.Month != DateTime.Today.AddMonths(-3).Month || startTime.Year != DateTime.Today.AddMonths(-3).Year))
                            {
                                matches = true;
                            }
                            break;
                        }
                    default:
                        {
                            matches = false;
                            break;
                        }
                }
            }
            return matches;
        }

        /// <summary>
        /// True only when the message is the last entry in its contact's SmsLog and the last entry
        /// of its ContentList arrived within the hour before now. A null message, or one without a
        /// contact or with an empty log, gives false.
        /// </summary>
        private bool FindMatchingMessage(SmsLogItem record, AppUser appUser)
        {
            bool found = false;
            if (record != null)
            {
                var contact = appUser.GetMatchingContact(record);

                if (contact != null && contact.SmsLog != null && contact.SmsLog.Count > 0)
                {
                    if (contact.SmsLog != null && contact.SmsLog.Count > 0 && contact.SmsLog.Last() == record && record.ContentList.Last().ArrivalTime > DateTime.Now.AddHours(-1))
                    {
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Returns true by default, including when no contact or log is found. It returns false
        /// only when the message is the last of the contact's messages marked IsNewToday and
        /// FindMatchingMessage also holds for it, so it never returns false for a message on which
        /// FindMatchingMessage is false.
        /// </summary>
        private bool IsLastMessage(SmsLogItem record, AppUser appUser)
        {
            var islast = true;

            var contact = appUser.GetMatchingContact(record);

            if (contact != null && contact.SmsLog != null && contact.SmsLog.Count > 0)
            {
                var newToday = contact.SmsLog.Where(s => s.IsNewToday);
                if (newToday != null && newToday.Count() > 0 && newToday.Last() == record && FindMatchingMessage(record, appUser))
                {
                    islast = false;
                }
            }

            return islast;
        }
    }
}
