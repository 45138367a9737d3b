using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SeldaRix.Data.History;

namespace SeldaRix.Data
{
    /// <summary>
    /// The signed-in user: the user's own contact data (inherited from Contact) with the phone
    /// book (Contacts, Groups), the PBX state reported for the user, the lines and channels
    /// watched, and the call and message history. The book is saved with the user; History and
    /// Lines are saved in files of their own, and the live call state is not saved.
    /// </summary>
    [Serializable]
    public class AppUser : Contact
    {
        private ObservableCollection<Contact> contacts = new ObservableCollection<Contact>();
        [NonSerialized]
        private ObservableCollection<IHistoryRow> history = new ObservableCollection<IHistoryRow>();
        [NonSerialized]
        private ObservableCollection<LineItem> lines = new ObservableCollection<LineItem>();
        [NonSerialized]
        private ObservableCollection<ChannelItem> allLineConnections = new ObservableCollection<ChannelItem>();
        [NonSerialized]
        private int historyNumber;
        [NonSerialized]
        private string callState;
        [NonSerialized]
        private bool isCallPossible;
        [NonSerialized]
        private List<RecordEVResult> recordsEvents = new List<RecordEVResult>();

        #region Book and history

        public ObservableCollection<Contact> Contacts { get { return contacts; } set { contacts = value; RaisePropertyChanged("Contacts"); } }
        public Group RootGroup { get; set; }
        /// <summary>
        /// Sync markers of the book and of the call history: where the next sync with the server
        /// starts.
        /// </summary>
        public string Marker { get; set; }
        public string HistoryMarker { get; set; }
        /// <summary>
        /// The client version that saved the book.
        /// </summary>
        public string AppVersion { get; set; }
        /// <summary>
        /// Count of book records, less those a sync could not take.
        /// </summary>
        public int Records { get; set; }
        public string LastDialed { get; set; }

        public ObservableCollection<IHistoryRow> History
        {
            get { return history ?? (history = new ObservableCollection<IHistoryRow>()); }
            set { history = value; RaisePropertyChanged("History"); }
        }

        /// <summary>
        /// Recording events whose history row has not arrived yet.
        /// </summary>
        public List<RecordEVResult> RecordsEvents
        {
            get { return recordsEvents ?? (recordsEvents = new List<RecordEVResult>()); }
            set { recordsEvents = value; }
        }

        /// <summary>
        /// The message threads of History, as a new collection on every read.
        /// </summary>
        public ObservableCollection<SmsLogItem> MessagesHistory
        {
            get { return new ObservableCollection<SmsLogItem>(History.OfType<SmsLogItem>()); }
        }

        /// <summary>
        /// Unread entries of History, as counted by the client.
        /// </summary>
        public int HistoryNumber { get { return historyNumber; } set { historyNumber = value; RaisePropertyChanged("HistoryNumber"); } }

        #endregion

        #region PBX state of the user

        public string TerminalType { get; set; }
        public ETypeOfLicence? Licence { get; set; }
        public ETypeOfLanguage? Language { get; set; }
        public bool RecAccess { get; set; }
        public bool VoIPAppType { get; set; }
        public int ChannelIn { get; set; }
        public bool LongSMSAllowed { get; set; }
        public ESMSAccess SMSAccess { get; set; }
        public TypeOfPermission PublicBookPermission { get; set; }
        public TypeOfPrivatePermission PrivateBookPermission { get; set; }
        public TypeOfInternalPermission InternalBookPermission { get; set; }
        /// <summary>
        /// The application state the user chose, sent to the PBX until AppState reports it.
        /// </summary>
        public string SetAppState { get; set; }
        public Phone SelectedLine { get; set; }

        private UserFwd fwd;
        private UserFwdAll fwdAll;
        private UserFwdNoAnswer fwdNoAnswer;
        private UserFwdOnBusy fwdOnBusy;

        public UserFwd Fwd { get { return fwd; } set { fwd = value; RaisePropertyChanged("Fwd"); } }
        public UserFwdAll FwdAll { get { return fwdAll; } set { fwdAll = value; RaisePropertyChanged("FwdAll"); } }
        public UserFwdNoAnswer FwdNoAnswer { get { return fwdNoAnswer; } set { fwdNoAnswer = value; RaisePropertyChanged("FwdNoAnswer"); } }
        public UserFwdOnBusy FwdOnBusy { get { return fwdOnBusy; } set { fwdOnBusy = value; RaisePropertyChanged("FwdOnBusy"); } }
        /// <summary>
        /// The forwarding settings before the user edited them.
        /// </summary>
        public UserFwd FwdBackup { get; set; }
        public UserFwdAll FwdAllBackup { get; set; }
        public UserFwdNoAnswer FwdNoAnswerBackup { get; set; }
        public UserFwdOnBusy FwdOnBusyBackup { get; set; }

        #endregion

        #region Calls, lines and channels

        public string CallState { get { return callState; } set { callState = value; RaisePropertyChanged("CallState"); } }
        /// <summary>
        /// Name of the call state last shown in the display window; one per program, so static.
        /// </summary>
        public static string DisplayCallState { get; set; }
        public string CallDirection { get; set; }
        public uint? CallReference { get; set; }

        public ObservableCollection<LineItem> Lines
        {
            get { return lines ?? (lines = new ObservableCollection<LineItem>()); }
            set { lines = value; RaisePropertyChanged("Lines"); }
        }

        /// <summary>
        /// The lines offered for outgoing calls.
        /// </summary>
        public ObservableCollection<LineItem> LinesToSelect { get; set; }

        /// <summary>
        /// Every channel of the user's lines that had a call, ended ones included.
        /// </summary>
        public ObservableCollection<ChannelItem> AllLineConnections
        {
            get { return allLineConnections ?? (allLineConnections = new ObservableCollection<ChannelItem>()); }
            set { allLineConnections = value; RaisePropertyChanged("AllLineConnections"); }
        }

        public bool IsCallPossible { get { return isCallPossible; } set { isCallPossible = value; RaisePropertyChanged("IsCallPossible"); } }

        private bool? hasAnyCall;

        /// <summary>
        /// True while the user has a call: as the call window last set it from the routes, else while
        /// a channel of the user is not FREE; raised again by InsertChannelToAllLineConnections.
        /// </summary>
        public bool HasAnyCall
        {
            get { return hasAnyCall ?? AllLineConnections.Any(c => c.State != "FREE"); }
            set { hasAnyCall = value; RaisePropertyChanged("HasAnyCall"); }
        }

        public void NotifyLinesCollectionChanged()
        {
            RaisePropertyChanged("Lines");
        }

        /// <summary>
        /// Adds a channel unless it is already listed.
        /// </summary>
        public void InsertChannelToAllLineConnections(ChannelItem channel)
        {
            if (!AllLineConnections.Contains(channel))
                AllLineConnections.Add(channel);
            RaisePropertyChanged("HasAnyCall");
        }

        /// <summary>
        /// Drops the ended (FREE) channels of one line; its calls in progress stay.
        /// </summary>
        public void ClearHistoryForLineID(string lineId)
        {
            foreach (ChannelItem c in AllLineConnections.Where(c => c.ParentId == lineId && c.State == "FREE").ToList())
                AllLineConnections.Remove(c);
        }

        /// <summary>
        /// The selected channel of the user's lines, or null.
        /// </summary>
        public ChannelItem GetSelectedChannel()
        {
            return Lines.SelectMany(l => l.Channels).Concat(AllLineConnections).FirstOrDefault(c => c != null && c.Selected);
        }

        /// <summary>
        /// The channel to reserve for a clicked line or channel: the channel itself, or the
        /// line's first FREE channel; null when there is none.
        /// </summary>
        public ChannelItem FindChannelToSelect(object item)
        {
            if (item is ChannelItem)
                return item as ChannelItem;
            LineItem line = item as LineItem;
            return line == null ? null : line.Channels.FirstOrDefault(c => c != null && c.State == "FREE");
        }

        #endregion

        #region Book

        /// <summary>
        /// The user's own entry in the book: the contact with the user's Number.
        /// </summary>
        /// <summary>
        /// Called when a contact's LastUsed changed; raised as LastUsed of the user.
        /// </summary>
        public void NotifyContactDatesChanged()
        {
            RaisePropertyChanged("LastUsed");
        }

        public Contact GetAppUserContact
        {
            get { return string.IsNullOrEmpty(Number) ? null : Contacts.FirstOrDefault(c => c != null && c.Number == Number); }
        }

        public void Add(Group group)
        {
            group.AppUser = this;
            if (!Groups.Contains(group))
                Groups.Add(group);
        }

        /// <summary>
        /// Removes the group from the book and from its contacts' groups.
        /// </summary>
        public void Remove(Group group)
        {
            Groups.Remove(group);
            foreach (Contact c in group.Contacts.ToList())
                c.Groups.Remove(group);
        }

        /// <summary>
        /// Adds the contact to the book once; with setAppUser it also becomes this user's contact.
        /// </summary>
        public void Add(Contact contact, bool setAppUser)
        {
            if (setAppUser)
                contact.AppUser = this;
            if (!Contacts.Contains(contact))
                Contacts.Add(contact);
        }

        /// <summary>
        /// Removes the contact from the book and from its groups.
        /// </summary>
        public void Remove(Contact contact)
        {
            Contacts.Remove(contact);
            foreach (Group g in contact.Groups.ToList())
                g.Contacts.Remove(contact);
        }

        /// <summary>
        /// Empties the book before a full sync.
        /// </summary>
        public void Clear()
        {
            Contacts.Clear();
            Groups.Clear();
        }

        /// <summary>
        /// Marks a contact or group of the book as a favourite, as the server holds it.
        /// </summary>
        public void AddFavourite(Contact contact)
        {
            contact.IsFavourite = contact.SyncFavorite = true;
        }

        public void AddFavourite(Group group)
        {
            group.IsFavourite = group.SyncFavorite = true;
        }

        public void SortGroups(bool ascending)
        {
            Group.SortInPlace(Groups, g => g.Comment, ascending);
        }

        public void SortContacts(SortingType sortingType, bool ascending)
        {
            Group.SortInPlace(Contacts, c => c.Comment, ascending);
        }

        /// <summary>
        /// Contacts whose own number or one of whose phones is the number, in book order.
        /// </summary>
        public List<Contact> GetMatchingContactsForNumber(string number)
        {
            return Contacts.Where(c => HasNumber(c, number)).ToList();
        }

        public Contact FindContactByNumber(string number)
        {
            return GetMatchingContactsForNumber(number).FirstOrDefault();
        }

        public Contact FindContactByConfId(string confId)
        {
            return Contacts.FirstOrDefault(c => c != null && c.ConfID == confId);
        }

        public Contact FindContactByNumberAndName(string number, string name)
        {
            return GetMatchingContactsForNumber(number).FirstOrDefault(c => c.Comment == name);
        }

        public Contact GetMatchingContactForComment(string comment)
        {
            return Contacts.FirstOrDefault(c => c != null && c.Comment == comment);
        }

        /// <summary>
        /// The contacts a message thread belongs to: by IM address for an XMPP thread, else by
        /// number.
        /// </summary>
        public List<Contact> GetMatchingContacts(SmsLogItem item)
        {
            if (!string.IsNullOrEmpty(item.XMPP))
                return Contacts.Where(c => c != null && string.Equals(c.IM, item.XMPP, StringComparison.OrdinalIgnoreCase)).ToList();
            return GetMatchingContactsForNumber(item.Number);
        }

        public Contact GetMatchingContact(SmsLogItem item)
        {
            return GetMatchingContacts(item).FirstOrDefault();
        }

        /// <summary>
        /// Marks a contact in or out of the conference being put together, with every book entry
        /// of the same contact; going in also marks their groups.
        /// </summary>
        public void SwitchInConferenceFlag(Contact contact, bool inConference)
        {
            foreach (Contact c in Contacts.Where(c => c != null && (c == contact || (contact.Id > 0 && c.Id == contact.Id))))
            {
                c.InConference = inConference;
                if (inConference)
                    foreach (Group g in c.Groups)
                        g.InConference = true;
            }
        }

        /// <summary>
        /// Copies the saved book into another user object (the one the client already shows).
        /// </summary>
        public void Copy(AppUser target)
        {
            target.Id = Id;
            target.Number = Number;
            target.Comment = Comment;
            target.Contacts = Contacts;
            target.Groups = Groups;
            target.RootGroup = RootGroup;
            target.Marker = Marker;
            target.HistoryMarker = HistoryMarker;
            target.AppVersion = AppVersion;
            target.LastDialed = LastDialed;
            target.Fwd = Fwd;
            target.FwdAll = FwdAll;
            target.FwdNoAnswer = FwdNoAnswer;
            target.FwdOnBusy = FwdOnBusy;
            foreach (Contact c in target.Contacts.Where(c => c != null))
                c.AppUser = target;
            foreach (Group g in target.Groups)
                g.AppUser = target;
        }

        private static bool HasNumber(Contact c, string number)
        {
            return c != null && !string.IsNullOrEmpty(number) &&
                (c.Number == number || (c.Phones != null && c.Phones.Any(p => p.Number == number)));
        }

        #endregion

        #region Messages

        /// <summary>
        /// Adds a message thread to History and to the message log of each matching contact.
        /// </summary>
        public void Add(SmsLogItem item)
        {
            item.AppUser = this;
            History.Add(item);
            foreach (Contact c in GetMatchingContacts(item))
                if (!c.SmsLog.Contains(item))
                    c.SmsLog.Add(item);
        }

        public void RefreshMessagesCalendar()
        {
            foreach (SmsLogItem item in MessagesHistory)
                RefreshMessagesCalendar(item);
        }

        public void RefreshMessagesCalendar(SmsLogItem item)
        {
            foreach (Contact c in GetMatchingContacts(item))
                c.GenerateMessagesCalendar(item);
        }

        /// <summary>
        /// Whether a message's delivery note is shown: only for the newest message of its thread.
        /// </summary>
        public bool ShowNotify(SmsLogItem item, SmsLogItem.SmsContentItem content)
        {
            return item.ContentList.LastOrDefault() == content;
        }

        #endregion
    }

    /// <summary>
    /// Access to the public book. Names are parsed from the server's permission names, ignoring
    /// case; NO_ACCESS and READ_ONLY are other names of NoAccess and ReadOnly, and the server's
    /// OnlyRead and ReadAndWrite of ReadOnly and ReadWrite.
    /// </summary>
    public enum TypeOfPermission
    {
        NoAccess = 0,
        ReadOnly = 1,
        Limited = 2,
        ReadWrite = 3,
        NO_ACCESS = NoAccess,
        READ_ONLY = ReadOnly,
        OnlyRead = ReadOnly,
        ReadAndWrite = ReadWrite
    }

    /// <summary>
    /// Access to the private book; NO_ACCESS is another name of NoAccess.
    /// </summary>
    public enum TypeOfPrivatePermission
    {
        NoAccess = 0,
        ReadOnly = 1,
        ReadAndWrite = 2,
        NO_ACCESS = NoAccess
    }

    /// <summary>
    /// Access to the internal book; compared as numbers (1 and more may read).
    /// </summary>
    public enum TypeOfInternalPermission
    {
        OnlyRead = 1,
        WritePhone = 2,
        WritePhoneAndGroup = 3
    }

    public enum ETypeOfLicence
    {
        CTI_Demo = 0,
        CTI_User = 1,
        CTI_Manager = 2,
        MAX_Trial = 3
    }

    public enum ETypeOfLanguage
    {
        pl = 0,
        en = 1,
        de = 2
    }

    /// <summary>
    /// Access to text messages to outside numbers, parsed from the server's names: OnlyRead is
    /// None (no sending), ReadAndSend is Enabled, which is also Full.
    /// </summary>
    public enum ESMSAccess
    {
        None,
        Enabled,
        Full = Enabled,
        SMS_Disabled,
        OnlyRead = None,
        ReadAndSend = Enabled
    }
}
