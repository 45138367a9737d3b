using System;
using System.ComponentModel;

namespace SeldaRix.Data.History
{
    /// <summary>
    /// An entry of the user's history (AppUser.History): a call (HistoryRow) or a message thread
    /// (SmsLogItem).
    /// </summary>
    public interface IHistoryRow
    {
    }

    /// <summary>
    /// One call of the user's call history: the other side (C...), who was dialled (Dial...), who
    /// answered (Colp...) and what happened to it (Info...). StartTime reads yyyy-MM-dd HH:mm:ss.
    /// </summary>
    [Serializable]
    public class HistoryRow : IHistoryRow, INotifyPropertyChanged
    {
        private bool unread;
        private bool record;
        private bool recVisibility;

        public int HId { get; set; }
        public EAppHistoryType HType { get; set; }
        public string StartTime { get; set; }
        public string CName { get; set; }
        public string CNumber { get; set; }
        public EAppHistoryClirType? CClir { get; set; }
        public string DialName { get; set; }
        public string DialNumber { get; set; }
        public string ColpName { get; set; }
        public string ColpNumber { get; set; }
        public string InfoName { get; set; }
        public string InfoNumber { get; set; }
        public EAppHistoryClirType? InfoClir { get; set; }
        public bool Unread { get { return unread; } set { unread = value; RaisePropertyChanged("Unread"); } }
        public bool Record { get { return record; } set { record = value; RaisePropertyChanged("Record"); } }
        public bool RecVisibility { get { return recVisibility; } set { recVisibility = value; RaisePropertyChanged("RecVisibility"); } }
        public RecordingsCollectionDB RecordingsCollection { get; set; }

        [field: NonSerialized]
        public Contact ContactBehindRecord { get; set; }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public enum EAppHistoryType
    {
        Any,
        CallIn,
        CallOut,
        CallLost,
        Voicemail
    }

    /// <summary>
    /// Why a number is not shown.
    /// </summary>
    public enum EAppHistoryClirType
    {
        Unknown,
        Number_restricted
    }

    public enum EAppHistoryInfoType
    {
        Forwarded,
        Transfered,
        Suspended,
        Intercepted
    }

    /// <summary>
    /// An entry of the history board.
    /// </summary>
    public class HistoryItem
    {
    }

    /// <summary>
    /// Criteria the history board asks the history list to be filtered by.
    /// </summary>
    public interface IFilterHistoryCriteria
    {
    }

    /// <summary>
    /// A call of the history board and its direction.
    /// </summary>
    public class HistoryCallItem
    {
        public CallConnectionDirection ConnectionDirection { get; set; }
    }

    public enum CallConnectionDirection
    {
        inbound,
        outbound
    }

    /// <summary>
    /// A history tab of the call window; ConferenceID is set for a conference's history.
    /// </summary>
    public class CallHistory : INotifyPropertyChanged
    {
        public string ConferenceID { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
