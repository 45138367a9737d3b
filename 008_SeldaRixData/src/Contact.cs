/*
 * Holds one phone-book contact: its own number, phones, groups and message log, plus live call and
 * presence state. Most setters raise PropertyChanged through a delegate field that the event
 * accessors update with compare-and-swap. Fields marked NonSerialized hold call, conference and
 * presence state, so binary serialization keeps only the address-book data. DefaultNumber picks
 * the number to dial from DefaultPhoneId, Number and Phones, and the text properties build on it.
 * The State setter passes each transition to MarkStateChange, which stamps ChangedPoint when a
 * connected call ends; GenerateMessagesCalendar turns SmsLog into a date-sorted list of day
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Galrolia.Localization;
using SeldaRix.Data.History;

namespace SeldaRix.Data
{
    /// <summary>
    /// Equality uses Id and Comment, while the hash uses Comment alone, so two contacts that
    /// compare equal always get the same hash code.
    /// </summary>
    [Serializable()]
    public class Contact : INotifyPropertyChanged, ICloneable, IEquatable<Contact>
    {
        #region Fields

        private int id;
        private string idInPBX;
        private string comment;

        /// <summary>
        /// Fields marked NonSerialized are skipped by binary serialization and come back with
        /// default values after a round trip.
        /// </summary>
        [NonSerialized()]
        [JsonIgnoreSerialization]
        private bool peldavexOn;

        private string info;
        private string im;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string iMState;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private bool isAppUserContact = false;

        /// <summary>
        /// A public field rather than a property, so writing it raises no change notification.
        /// </summary>
        [NonSerialized()]
        [JsonIgnoreSerialization]
        public string SelectedCommunicator;
        private string number;

        /// <summary>
        /// Set by MarkStateChange when the line goes from RING or FREE to BUSY, and cleared on any
        /// move to FREE; it decides whether BUSY to FREE counts as the end of a call.
        /// </summary>
        [NonSerialized()]
        [JsonIgnoreSerialization]
        private bool isConnected = false;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string calling;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string selectedNumber;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string selectedGroup;

        private TypeOfContact type;
        private byte[] photo;
        private bool isPrivate;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private int? sIPCallID;
        /// <summary>
        /// Null means no choice has been made; 0 selects the contact's own Number; any other value
        /// is matched against a Phone.Id by DefaultNumber.
        /// </summary>
        private int? defaultPhoneId;
        private AppUser appuser;
        private ObservableCollection<Group> groups;
        private ObservableCollection<Phone> phones;
        private ObservableCollection<Communicator> communicators;
        /// <summary>
        /// Gets one TaskDayItem per calendar day that has messages, and GenerateMessagesCalendar
        /// keeps the list sorted by date.
        /// </summary>
        private ObservableCollection<TaskDayItem> messagesDates;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private ObservableCollection<SmsLogItem> smsLog;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private bool? dnd;
        /// <summary>
        /// Stamped by MarkStateChange with the local time when a call ends; this setter raises no
        /// notification.
        /// </summary>
        private DateTime changedPoint;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private bool hasUnreadMsg;

        private Boolean? clir;
        private Boolean? vip;
        private DateTime? lastUsed;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private int? watchEvents;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private DateTime? eventTime;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private bool muted;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string confID;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string confChannel;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        protected string messageNotify;
                
        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string confState;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        protected string prevState;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        protected string pState;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        protected string appState;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string appinfo;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private string appinfotime;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private int? customstate;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private bool inConference;

        [NonSerialized()]
        [JsonIgnoreSerialization]
        private object carriedObject;

        #endregion

        #region Constructors

        /// <summary>
        /// Collections are created here so that Count, Any and foreach on them do not meet null on
        /// a new contact. The property setters raise PropertyChanged, but no handler can be
        /// attached yet, so nothing fires. Private starts as true and Type as Subscriber.
        /// </summary>
        public Contact()
        {
            Groups = new ObservableCollection<Group>();
            Phones = new ObservableCollection<Phone>();
            Communicators = new ObservableCollection<Communicator>();
            smsLog = new ObservableCollection<SmsLogItem>();
            MessagesDates = new ObservableCollection<TaskDayItem>(); 
            Type = TypeOfContact.Subscriber;
            Private = true;
            // LastUsed's setter ignores null, so this leaves lastUsed at its default null.
            LastUsed = null;
            CLIR = false;
            WatchEvents = null;
            DefaultPhoneId = null;
            // This points at the instance itself unless someone reassigns it; clones get their own
            // self-reference from this constructor.
            This = this;
            EventTime = null;
            Muted = false;

            ConfID = null;
            ConfState = null;
        }

        #endregion

        #region MappedProperties

        /// <summary>
        /// The delegate behind the PropertyChanged event. The add and remove accessors replace it
        /// atomically, and RaisePropertyChanged invokes it. It is NonSerialized so subscribers are
        /// not carried into serialized data.
        /// </summary>
        [NonSerialized()]
        private PropertyChangedEventHandler PropertyChangedHandler;

        private Contact fThis;

        public virtual Contact This
        {
            get { return fThis; }
            set { fThis = value; }
        }

        public virtual int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }

        public virtual string IdInPBX
        {
            get
            {
                return idInPBX;
            }
            set
            {
                idInPBX = value;
                RaisePropertyChanged("IdInPBX");
            }
        }

        public virtual string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual bool PeldavexOn
        {
            get
            {
                return peldavexOn;
            }
            set
            {
                peldavexOn = value;
                RaisePropertyChanged("PeldavexOn");
            }
        }

        public virtual string Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
                RaisePropertyChanged("Info");
            }
        }

        public virtual string IM
        {
            get
            {
                return im;
            }
            set
            {
                im = value;
                RaisePropertyChanged("IM");
            }
        }
        /// <summary>
        /// A contact with an IM address but no reported state reads as "unsubscribed". Clone copies
        /// this reported value, so the clone stores "unsubscribed" explicitly.
        /// </summary>
        [JsonIgnoreSerialization()]
        public virtual string IMState
        {
            get
            {
                if (string.IsNullOrEmpty(iMState) && !string.IsNullOrEmpty(IM))
                    return "unsubscribed";
                else
                    return iMState;
            }
            set
            {
                iMState = value;
                RaisePropertyChanged("IMState");
            }
        }

        [JsonIgnoreSerialization()]
        public bool IsAppUserContact
        {
            get
            {
                return isAppUserContact;
            }
            set
            {
                isAppUserContact = value;
                RaisePropertyChanged("IsAppUserContact");
            }
        }

        public virtual string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                RaisePropertyChanged("Number");
            }
        }

        /// <summary>
        /// The result is either a string or a Phone object, so callers must test its type.
        /// DefaultNumberText and DefaultNumberTextWithCLIR do that test. Example: DefaultPhoneId 5
        /// and a phone with Id 5 returns that Phone. DefaultPhoneId 0, an empty Number and one
        /// phone "123" returns the string "123".
        /// </summary>
        public virtual object DefaultNumber
        {
            get
            {
                object ret = null;

                    // Step one: the id value 0 selects the contact's own Number.
                    if (this.DefaultPhoneId != null && DefaultPhoneId == 0)
                            ret = this.Number;

                    // Runs only when step one gave no usable string. A match returns the Phone
                    // itself, not its number.
                    if (this.Phones != null && this.Phones.Count > 0 && (ret == null || (ret is string && string.IsNullOrEmpty(ret as string))))
                    {
                        foreach (var p in this.Phones)
                        {
                            if (this.DefaultPhoneId == p.Id)
                            {
                                ret = p;
                                break;
                            }
                        }
                    }

                    // Last resort: the contact's own Number, or if that is empty the first phone's
                    // number as a string. The result can still be null or empty when nothing is
                    // stored.
                    if (ret == null || (ret is string && string.IsNullOrEmpty(ret as string)))
                    {
                        ret = this.Number;
                        if (string.IsNullOrEmpty(this.Number) && this.Phones != null && this.Phones.Count() > 0)
                        {
                            ret = this.Phones.First().Number;
                        }
                    }
              
                return ret;
            }
        }

        /// <summary>
        /// Flattens DefaultNumber to text. A null result becomes an empty string.
        /// </summary>
        public virtual string DefaultNumberText
        {
            get
            {
                var ret = string.Empty;
                var def = this.DefaultNumber;
                if (def is Phone)
                {
                    ret = (def as Phone).Number;
                }
                else if (def is string)
                {
                    ret = (def as string);
                }

                return ret;
            }
        }

        /// <summary>
        /// Hides the number when caller-ID restriction applies. For a Phone the phone's own CLIR
        /// flag decides; for a plain string the contact's CLIR decides, and null counts as off.
        /// Example: DefaultPhoneId 0, Number "100" and CLIR true give "".
        /// </summary>
        public virtual string DefaultNumberTextWithCLIR
        {
            get
            {
                var ret = string.Empty;
                var def = this.DefaultNumber;
                if (def is Phone)
                {
                    ret = (def as Phone).CLIR ? string.Empty : (def as Phone).Number;
                }
                else if (def is string)
                {
                    ret = (this.CLIR == null || !this.CLIR.Value) ? (def as string) : string.Empty;
                }

                return ret;
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string Calling
        {
            get
            {
                return calling;
            }
            set
            {
                calling = value;
                RaisePropertyChanged("Calling");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string SelectedNumber
        {
            get
            {
                return selectedNumber;
            }
            set
            {
                selectedNumber = value;
                RaisePropertyChanged("SelectedNumber");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string SelectedGroup
        {
            get
            {
                return selectedGroup;
            }
            set
            {
                selectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public virtual TypeOfContact Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                RaisePropertyChanged("Type");
            }
        }

        public virtual byte[] Photo
        {
            get
            {
                return photo;
            }
            set
            {
                photo = value;
                RaisePropertyChanged("Photo");
            }
        }

        public virtual bool Private
        {
            get
            {
                return isPrivate;
            }
            set
            {
                isPrivate = value;
                RaisePropertyChanged("Private");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual int? SIPCallID
        {
            get
            {
                return sIPCallID;
            }
            set
            {
                sIPCallID = value;
                RaisePropertyChanged("SIPCallID");
            } 
        }

        /// <summary>
        /// This setter raises no notification, so bindings on DefaultNumber or HasNumberToCall are
        /// not told when it changes. The same holds for AppUser, Groups, Phones and Communicators.
        /// </summary>
        public virtual int? DefaultPhoneId
        {
            get
            {
                return defaultPhoneId;
            }
            set
            {
                defaultPhoneId = value;
            }
        }

        public virtual AppUser AppUser
        {
            get
            {
                return appuser;
            }
            set
            {
                appuser = value;
            }
        }

        public virtual ObservableCollection<Group> Groups
        {
            get
            {
                return groups;
            }
            set
            {
                groups = value;
            }
        }

        public virtual ObservableCollection<Phone> Phones
        {
            get
            {
                return phones;
            }
            set
            {
                phones = value;
            }
        }

        public virtual ObservableCollection<Communicator> Communicators
        {
            get
            {
                return communicators;
            }
            set
            {
                communicators = value;
            }
        }

        /// <summary>
        /// Created on first read, so the getter never returns null, even after null has been
        /// assigned.
        /// </summary>
        public virtual ObservableCollection<TaskDayItem> MessagesDates
        {
            get
            {
                if (messagesDates == null)
                {
                    messagesDates = new ObservableCollection<TaskDayItem>();
                }
                return messagesDates;
            }
            set
            {
                messagesDates = value;
                RaisePropertyChanged("MessagesDates");
            }
        }

        /// <summary>
        /// Has no setter and is created on first read. Items are added to the collection itself,
        /// and CollectionChanged forwards its events.
        /// </summary>
        [JsonIgnoreSerialization()]
        public virtual ObservableCollection<SmsLogItem> SmsLog
        {
            get
            {
                if (smsLog == null)
                {
                    smsLog = new ObservableCollection<SmsLogItem>();
                }
                return smsLog;
            }
        }

        /// <summary>
        /// Never returns null: an unset value reads as false, though the property type stays
        /// nullable.
        /// </summary>
        [JsonIgnoreSerialization()]
        public virtual bool? Dnd
        {
            get
            {
                return (bool?)(dnd ?? false);
            }
            set
            {
                dnd = value;
                RaisePropertyChanged("Dnd");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual bool HasUnreadMsg
        {
            get
            {
                return hasUnreadMsg;
            }
            set
            {
                hasUnreadMsg = value;
                RaisePropertyChanged("HasUnreadMsg");
            }
        }

        public virtual bool? CLIR
        {
            get
            {
                return clir;
            }
            set
            {
                clir = value;
                RaisePropertyChanged("CLIR");
            }
        }

        public  virtual bool? VIP
        {
            get
            {
                return vip;
            }
            set
            {
                vip = value;
                RaisePropertyChanged("VIP");
            }
        }

        public virtual DateTime ChangedPoint
        {
            get
            {
                return changedPoint;
            }
            set
            {
                changedPoint = value;
            }
        }

        #endregion

        #region NotMappedProperties

        public bool HasNumber
        {
            get
            {
                return !string.IsNullOrEmpty(Number);
            }
        }

        public bool HasAnyNumber
        {
            get
            {
                return HasNumber || this.HasAnyMobilePhone || this.HasAnyPhone;
            }
        }

        /// <summary>
        /// For ordinary contacts this is the same as HasAnyNumber. For app-user contacts,
        /// DefaultPhoneId 0 (the contact's own Number) also makes it false. Example:
        /// IsAppUserContact true, DefaultPhoneId 0 and two phones give false; DefaultPhoneId null
        /// gives true.
        /// </summary>
        public bool HasNumberToCall
        {
            get
            {
                return IsAppUserContact == false ? HasAnyNumber : HasAnyNumber && (DefaultPhoneId != 0 || DefaultPhoneId == null);
            }
        }

        /// <summary>
        /// Reads Phones directly, so it needs the collection to be set.
        /// </summary>
        public bool HasAnyMobilePhone
        {
            get
            {
                bool hasAnyMobilePhone = this.Phones.Any(p => p.MobilePhone);
                return hasAnyMobilePhone;
            }
        }

        /// <summary>
        /// Null is ignored, so LastUsed can be set but never cleared through this property. After a
        /// non-null value the contact raises its own event and then tells the owning AppUser
        /// through NotifyContactDatesChanged.
        /// </summary>
        public virtual DateTime? LastUsed 
        {
            get
            {
                return lastUsed;
            }
            set
            {
                if (value != null)
                {
                     lastUsed = value;
                    RaisePropertyChanged("LastUsed");

                    if (this.AppUser != null)
                    {
                       this.AppUser.NotifyContactDatesChanged();
                    }
                }
            }
        }

        [JsonIgnoreSerialization()]
        public virtual int? WatchEvents
        {
            get
            {
                return watchEvents;
            }
            set
            {
                watchEvents = value;
                RaisePropertyChanged("WatchEvents");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual DateTime? EventTime
        {
            get
            {
                return eventTime;
            }
            set
            {
                eventTime = value;
                RaisePropertyChanged("EventTime");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual bool Muted
        {
            get
            {
                return muted;
            }
            set
            {
                muted = value;
                RaisePropertyChanged("Muted");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string ConfID
        {
            get
            {
                return confID;
            }
            set
            {
                confID = value;
                RaisePropertyChanged("ConfID");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string ConfChannel
        {
            get
            {
                return confChannel;
            }
            set
            {
                confChannel = value;
                RaisePropertyChanged("ConfChannel");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string MessageNotify
        {
            get
            {
                return messageNotify;
            }
            set
            {
                // Accepts the value when there is no AppUser, when the contact has no number, or
                // when its Number differs from the AppUser's. So a contact holding the user's own
                // number keeps its old value. Example: AppUser.Number "200" and Number "200" means
                // the assignment is ignored.
                if (AppUser == null || !HasNumber ||
                   (AppUser != null && this.HasNumber && this.Number != this.AppUser.Number))
                {
                    // Raises only on a real change, so assigning the same text again is silent.
                    if (value != messageNotify)
                    {
                        messageNotify = value;
                        RaisePropertyChanged("MessageNotify");
                    }
                }
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string ConfState
        {
            get
            {
                return confState;
            }
            set
            {
                confState = value;
                RaisePropertyChanged("ConfState");
            }
        }

        public bool HasAnyPhone
        {
            get
            {
                return (Phones.Count > 0);
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string PreviousState
        {
            get
            {
                return this.prevState;
            }
            set
            {
                if (value != this.prevState)
                {
                    this.prevState = value;
                    RaisePropertyChanged("PreviousState");
                }
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string State
        {
            get
            {
                return this.pState;
            }
            // Order matters here. PreviousState takes the old value first and raises its own
            // event. MarkStateChange then sees both the old and the new value before pState is
            // overwritten. State is raised last. Assigning the current value does nothing.
            set
            {
                if (value != this.pState)
                {
                    this.PreviousState = this.pState;
                    this.MarkStateChange(this.pState, value);
                    this.pState = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string AppState
        {
            get
            {
                return this.appState;
            }
            set
            {
                if (value != this.appState)
                {
                    this.appState = value;
                    RaisePropertyChanged("AppState");
                }
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string AppInfo
        {
            get
            {
                return appinfo;
            }
            // Incoming text holds backslash escape sequences, and these become real
            // carriage-return, newline and tab characters. Null or empty input is stored as given.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    appinfo = value.Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t");
                }
                else
                {
                    appinfo = value;
                }
                RaisePropertyChanged("AppInfo");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual string AppInfoTime
        {
            get
            {
                return appinfotime;
            }
            set
            {
                appinfotime = value;
                RaisePropertyChanged("AppInfoTime");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual int? CustomState
        {
            get
            {
                return customstate;
            }
            set
            {
                customstate = value;
                RaisePropertyChanged("CustomState");
            }
        }

        [JsonIgnoreSerialization()]
        public virtual bool InConference
        {
            get
            {
                return inConference;
            }
            set
            {
                inConference = value;
                RaisePropertyChanged("InConference");
            }
        }

        ///This field can be used by applications for any purpose and it isn't saved in persist storage
        [JsonIgnoreSerialization()]
        public object CarriedObject
        {
            get
            {
                return carriedObject;
            }
            set
            {
                carriedObject = value;
                RaisePropertyChanged("CarriedObject");
            }
        }

        public virtual bool SyncFavorite
        {
            get;
            set;
        }

        /// <summary>
        /// IsFavourite and SyncFavorite are plain auto-properties and raise no notification.
        /// </summary>
        public virtual bool IsFavourite { get; set; }

        public virtual string SliCaNnumber { get; set; }

        /// <summary>
        /// Comment in upper case, kept by the client for searching.
        /// </summary>
        public virtual string CommentUC { get; set; }

        public virtual ESource Source { get; set; }

        /// <summary>
        /// Changes of the message log (SmsLog), with the log as sender.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { SmsLog.CollectionChanged += value; }
            remove { SmsLog.CollectionChanged -= value; }
        }

        #endregion

        #region InternalFunctions

        /// <summary>
        /// Resets only the Default flag on each phone. DefaultPhoneId is left as it was.
        /// </summary>
        public void ClearDefaultPhones()
        {
            if (this.Phones != null && this.Phones.Count() > 0)
            {
                foreach (var phone in this.Phones)
                {
                    phone.Default = false;
                }
            }
        }

        /// <summary>
        /// A null item does nothing. Each content's arrival date, with the time stripped, gets one
        /// day entry. When that day already exists, its tooltip is overwritten, so it shows the
        /// last content processed for that day, not the one with the latest time.
        /// </summary>
        public void GenerateMessagesCalendar(SmsLogItem sli)
        {
            if (sli != null)
            {
                foreach (var content in sli.ContentList)
                {
                    DateTime currentDate = content.ArrivalTime.Date;
                    var items = MessagesDates.Where(d => d.Date == currentDate);
                    // Placeholders in the text are out of argument order: {0} number, {1} SMS or
                    // message, {2} short content, {3} direction, {4} HH:mm time.
                    var toolTipStr =
                        I18N._("Last Message") + "\r\n\r\n" +
                        I18N._("Number: {0}") + "\r\n" +
                        I18N._("Direction: {3}") + "\r\n" +
                        I18N._("Time:") + " {4}\r\n" +
                        I18N._("Type:") + " {1}\r\n" +
                        I18N._("Content:") + " {2}";

                    var toolTip = string.Format(toolTipStr,
                       sli.Number, sli.IsExternalMessage ? I18N._("SMS") : I18N._("Message"), content.ShortContent,
                       sli.IsIncomming ? I18N._(" Incomming") : I18N._(" Outgoing"), content.ArrivalTime.ToString("HH:mm"));
                    if (items.Count() == 0)
                    {
                        MessagesDates.Add(new TaskDayItem(currentDate, toolTip, true));
                    }
                    else
                    {
                        var item = MessagesDates.Where(i => i.Date == currentDate).First();
                        item.ToolTip = toolTip;
                    }
                }

                //now sortare after lastmessage date overide
                List<TaskDayItem> sortList = messagesDates.ToList();
                // Sorts a copy by date. Clearing and re-adding then puts the sorted order into the
                // observable list, raising one reset event followed by one add per entry.
                sortList.Sort((date1, date2) => date1.Date.CompareTo(date2.Date));

                messagesDates.Clear();
                sortList.ForEach((td) => 
                {
                    messagesDates.Add(td); 
                });

            }
        }

        /// <summary>
        /// Walks every SmsLog item through the single-item overload and writes the elapsed
        /// milliseconds to the debug output. Existing day entries are not cleared first, so they
        /// are reused and their tooltips overwritten.
        /// </summary>
        public void GenerateMessagesCalendar()
        {
            DateTime startTime = DateTime.Now;
            TimeSpan duration = new TimeSpan();
            foreach (var sms in this.SmsLog)
            {
                GenerateMessagesCalendar(sms);
            }
            duration = DateTime.Now - startTime;
            System.Diagnostics.Debug.WriteLine((string.Format("Duration of the Messages Calendar Creation [ms]: {0}",duration.TotalMilliseconds)));
        }

        /// <summary>
        /// Transitions are only seen with both states non-empty, so the first state a contact
        /// receives is never recorded. Trace: FREE to BUSY sets isConnected; a later BUSY to FREE
        /// stamps ChangedPoint and clears the flag. RING to FREE only clears the flag. CALL to FREE
        /// stamps ChangedPoint whether or not the line was connected.
        /// </summary>
        protected void MarkStateChange(string oldState, string newState)
        {
            if (!string.IsNullOrEmpty(oldState) && !string.IsNullOrEmpty(newState))
            {
                if (oldState == "RING" && newState == "BUSY")
                {
                    isConnected = true;
                }
                else if (oldState == "FREE" && newState == "BUSY") 
                {
                    isConnected = true;
                }
                else if (oldState == "CALL" && newState == "FREE")
                {
                    ChangedPoint = DateTime.Now;
                }
                else if (oldState == "BUSY" && newState == "FREE" && isConnected)
                {
                    ChangedPoint = DateTime.Now;
                }

                if (newState == "FREE")
                {
                    isConnected = false;
                }
            }
        }

        #endregion

        #region EntityComparatorPatterns
        /// <summary>
        /// Example: a null Comment gives 17 * 37 + 2 = 631. Id is left out, which keeps the hash
        /// consistent with Equal, since equal contacts share the same Comment.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 17;
            hashCode = hashCode * 37 + ((this.Comment != null) ? this.Comment.GetHashCode() : 2);
            return hashCode;
        }

        /// <summary>
        /// A null argument gives false. Otherwise the comparison is done by Equal.
        /// </summary>
        public virtual bool Equals(Contact obj)
        {
            bool bObjectsAreEqual = false;
            if (obj != null)
            {
                Contact contact = (Contact)obj;
                bObjectsAreEqual = this.Equal(contact);
            }
            return bObjectsAreEqual;
        }

        /// <summary>
        /// Compares Id and Comment only. It reads c without a null check, so callers outside Equals
        /// must pass a non-null contact.
        /// </summary>
        public virtual bool Equal(Contact c)
        {
            bool ret = false;
            ret = this.Id == c.Id &&
                    this.Comment == c.Comment;
            return ret;
        }

        #endregion

        #region ICloneable interface implementation

        /// <summary>
        /// Lock-free add and remove. Each pass reads the current delegate, builds the combined or
        /// reduced delegate, and installs it with CompareExchange only if the field still holds
        /// what was read. If another thread changed the field first, the loop retries with the new
        /// value, so concurrent subscriptions do not overwrite each other.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler prevPropertyChangedHandler = this.PropertyChangedHandler;
                PropertyChangedEventHandler handler2 = null;
                do
                {
                    handler2 = prevPropertyChangedHandler;
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    prevPropertyChangedHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedHandler, newValue, handler2);
                }
                while (prevPropertyChangedHandler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler prevPropertyChangedHandler = this.PropertyChangedHandler;
                PropertyChangedEventHandler handler2 = null;
                do
                {
                    handler2 = prevPropertyChangedHandler;
                    PropertyChangedEventHandler newValue = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    prevPropertyChangedHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedHandler, newValue, handler2);
                }
                while (prevPropertyChangedHandler != handler2);
            }
        }

        /// <summary>
        /// Copies the stored contact data into a new Contact. Each phone is cloned through
        /// Phone.Clone, while AppUser and the Photo array are shared by reference. Groups, SmsLog,
        /// MessagesDates, Communicators and the live call and presence fields are not copied;
        /// CustomState is the one transient value carried over. The source's IsFavourite goes into
        /// the clone's SyncFavorite, and the clone's IsFavourite stays false.
        /// </summary>
        public virtual object Clone()
        {
            Contact idc = new Contact();
            ObservableCollection<Phone> phonesClone = new ObservableCollection<Phone>();

            idc.AppUser = this.AppUser;
            idc.Comment = this.Comment;
            idc.Id = Id;
            idc.IdInPBX = this.IdInPBX;
            idc.SyncFavorite = this.IsFavourite;

            if (this.Phones != null)
            {
                // Phones are cloned from a snapshot list. The cloned phones are not subscribed as
                // Add does, so their changes raise no "Contact" event on the clone.
                List<Phone> phonesList = Phones.ToList();
                phonesList.ForEach((p) =>
                {
                    phonesClone.Add((p as Phone).Clone() as Phone);
                });
            }

            idc.Phones = phonesClone;
            idc.IM = this.IM;
            idc.Info = this.Info;
            idc.IMState = this.IMState;
            idc.Number = this.Number;
            idc.Photo = this.Photo;
            idc.Private = this.Private;
            idc.Type = this.Type;
            idc.DefaultPhoneId = this.DefaultPhoneId;

            idc.LastUsed = this.LastUsed;

            idc.CustomState = this.CustomState;

            return idc;
        }

        /// <summary>
        /// Same as Clone, but the clone's Groups holds the same Group objects as the source.
        /// </summary>
        public virtual object CloneWithGroups()
        {
            Contact idc = this.Clone() as Contact;

            // now copy groups
            foreach (var g in this.Groups)
            {
                idc.Groups.Add(g);
            }

            return idc;
        }

        /// <summary>
        /// Id 0 and Private true mark the copy as a new private entry. IsFavourite is carried over
        /// here, unlike in Clone, and groups are shared by reference.
        /// </summary>
        public Contact CloneAsPrivate()
        {
            Contact idc = null;
            idc = this.Clone() as Contact;

            idc.Id = 0;
            idc.IsFavourite = this.IsFavourite;
            idc.Private = true; //all contacts cloned from app are private

            // now copy groups
            foreach (var g in this.Groups)
            {
                idc.Groups.Add(g);
            }

            return idc;
        }

        /// <summary>
        /// Only phones added through this method are watched for changes. Adding to Phones directly
        /// or assigning a new collection subscribes nothing. When Phones is null the phone is not
        /// stored. The handler is never detached.
        /// </summary>
        public void Add(Phone phone)
        {
            if (this.Phones != null)
            {
                this.Phones.Add(phone);
                phone.PropertyChanged += new PropertyChangedEventHandler(anyPhone_PropertyChanged);
            }
        }

        /// <summary>
        /// Raises the name "Contact", which no property carries, so listeners must check for that
        /// name to react to changes in any phone.
        /// </summary>
        private void anyPhone_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Contact");
        }

        #endregion

        #region CustomFunctions

        /// <summary>
        /// Checks all phones, with no MobilePhone filter. With a leading "+", a phone matches if
        /// its number contains the rest of the input; exact equality matches in every case.
        /// Example: "+4930123" matches a stored "004930123". The &amp;&amp; binds tighter than ||.
        /// </summary>
        public virtual bool IsLandlineNumber(string number)
        {
            bool isLandlineNumber = false;
            if (this.Phones.Any(p => number.StartsWith("+") && p.Number.Contains(number.TrimStart(new char[]{'+'})) || p.Number == number))
            {
                // is local number
                isLandlineNumber = true;
            }
            return isLandlineNumber;
        }

        /// <summary>
        /// True when the two contacts share a number: their own Number or one of their phones'.
        /// </summary>
        public virtual bool CompareByAllPhoneNumber(Contact other)
        {
            var mine = AllNumbers();
            // A null other gives false. Numbers must be equal strings; no normalisation is done.
            // Example: Number "100" here and a phone "100" there match, but "+100" and "100" do
            // not.
            return other != null && other.AllNumbers().Any(n => mine.Contains(n));
        }

        /// <summary>
        /// Collects the contact's own Number and every non-empty phone number. Duplicates are kept,
        /// which does not affect the Contains test above.
        /// </summary>
        private List<string> AllNumbers()
        {
            var numbers = new List<string>();
            if (HasNumber)
                numbers.Add(Number);
            if (Phones != null)
                numbers.AddRange(Phones.Where(p => !string.IsNullOrEmpty(p.Number)).Select(p => p.Number));
            return numbers;
        }

        /// <summary>
        /// Unlike IsLandlineNumber, the parentheses here put both the "+" match and the exact match
        /// behind the MobilePhone test.
        /// </summary>
        public virtual bool IsMobileNumber(string number)
        {
            bool isMobileNumber = false;
            // As IsLandlineNumber, among the phones flagged MobilePhone only.
            if (this.Phones.Any(p => p.MobilePhone && (number.StartsWith("+") && p.Number.Contains(number.TrimStart(new char[]{'+'})) || p.Number == number)))
            {
                isMobileNumber = true;
            }
            return isMobileNumber;
        }

        /// <summary>
        /// Clears IsUnread on every log item but leaves HasUnreadMsg as it is.
        /// </summary>
        public virtual void SetAsRead()
        {
            this.SmsLog.ToList().ForEach((SmsLogItem sli) => { sli.IsUnread = false; });
        }

        /// <summary>
        /// Recomputed from the log on each call, independent of the HasUnreadMsg flag.
        /// </summary>
        public virtual bool HasUnread()
        {
            bool retVal = false;
            if (this.SmsLog.ToList().Where(c => c.IsUnread == true).Count() > 0)
            {
                retVal = true;
            }
            return retVal;
        }

        public void NotifyCommunicatorsChanged()
        {
            RaisePropertyChanged("Communicators");
        }

        /// <summary>
        /// Re-raises both names without changing any value, for example so bindings re-read
        /// IMState, whose result depends on IM.
        /// </summary>
        public void NotifyStateChanged()
        {
            RaisePropertyChanged("AppState");
            RaisePropertyChanged("IMState");
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread. With no subscriber, nothing happens.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChangedHandler != null)
            {
                PropertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
