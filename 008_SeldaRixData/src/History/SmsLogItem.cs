using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;

namespace SeldaRix.Data.History
{
    /// <summary>
    /// One message thread with a number or XMPP address: the messages in ContentList, newest
    /// last. A conference thread carries the conference's id, name and user data.
    /// </summary>
    [Serializable]
    public class SmsLogItem : IHistoryRow, INotifyPropertyChanged
    {
        private bool isUnread;
        private string lastMessage;
        private string confName;

        public SmsLogItem()
        {
            ContentList = new ObservableCollection<SmsContentItem>();
        }

        public string Number { get; set; }
        public string XMPP { get; set; }
        public bool IsIncomming { get; set; }
        public bool IsExternalMessage { get; set; }
        public bool IsUnread { get { return isUnread; } set { isUnread = value; RaisePropertyChanged("IsUnread"); } }
        public bool IsNewToday { get; set; }
        public bool WasClosed { get; set; }
        public string ThreadId { get; set; }
        public string LastMessage { get { return lastMessage; } set { lastMessage = value; RaisePropertyChanged("LastMessage"); } }
        public bool IsLastMessageSystem { get; set; }
        public ObservableCollection<SmsContentItem> ContentList { get; set; }

        public string ConfId { get; set; }
        public string ConfName { get { return confName; } set { confName = value; RaisePropertyChanged("ConfName"); } }
        public string ConfUserData { get; set; }
        public bool Conference { get; set; }

        [field: NonSerialized]
        public AppUser AppUser { get; set; }
        [field: NonSerialized]
        public Contact ContactBehindRecord { get; set; }

        #region Conference user data
        // A conference message carries user data of the form
        // <Conference><Id>X</Id><Name>N</Name><SystemMsg>ADD 103;</SystemMsg><Parts>l101;102;103;</Parts></Conference>
        // where Name and SystemMsg are optional, SystemMsg starts with ADD, DEL (someone removed) or
        // ABB (the sender left), and an l marks the leader in Parts.

        public static string GetConferenceIDFromUserData(string userData)
        {
            return GetElement(userData, "Id");
        }

        public static string GetConferenceNameFromUserData(string userData)
        {
            return GetElement(userData, "Name");
        }

        /// <summary>
        /// The members' numbers, the leader's with its l, or null without a member list.
        /// </summary>
        public static List<string> GetConferencePartsFromUserData(string userData)
        {
            string parts = GetElement(userData, "Parts");
            return parts == null ? null : parts.Split(';').Where(p => p.Trim().Length > 0).Select(p => p.Trim()).ToList();
        }

        /// <summary>
        /// The membership change a system message tells, or null for an ordinary message.
        /// </summary>
        public static MsgTypeObject GetConferenceMessageFromUserData(string userData)
        {
            string msg = GetElement(userData, "SystemMsg");
            if (msg == null)
                return null;
            msg = msg.Trim();
            int space = msg.IndexOf(' ');
            string key = space < 0 ? msg : msg.Substring(0, space);
            string number = space < 0 ? string.Empty : msg.Substring(space + 1).Trim();
            switch (key)
            {
                case "ADD": return new MsgTypeObject { TypeOfAction = ETypeOfChatMsgAction.Add, Number = number };
                case "DEL": return new MsgTypeObject { TypeOfAction = ETypeOfChatMsgAction.Remove, Number = number };
                case "ABB": return new MsgTypeObject { TypeOfAction = ETypeOfChatMsgAction.Abandon, Number = number };
                default: return null;
            }
        }

        private static string GetElement(string userData, string name)
        {
            if (string.IsNullOrEmpty(userData) || !userData.Contains("<Conference>"))
                return null;
            string open = "<" + name + ">", close = "</" + name + ">";
            int start = userData.IndexOf(open);
            if (start < 0)
                return null;
            start += open.Length;
            int end = userData.IndexOf(close, start);
            return end < 0 ? null : userData.Substring(start, end - start);
        }
        #endregion

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// One message of a thread.
        /// </summary>
        [Serializable]
        public class SmsContentItem : INotifyPropertyChanged
        {
            private const int ShortLength = 50;
            private SmsStatus status;

            public string Content { get; set; }
            public DateTime Time { get; set; }
            public DateTime ArrivalTime { get; set; }
            public DateTime NotifyArrivaltime { get; set; }
            public SmsStatus Status { get { return status; } set { status = value; RaisePropertyChanged("Status"); } }
            public string SmsId { get; set; }
            public string ThreadId { get; set; }
            public string ConfId { get; set; }
            public bool IsSystem { get; set; }
            public bool IsLastMessage { get; set; }

            /// <summary>
            /// The content cut to its first 50 characters, with "..." when it was longer.
            /// </summary>
            public string ShortContent
            {
                get { return Content == null || Content.Length <= ShortLength ? Content : Content.Substring(0, ShortLength) + "..."; }
            }

            /// <summary>
            /// The content HTML-encoded, line breaks as br tags.
            /// </summary>
            public string HtmlContent
            {
                get { return WebUtility.HtmlEncode(Content ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "<br />"); }
            }

            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;

            protected void RaisePropertyChanged(string propertyName)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// A change of a conference's members, read from a system message.
    /// </summary>
    public class MsgTypeObject
    {
        public ETypeOfChatMsgAction TypeOfAction { get; set; }
        /// <summary>
        /// The numbers concerned, each followed by ';' for ADD.
        /// </summary>
        public string Number { get; set; }
    }

    public enum ETypeOfChatMsgAction
    {
        Add,
        Remove,
        Abandon
    }

    /// <summary>
    /// The state of one message. Values run from 0 without gaps (converters index arrays by them).
    /// </summary>
    public enum SmsStatus
    {
        Unknown,
        Sending,
        InProgress,
        Sent,
        SentOk,
        NotSent,
        SentReject,
        Rejected,
        Delivered,
        NotDelivered,
        NonDelivered,
        Displayed,
        Read,
        ReadSent,
        Received,
        NotReceived,
        NonReceive,
        RapportReceive,
        Waiting,
        Incomming,
        IncomingDelivered,
        Deleted,
        Nieznany,
        Niewyslany,
        WyslanyDoCarriera,
        WyslanyDoImposibilium
    }
}
