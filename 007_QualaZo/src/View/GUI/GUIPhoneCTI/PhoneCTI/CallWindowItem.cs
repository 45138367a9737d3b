using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// One tab of the call window: the conversation's subject (a Contact, a Group, a call history
    /// entry or, for a conference, an ObservableCollection of ContactsListItem), the kind of page
    /// shown and the texts being written.
    /// </summary>
    public class CallWindowItem : INotifyPropertyChanged
    {
        private object item;
        private EMsgWndRequestType reqType;
        private bool isSelected;
        private bool isConference;
        private bool isConferenceComplete;
        private string conferenceID;
        private string conferenceName;
        private string contactNumber;
        private string header1;
        private string lstMessage;
        private string smsContent = string.Empty;
        private string messageContent = string.Empty;
        private DateTime? dateFilter;
        private string messageIdFilter;
        private Phone selectedSmsPhone;
        private Communicator selectedCommunicator;
        private ObservableCollection<Communicator> communicators;
        private Visibility headerVisibility = Visibility.Visible;
        private bool hasAnyLogs;
        private bool hasUnreadMsg;
        private bool isSendMsgEnabled = true;
        private bool isFlash;
        private EMsgWndRequestType? lastMessageType;
        private Phone selectedLine;
        private Phone selectedSmsProviderPhone;

        public CallWindowItem()
        {
        }

        /// <summary>
        /// A tab for a contact, group or history entry; phone is the number picked for it (a
        /// Phone, a PhoneItem or the number text), date the day the log starts at.
        /// </summary>
        public CallWindowItem(object obj, EMsgWndRequestType reqType, object phone, DateTime? date)
        {
            item = obj;
            this.reqType = reqType;
            dateFilter = date;
            selectedSmsPhone = phone as Phone;
            Contact contact = obj as Contact;
            if (phone is PhoneItem)
            {
                contactNumber = (phone as PhoneItem).Number;
            }
            else if (selectedSmsPhone != null)
            {
                contactNumber = selectedSmsPhone.Number;
            }
            else if (contact != null)
            {
                contactNumber = contact.Number;
            }
            if (selectedSmsPhone == null && contact != null && contact.Phones != null)
            {
                selectedSmsPhone = contact.Phones.FirstOrDefault(p => p.Number == contactNumber) ?? contact.Phones.FirstOrDefault();
            }
        }

        /// <summary>
        /// A tab for one member of a conference: confID and name are the conference's.
        /// </summary>
        public CallWindowItem(Contact contact, EMsgWndRequestType reqType, bool isSelected, string confID, string name)
            : this(contact, reqType, null, null)
        {
            this.isSelected = isSelected;
            ConfID = confID;
            ConfName = name;
        }

        #region Subject

        public object Item
        {
            get { return item; }
            set { item = value; RaisePropertyChanged("Item"); }
        }

        /// <summary>
        /// The Id (or ID) of the subject, 0 when it has none; tabs of one kind are told apart by
        /// it.
        /// </summary>
        public int ID
        {
            get
            {
                if (item == null)
                {
                    return 0;
                }
                var id = item.GetType().GetProperty("Id") ?? item.GetType().GetProperty("ID");
                object value = id != null ? id.GetValue(item, null) : null;
                return value is int ? (int)value : 0;
            }
        }

        public AppUser AppUser { get; set; }

        public EMsgWndRequestType ReqType
        {
            get { return reqType; }
            set { reqType = value; RaisePropertyChanged("ReqType"); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        public Visibility HeaderVisibility
        {
            get { return headerVisibility; }
            set { headerVisibility = value; RaisePropertyChanged("HeaderVisibility"); }
        }

        public string Header1
        {
            get { return header1; }
            set { header1 = value; RaisePropertyChanged("Header1"); }
        }

        /// <summary>
        /// The tab of the same kind this one was opened beside (see CallWindow.IsTabPresent).
        /// </summary>
        public CallWindowItem Tab { get; set; }

        public string ContactNumber
        {
            get { return contactNumber; }
            set { contactNumber = value; RaisePropertyChanged("ContactNumber"); }
        }

        /// <summary>
        /// The contact's phones, the choice behind SelectedSmsPhoneIndex.
        /// </summary>
        public List<Phone> PhoneNumbers
        {
            get
            {
                Contact contact = item as Contact;
                return contact != null && contact.Phones != null ? contact.Phones.ToList() : new List<Phone>();
            }
        }

        public int SelectedSmsPhoneIndex
        {
            get { return PhoneNumbers.IndexOf(selectedSmsPhone); }
            set
            {
                List<Phone> phones = PhoneNumbers;
                SelectedSmsPhone = value >= 0 && value < phones.Count ? phones[value] : null;
                RaisePropertyChanged("SelectedSmsPhoneIndex");
            }
        }

        public Phone SelectedSmsPhone
        {
            get { return selectedSmsPhone; }
            set { selectedSmsPhone = value; RaisePropertyChanged("SelectedSmsPhone"); RaisePropertyChanged("CurrentNumber"); }
        }

        /// <summary>
        /// The number an SMS goes to: the selected phone's; null when none is selected.
        /// </summary>
        public string CurrentNumber
        {
            get { return selectedSmsPhone != null ? selectedSmsPhone.Number : null; }
        }

        public Phone SelectedLine
        {
            get { return selectedLine; }
            set { selectedLine = value; RaisePropertyChanged("SelectedLine"); }
        }

        public Phone SelectedSmsProviderPhone
        {
            get { return selectedSmsProviderPhone; }
            set { selectedSmsProviderPhone = value; RaisePropertyChanged("SelectedSmsProviderPhone"); }
        }

        /// <summary>
        /// The channels offered for the conversation; the contact's own when none were set.
        /// </summary>
        public ObservableCollection<Communicator> Communicators
        {
            get
            {
                Contact contact = item as Contact;
                return communicators ?? (contact != null ? contact.Communicators : null);
            }
            set { communicators = value; RaisePropertyChanged("Communicators"); }
        }

        public Communicator SelectedCommunicator
        {
            get { return selectedCommunicator; }
            set { selectedCommunicator = value; RaisePropertyChanged("SelectedCommunicator"); }
        }

        #endregion

        #region Conference

        public bool IsConference
        {
            get { return isConference; }
            set { isConference = value; RaisePropertyChanged("IsConference"); }
        }

        /// <summary>
        /// False while members are being added; removing members waits for it.
        /// </summary>
        public bool IsConferenceComplete
        {
            get { return isConferenceComplete; }
            set { isConferenceComplete = value; RaisePropertyChanged("IsConferenceComplete"); }
        }

        public string ConferenceID
        {
            get { return conferenceID; }
            set { conferenceID = value; RaisePropertyChanged("ConferenceID"); }
        }

        public string ConferenceName
        {
            get { return conferenceName; }
            set { conferenceName = value; RaisePropertyChanged("ConferenceName"); }
        }

        public string ConferenceKey { get; set; }
        public string ConfID { get; set; }
        public string ConfName { get; set; }

        /// <summary>
        /// Set when the user renamed the conference, until the new name is sent.
        /// </summary>
        public bool ChangedName { get; set; }

        /// <summary>
        /// The members before an add to the conference began, restored if it is abandoned.
        /// </summary>
        public ObservableCollection<ContactsListItem> ItemBackup { get; set; }

        #endregion

        #region Texts

        public string SmsContent
        {
            get { return smsContent; }
            set { smsContent = value; RaisePropertyChanged("SmsContent"); }
        }

        public string MessageContent
        {
            get { return messageContent; }
            set { messageContent = value; RaisePropertyChanged("MessageContent"); }
        }

        /// <summary>
        /// Longest text the page accepts (set by SmsLengthConverter: 3000 for a message, 160 or 70
        /// for an SMS).
        /// </summary>
        public int MaxContentLength { get; set; } = 3000;

        public bool IsSendMsgEnabled
        {
            get { return isSendMsgEnabled; }
            set { isSendMsgEnabled = value; RaisePropertyChanged("IsSendMsgEnabled"); }
        }

        public bool IsFlash
        {
            get { return isFlash; }
            set { isFlash = value; RaisePropertyChanged("IsFlash"); }
        }

        /// <summary>
        /// True from a send request until its answer.
        /// </summary>
        public bool Sent { get; set; }

        public string LstMessage
        {
            get { return lstMessage; }
            set { lstMessage = value; RaisePropertyChanged("LstMessage"); }
        }

        #endregion

        #region Message log

        /// <summary>
        /// The day the message log starts at; null shows all of it.
        /// </summary>
        public DateTime? DateFilter
        {
            get { return dateFilter; }
            set { dateFilter = value; RaisePropertyChanged("DateFilter"); }
        }

        public string MessageIdFilter
        {
            get { return messageIdFilter; }
            set { messageIdFilter = value; RaisePropertyChanged("MessageIdFilter"); }
        }

        public bool HasAnyLogs
        {
            get { return hasAnyLogs; }
            set { hasAnyLogs = value; RaisePropertyChanged("HasAnyLogs"); }
        }

        public bool HasUnreadMsg
        {
            get { return hasUnreadMsg; }
            set { hasUnreadMsg = value; RaisePropertyChanged("HasUnreadMsg"); }
        }

        /// <summary>
        /// The kind of message that came for the other page of this tab, until that page is shown.
        /// </summary>
        public EMsgWndRequestType? LastMessageType
        {
            get { return lastMessageType; }
            set { lastMessageType = value; RaisePropertyChanged("LastMessageType"); }
        }

        /// <summary>
        /// Shows the tab's history page.
        /// </summary>
        public void LoadHistory()
        {
            ReqType = EMsgWndRequestType.History;
            if (OnLoadClicked != null)
            {
                OnLoadClicked(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// EventArgs.Empty only refreshes the log; other arguments tell of a new message.
        /// </summary>
        public event EventHandler OnNewMessage;
        public event EventHandler OnSendNotify;
        public event EventHandler OnButtonCloseClick;
        public event EventHandler OnEditNotify;
        public event EventHandler OnAddConfNotify;
        public event EventHandler OnHangupConf;
        public event EventHandler OnUpadateItems;
        public event EventHandler OnLoadClicked;

        /// <summary>
        /// A message came for this tab.
        /// </summary>
        public void RaiseNewMessageEvent()
        {
            if (OnNewMessage != null)
            {
                OnNewMessage(this, new EventArgs());
            }
        }

        /// <summary>
        /// The state of a sent message changed (e.g. displayed): only the log is shown again.
        /// </summary>
        public void RaiseNotifyEvent()
        {
            if (OnNewMessage != null)
            {
                OnNewMessage(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the window to send the read notice for this tab.
        /// </summary>
        public void RaiseSendNotification()
        {
            if (OnSendNotify != null)
            {
                OnSendNotify(this, EventArgs.Empty);
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
