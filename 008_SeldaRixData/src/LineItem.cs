/*
 * Holds the lines a user watches and their channels as bindable objects. LineItem keeps a line's
 * settings, a channel count and a collection of ChannelItem objects. ChannelItem keeps the live
 * state of one channel and derives State from CallsState. Notifying properties store their field
 * and raise PropertyChanged with their own name. The others are plain auto-properties and raise
 * nothing, so a binding to them does not update when they change.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SeldaRix.Data
{
    /// <summary>
    /// A PBX line the user watches, with one ChannelItem per channel. Saved with the user's lines.
    /// </summary>
    [Serializable]
    public class LineItem : INotifyPropertyChanged
    {
        private string id;
        private string comment;
        private string extNo;
        /// <summary>
        /// Nullable, so a line can have no state at all, which is distinct from Idle.
        /// </summary>
        private ELineItemState? status;
        /// <summary>
        /// A count kept on its own; nothing here ties it to the number of items in Channels.
        /// </summary>
        private int channelsNumber;
        /// <summary>
        /// Starts empty, so Channels can be used on a new line without a null check until a caller
        /// assigns null.
        /// </summary>
        private ObservableCollection<ChannelItem> channels = new ObservableCollection<ChannelItem>();
        private bool selected;
        private bool expanded;
        private bool isChecked;

        public string Id { get { return id; } set { id = value; RaisePropertyChanged("Id"); } }
        public string Comment { get { return comment; } set { comment = value; RaisePropertyChanged("Comment"); } }
        public string ExtNo { get { return extNo; } set { extNo = value; RaisePropertyChanged("ExtNo"); } }
        public string ObjectNum { get; set; }
        public string Password { get; set; }
        public bool RecAccess { get; set; }
        public ELineItemState? Status { get { return status; } set { status = value; RaisePropertyChanged("Status"); } }
        public ELineState? LineState { get; set; }
        public int ChannelsNumber { get { return channelsNumber; } set { channelsNumber = value; RaisePropertyChanged("ChannelsNumber"); } }
        public ObservableCollection<ChannelItem> Channels { get { return channels; } set { channels = value; RaisePropertyChanged("Channels"); } }
        public bool Selected { get { return selected; } set { selected = value; RaisePropertyChanged("Selected"); } }
        public bool Expanded { get { return expanded; } set { expanded = value; RaisePropertyChanged("Expanded"); } }
        public bool Checked { get { return isChecked; } set { isChecked = value; RaisePropertyChanged("Checked"); } }

        /// <summary>
        /// Kept out of serialization, so saving a line does not try to save its subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public enum ELineItemState
    {
        Idle,
        Connected
    }

    public enum ELineState
    {
        Operating
    }

    /// <summary>
    /// One channel of a line and the call on it. CallsState holds the call state's name as the
    /// CTI server sends it (NEW_CALL, CONNECT, RELEASE...); State sums it up as FREE, RING or BUSY.
    /// </summary>
    [Serializable]
    public class ChannelItem : INotifyPropertyChanged
    {
        private string callsState;
        private bool selected;
        private string timeComment;

        public string ParentId { get; set; }
        public string ParentComment { get; set; }
        public string ExtNo { get; set; }
        public int? Index { get; set; }
        public string ActualCR { get; set; }
        /// <summary>
        /// Also raises State, because State is computed from CallsState and has no setter of its
        /// own; without this, a view bound to State would keep showing the old value.
        /// </summary>
        public string CallsState { get { return callsState; } set { callsState = value; RaisePropertyChanged("CallsState"); RaisePropertyChanged("State"); } }

        /// <summary>
        /// FREE with no call or once it ended (RELEASE, DISCONNECT, END_CALL), RING while a new
        /// incoming call rings (NEW_CALL), BUSY otherwise.
        /// </summary>
        public string State
        {
            get
            {
                // Matches are exact and case-sensitive: CONNECT gives BUSY and NEW_CALL gives
                // RING, while any unlisted or differently cased name, such as release, falls
                // through to BUSY.
                switch (CallsState)
                {
                    case null:
                    case "":
                    case "RELEASE":
                    case "DISCONNECT":
                    case "END_CALL":
                        return "FREE";
                    case "NEW_CALL":
                        return "RING";
                    default:
                        return "BUSY";
                }
            }
        }

        public bool Selected { get { return selected; } set { selected = value; RaisePropertyChanged("Selected"); } }
        public DateTime? AddTime { get; set; }
        public DateTime? TalkTime { get; set; }
        /// <summary>
        /// Raises TimeComment on each set, unlike AddTime and TalkTime, which raise nothing.
        /// </summary>
        public string TimeComment { get { return timeComment; } set { timeComment = value; RaisePropertyChanged("TimeComment"); } }
        public bool Mine { get; set; }
        public bool VIP { get; set; }
        public bool ThreePTY { get; set; }
        public bool AutoDial { get; set; }
        public bool NotResponded { get; set; }
        public bool PeldavexOn { get; set; }
        public string TerminalType { get; set; }
        public string BusyWithNumber { get; set; }
        public string BusyWithNumberReal { get; set; }
        public string BusyWithComment { get; set; }
        public string CallingNumber { get; set; }
        public string CallingNumberReal { get; set; }
        public string CallingNumberComment { get; set; }
        public string SuspendedNumber { get; set; }
        public string SuspendedNumberReal { get; set; }
        public string SuspendedNumberComment { get; set; }

        /// <summary>
        /// The route the last state came with; live data, not saved.
        /// </summary>
        [field: NonSerialized]
        public object CarriedObject { get; set; }

        /// <summary>
        /// Left out of serialization, as in LineItem.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copied to a local, so the check and the call use one delegate even if a handler is
            // removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
