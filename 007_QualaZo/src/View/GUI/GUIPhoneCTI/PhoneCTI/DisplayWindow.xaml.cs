/*
 * Code-behind for a call display window that mirrors the current call, conference and contact
 * state into WPF dependency properties and named controls. Most setters both store a value and
 * change the visibility or text of PART_ controls, so assigning a property has visible side
 * effects. The Contact setter turns a contact into a list of PhoneList entries and picks a default
 * number for the dial button. The RouteState setter copies the call state into AppUser and can
 * raise SetBusyState. Window placement uses the tray controller's taskbar location and size to
 * compute corner positions, and MoveDrop pulls a dragged window back onto the virtual screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Linq;
using System.Collections.ObjectModel;

using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using SeldaRix.Data;
using System.Windows.Threading;
using PrivaTia;
using System.Collections.Specialized;
using QualaZo.Model.CallsState;
using QualaZo.Properties;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using ContactsListItem = QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.ContactsListItem;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Interaction logic for DisplayWindow.xaml
    /// </summary>
    public partial class DisplayWindow : SpecialWindow, IDisplayWindow, INotifyPropertyChanged
    {
        #region Private fields
        private bool isLocationChanged = false;

        public System.Windows.Forms.Timer showingTimer;
        private DateTime timeNow = DateTime.Now;

        /// <summary>
        /// Backing value for IsConferenceComplete; written only through that property so the
        /// add-line buttons stay in step.
        /// </summary>
        private bool isConferenceComplete = false;
        /// <summary>
        /// Backing value for RefreshChannelListFlag, compared before each write so change
        /// notifications fire only on a real change.
        /// </summary>
        private bool refreshChannelListFlag = false;
        private AppUser appuser;
        #endregion

        #region Public properties
        private Point CurrentWndPos
        {
            get { return new Point(Left, Top); }
        }

        /// <summary>
        /// Counts as moved only when both saved coordinates are positive, so a position stored at 0
        /// on either axis reads as "not moved".
        /// </summary>
        public bool IsWindowMoved
        {
            get { return GalroliaSettings.Default.SmallCallWndPosX > 0 && GalroliaSettings.Default.SmallCallWndPosY > 0; }
        }

        /// <summary>
        /// Corner of the primary screen beside the taskbar, sized by the window's ActualWidth and
        /// ActualHeight.
        /// </summary>
        private Point DefWndPosition
        {
            get
            {
                double x = 0;
                double y = 0;

                // Example with the taskbar at the bottom, a 1920x1080 screen, a 300x200 window and
                // a 40 px taskbar: x = 1920-300 = 1620, y = 1080-200-40 = 840.
                switch (PhoneCTITrayNotificationController.TaskBarLocation)
                {
                    case TaskbarPosition.Left:
                        x = PhoneCTITrayNotificationController.TaskBarSize.Width;
                        y = SystemParameters.PrimaryScreenHeight - ActualHeight;
                        break;
                    case TaskbarPosition.Top:
                        x = SystemParameters.PrimaryScreenWidth - ActualWidth;
                        y = PhoneCTITrayNotificationController.TaskBarSize.Height;
                        break;
                    case TaskbarPosition.Right:
                        x = SystemParameters.PrimaryScreenWidth - ActualWidth - PhoneCTITrayNotificationController.TaskBarSize.Width;
                        y = SystemParameters.PrimaryScreenHeight - ActualHeight;
                        break;
                    case TaskbarPosition.Bottom:
                        x = SystemParameters.PrimaryScreenWidth - ActualWidth;
                        y = SystemParameters.PrimaryScreenHeight - ActualHeight - PhoneCTITrayNotificationController.TaskBarSize.Height;
                        break;
                    // An unrecognised taskbar location falls through to (0,0).
                    default:
                        break;
                }

                return new Point(x, y);
            }
        }

        /// <summary>
        /// Same corner rule as DefWndPosition but over the whole virtual screen, so it can reach
        /// monitors other than the primary one.
        /// </summary>
        private Point DefFullWndPosition
        {
            get
            {
                double x = 0;
                double y = 0;

                switch (PhoneCTITrayNotificationController.TaskBarLocation)
                {
                    // X is offset by VirtualScreenLeft in the Top, Right and Bottom cases, while Y
                    // is measured from 0 using VirtualScreenHeight in every case.
                    case TaskbarPosition.Left:
                        x = PhoneCTITrayNotificationController.TaskBarSize.Width;
                        y = SystemParameters.VirtualScreenHeight - ActualHeight;
                        break;
                    case TaskbarPosition.Top:
                        x = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - ActualWidth;
                        y = PhoneCTITrayNotificationController.TaskBarSize.Height;
                        break;
                    case TaskbarPosition.Right:
                        x = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - ActualWidth - PhoneCTITrayNotificationController.TaskBarSize.Width;
                        y = SystemParameters.VirtualScreenHeight - ActualHeight;
                        break;
                    case TaskbarPosition.Bottom:
                        x = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - ActualWidth;
                        y = SystemParameters.VirtualScreenHeight - ActualHeight - PhoneCTITrayNotificationController.TaskBarSize.Height;
                        break;
                    default:
                        break;
                }

                return new Point(x, y);
            }
        }

        /// <summary>
        /// Converts the seconds setting to milliseconds; the cast is applied before the
        /// multiplication, so 5 gives 5000 and any fractional part is dropped first.
        /// </summary>
        private int ShowingInterval
        {
            get { return (int)GalroliaSettings.Default.CallWndShowingTime * 1000; }
        }

        public DateTime TimeNow
        {
            get { return timeNow; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged, so
            // bound clock text refreshes on each tick.
            set
            {
                timeNow = value;
                RaisePropertyChanged("TimeNow");
            }
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Reports the current IsVisible through OnSetVisibility as soon as the window loads, then
        /// starts the clock.
        /// </summary>
        private void DisplayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.OnSetVisibility != null)
                this.OnSetVisibility(sender, new DataEventArgs<bool>(this.IsVisible));

            // A Windows Forms timer raises Tick on the thread that created it, here the UI thread,
            // so TimeNow can be set without marshalling; each Loaded event creates and starts a
            // new timer.
            TimeTimer = new System.Windows.Forms.Timer();
            TimeTimer.Interval = 1000;
            TimeTimer.Tick += new EventHandler(TimeTimer_Tick);
            TimeTimer.Start();
        }

        private void TimeTimer_Tick(object sender, EventArgs e)
        {
            TimeNow = DateTime.Now;
        }

        /// <summary>
        /// Pulls the window back after a drag. Overflow at the bottom or right resets that axis to
        /// the default corner from DefFullWndPosition instead of clamping to the edge, while
        /// overflow at the top or left clamps to the edge.
        /// </summary>
        private void MoveDrop()
        {
            double virtualScreenHeight = SystemParameters.VirtualScreenHeight;
            double virtualScreenWidth = SystemParameters.VirtualScreenWidth;

            if (Top + ActualHeight > virtualScreenHeight) //wyszedł poza dół ekranu
                Top = DefFullWndPosition.Y;
            else if (Top < 0) //wyszedł poza górę ekranu
                Top = 0;

            // Example: with VirtualScreenLeft 0, width 1920, Left 1800 and ActualWidth 300, 2100 >
            // 1920, so Left jumps to DefFullWndPosition.X.
            if (Left + ActualWidth > SystemParameters.VirtualScreenLeft + virtualScreenWidth) //wyszedł poza prawy boką ekranu
                Left = DefFullWndPosition.X;

            else if (Left < SystemParameters.VirtualScreenLeft) //wyszedł poza lewy bok ekranu
                Left = SystemParameters.VirtualScreenLeft;

        }
        #endregion

        // pole odwzorowywujące włączenie/wyłączenie klawiatury
        bool keyLock;
        public bool KeyLock
        {
            set { keyLock = value; }
            get { return keyLock; }
        }

        // pole odwzorowywujace czy korzystamy z Voip, czy z terminali analogowych
        public bool IsAnalogTerminal
        {
            // True only when VoIP is off and there is either no AppUser or its TerminalType does
            // not contain "cts" in any letter case; for example "CTS-100" makes it false.
            get { return ((AppUser == null || !AppUser.TerminalType.ToLower().Contains("CTS".ToLower())) && !GalroliaSettings.Default.IsUsingVOIP); }
        }



        // pole odwzorowujące, czy w systemie istnieje zaparkowana rozmowa
        private bool isParkedCallExist;
        public bool IsParkedCallExist
        {
            get { return isParkedCallExist; }
            set { isParkedCallExist = value; }
        }

        // pole odwzorowujące, czy lista z numerami kontaktu ma byc odświeżana, czy nie
        public bool RefreshNumListEnabled
        {
            get { return (bool)GetValue(RefreshNumbersListEnabledProperty); }
            set
            {
                SetValue(RefreshNumbersListEnabledProperty, value);
            }
        }

        public ObservableCollection<ContactsListItem> ConferenceContacts
        {
            get { return (ObservableCollection<ContactsListItem>)GetValue(ConferenceContactsProperty); }
            // A non-null collection is subscribed before it is stored; assigning null unsubscribes
            // from the collection currently held.
            set
            {
                if (value != null)
                {
                    value.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(value_CollectionChanged);
                }
                else if (ConferenceContacts != null)
                {
                    ConferenceContacts.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(value_CollectionChanged);
                }
                // SetValue runs before the handler call so the handler reads the new collection
                // and sets the placeholder at once, without waiting for a CollectionChanged event.
                SetValue(ConferenceContactsProperty, value);
                value_CollectionChanged(this, null);

            }
        }

        /// <summary>
        /// Ignores both arguments and reads ConferenceContacts directly, which is why it can be
        /// called with a null event argument.
        /// </summary>
        void value_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (ConferenceContacts != null && ConferenceContacts.Count > 0)
            {
                // Hidden rather than Collapsed, so the placeholder keeps its layout space when
                // contacts are present.
                PART_NoContactsInfo.Visibility = Visibility.Hidden;
            }
            else
            {
                PART_NoContactsInfo.Visibility = Visibility.Visible;
            }

        }

        public bool IsConference
        {
            get { return (bool)GetValue(IsConferenceProperty); }
            // SetValue comes last, so the IsConference check below still sees the old value and
            // the start-up block runs only on a false to true change.
            set
            {
                if (value && !IsConference)
                {
                    if (AetoCheckConference != null)
                    {
                        // Raised only on the false to true change, never on repeated true
                        // assignments or on a change to false.
                        AetoCheckConference(this, EventArgs.Empty);
                    }

                    IsConferenceComplete = false;

                    if (ConferenceData != null)
                    {
                        // Goes through ConferenceName, which writes the comment back to
                        // ConferenceData and also updates the caption text and window Title.
                        ConferenceName = ConferenceData.Comment;
                    }
                }

                if (value)
                {
                    ErrorStatus = Galrolia.Localization.I18N._("Assembling conference");
                    ElapsedTimeTxtBl.Visibility = Visibility.Visible;
                }
                else
                {
                    ErrorStatus = string.Empty;
                    ElapsedTimeTxtBl.Visibility = Visibility.Hidden;
                }

                SetValue(IsConferenceProperty, value);
            }
        }

        /// <summary>
        /// Writes the same dependency property as IsConference with the same visual effects, but
        /// does not raise AetoCheckConference.
        /// </summary>
        public bool IsConferenceQuiet
        {

            get { return (bool)GetValue(IsConferenceProperty); }
            set
            {
                if (value && !IsConference)
                {
                    IsConferenceComplete = false;
                    if (ConferenceData != null)
                    {
                        ConferenceName = ConferenceData.Comment;
                    }
                }

                if (value)
                {
                    ErrorStatus = Galrolia.Localization.I18N._("Assembling conference");
                    ElapsedTimeTxtBl.Visibility = Visibility.Visible;
                }
                else
                {
                    ErrorStatus = string.Empty;
                    ElapsedTimeTxtBl.Visibility = Visibility.Hidden;
                }

                SetValue(IsConferenceProperty, value);
            }
        }

        public string ConferenceName
        {
            // Read from ConferenceData rather than the dependency property, so this returns null
            // whenever ConferenceData is null, even after a name was assigned.
            get { return (ConferenceData != null) ? ConferenceData.Comment : null; }
            set
            {
                if (ConferenceData != null) { ConferenceData.Comment = value; }
                SetValue(ConferenceNameProperty, value);
                PART_AppState2.Text = value;
                this.Title = value;
                RaisePropertyChanged("ConferenceName");
            }
        }

        public bool IsConferenceComplete
        {
            get { return isConferenceComplete; }
            set
            {
                // Shows the add-line button stack only once the conference is complete; Hidden
                // keeps its space in the layout.
                if (value)
                {
                    PART_AddLineBtnStack.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_AddLineBtnStack.Visibility = Visibility.Hidden;
                }
                isConferenceComplete = value;
            }
        }

        public bool OpenConference
        {
            get { return (bool)GetValue(OpenConferenceProperty); }
            set
            {
                // Opening the conference clears the mute-all toggle; setting false leaves it as it
                // is.
                if (value)
                {
                    PART_MuteAllConf.IsChecked = false;
                }
                SetValue(OpenConferenceProperty, value);
            }
        }

        public IConference ConferenceData { get; set; }

        public Contact Contact
        {
            get
            {
                Contact contact = null;
                // Any failure reading the dependency property is swallowed and reported as no
                // contact.
                try { contact = (Contact)GetValue(ContactProperty); }
                catch { }
                return contact;
            }
            set
            {
                if (value != null)
                {
                    try
                    {
                        // Copies Info, CustomState, AppInfo and AppInfoTime from the first AppUser
                        // contact matching SelectedNumber. With no match, First throws and the
                        // catch clears only Info, leaving the other three fields as they came in.
                        if (AppUser != null)
                        {
                            Contact contact = AppUser.GetMatchingContactsForNumber(value.SelectedNumber).First();
                            value.Info = contact.Info;
                            value.CustomState = contact.CustomState;
                            value.AppInfo = contact.AppInfo;
                            value.AppInfoTime = contact.AppInfoTime;
                        }
                    }
                    catch { value.Info = string.Empty; }
                }

                SetValue(ContactProperty, value);
                List<PhoneList> phones = new List<PhoneList>();
                if (value != null)
                {
                    // In a conference that is not open, a selected contact shows the plain green
                    // handset; a null contact shows the conference handset instead.
                    if (IsConference && !OpenConference)
                    {
                        PART_GreenHandsetBtn.Visibility = Visibility.Visible;
                        PART_GreenHandsetBtnConf.Visibility = Visibility.Hidden;
                    }
                }
                else if (IsConference)
                {
                    PART_GreenHandsetBtn.Visibility = Visibility.Hidden;
                    PART_GreenHandsetBtnConf.Visibility = Visibility.Visible;
                }

                PhoneList defaultphone = null; //ustaw domyślny do szybkiej wysyłki
                if (value != null)
                {
                    if (value.HasNumber)
                    {
                        // The contact's own number becomes an Internal entry and is placed first,
                        // so it is the fallback default whenever it exists.
                        var internalNumber = new PhoneList()
                        {
                            Comment = Galrolia.Localization.I18N._("Internal number"),
                            Number = value.Number,
                            Type = ContactPhoneType.Internal,
                            VisibleNumber = value.Number,
                            Phone = value.Number
                        };
                        phones.Add(internalNumber);

                        //oznaczenie domyślnego numeru

                        //jeśli kontakt nie oferuje SelectedNumber to wstaw blokadę numeru wewnetrznego
                        if (String.IsNullOrEmpty(value.SelectedNumber))
                        {
                            // DefaultPhoneId 0 selects the internal number; a null DefaultPhoneId
                            // does not equal 0, so it never selects it here.
                            if (value.DefaultPhoneId == 0)
                            {
                                defaultphone = internalNumber;
                            }
                        }
                        else if (value.SelectedNumber == value.Number)
                        {
                            defaultphone = internalNumber;
                        }
                    }

                    if (value.HasAnyPhone)
                    {
                        foreach (var phone in value.Phones)
                        {
                            // A CLIR phone shows a restricted label instead of its number, and a
                            // ServiceId is shown as a " (#*id)" suffix.
                            var phoneNumber = new PhoneList()
                            {
                                Comment = phone.Comment,
                                ServiceId = string.IsNullOrEmpty(phone.ServiceId) ? string.Empty : $" (#*{phone.ServiceId})",
                                Clir = phone.CLIR,
                                Number = phone.Number,
                                Type = ContactPhoneType.Landline,
                                VisibleNumber = phone.CLIR ? Galrolia.Localization.I18N._("(Restricted)") : phone.Number,
                                Phone = phone
                            };
                            phones.Add(phoneNumber);

                            //oznaczenie domyślnego numeru

                            //jeśli kontakt nie oferuje SelectedNumber to ustaw domyślny numer
                            if (String.IsNullOrEmpty(value.SelectedNumber))
                            {
                                // Each match overwrites defaultphone, so if several phones match,
                                // the last one in Phones wins. Example: SelectedNumber "123" that
                                // equals the number of the second phone selects that entry.
                                if (value.DefaultPhoneId.HasValue && value.DefaultPhoneId == phone.Id)
                                {
                                    defaultphone = phoneNumber;
                                }
                            }
                            else if (value.SelectedNumber == phone.Number)
                            {
                                defaultphone = phoneNumber;
                            }
                        }
                    }

                    // Example: SelectedNumber empty, DefaultPhoneId 7 and no phone with Id 7, so
                    // the first entry becomes the default, which is the internal number if the
                    // contact has one.
                    if (defaultphone == null && phones != null && phones.Count > 0) //jeśli nie ma żadnego default number, ustaw domyślny na pierwszy na liście
                    {
                        defaultphone = phones.First();
                    }

                    // Only a non-null contact replaces ContactPhones; assigning null keeps the
                    // previous list and button context.
                    ContactPhones = phones;
                    RaisePropertyChanged("ContactPhones");

                    // Deferred to ApplicationIdle so the button is rebound after pending
                    // dispatcher work, including the ContactPhones binding update. Clearing
                    // DataContext first makes the button drop its old phone before receiving the
                    // new one.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //przyłóż domyślny telefon do buttona
                        if (defaultphone != null)
                        {
                            PART_MobilePhoneName.DataContext = null;
                            PART_MobilePhoneName.DataContext = defaultphone;
                        }
                    }), DispatcherPriority.ApplicationIdle);
                }
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public List<PhoneList> ContactPhones
        {
            get { return (List<PhoneList>)GetValue(ContactPhonesProperty); }
            set
            {
                SetValue(ContactPhonesProperty, value);
            }
        }

        public ChannelItem Line
        {
            get { return (ChannelItem)GetValue(LineProperty); }
            set { SetValue(LineProperty, value); }
        }

        public SeldaRix.Data.Contact SuspendedContact
        {
            get { return (SeldaRix.Data.Contact)GetValue(SuspendedContactProperty); }
            set
            {
                SetValue(SuspendedContactProperty, value);
                // Collapsed when there is no suspended contact or when it has neither Comment nor
                // Number.
                PART_SuspendedField.Visibility = value == null ? Visibility.Collapsed : string.IsNullOrEmpty(value.Comment) && string.IsNullOrEmpty(value.Number) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Contact HoldedContact
        {
            get { return (Contact)GetValue(HoldedContactProperty); }
            set
            {
                try
                {
                    // Exceptions from SetValue are swallowed, so a failed assignment silently
                    // keeps the previous held contact.
                    SetValue(HoldedContactProperty, value);
                }
                catch { }
            }
        }

        public Contact CallWaitingContact
        {
            get { return (Contact)GetValue(CallWaitingContactProperty); }
            set
            {
                try
                {
                    // As with HoldedContact, a failing SetValue is ignored and the previous value
                    // stays.
                    SetValue(CallWaitingContactProperty, value);
                }
                catch { }
            }
        }

        public string ErrorStatus
        {
            get { return (string)GetValue(ErrorStatusProperty); }
            set { SetValue(ErrorStatusProperty, value); }
        }

        public bool ShowNumber
        {
            get { return (bool)GetValue(ShowNumberProperty); }
            set { SetValue(ShowNumberProperty, value); }
        }

        public bool RefreshChannelListFlag
        {
            get { return refreshChannelListFlag; }
            set
            {
                // Notifies only on an actual change, so repeated writes of the same value raise
                // nothing.
                if (refreshChannelListFlag != value)
                {
                    refreshChannelListFlag = value;
                    RaisePropertyChanged("RefreshChannelListFlag");
                }
            }
        }
        public bool RecordLampState
        {
            get { return (bool)GetValue(RecordLampStateProperty); }
            set { SetValue(RecordLampStateProperty, value); }
        }

        public string RecordStateId { get; set; }

        public RouteState RouteState
        {
            get
            {
                RouteState state = null;
                try
                {
                    // A failed read is swallowed and reported as null.
                    state = (RouteState)GetValue(RouteStateProperty);
                }
                catch { }
                return state;
            }
            set
            {
                SetValue(RouteStateProperty, value);

                // Mirrors the new route into AppUser as strings before the busy-state rules, which
                // compare those string forms against enum names.
                if (AppUser != null && value != null)
                {
                    AppUser.CallState = value.State.ToString();
                    AppUser.CallReference = value.CallRef;
                    // With busy-phone handling on and AppUser AVAILABLE, any call state other than
                    // RELEASE or NEW_CALL requests busy (true). When the user is not AVAILABLE, a
                    // RELEASE while BUSY requests the return (false).
                    if (GalroliaSettings.Default.BusyStatePhone)
                    {
                        if (AppUser.AppState == EAppState.AVAILABLE.ToString())
                        {
                            if (AppUser.CallState != ECallState.RELEASE.ToString() && AppUser.CallState != ECallState.NEW_CALL.ToString())
                            {
                                if (this.SetBusyState != null)
                                {
                                    this.SetBusyState(this, new DataEventArgs<bool>(true));
                                }
                            }
                            else if (AppUser.AppState == EAppState.BUSY.ToString())
                            {
                                if (this.SetBusyState != null)
                                {
                                    this.SetBusyState(this, new DataEventArgs<bool>(false));
                                }
                            }
                        }
                        else if (AppUser.CallState == ECallState.RELEASE.ToString() && AppUser.AppState != EAppState.AVAILABLE.ToString() && AppUser.AppState == EAppState.BUSY.ToString())
                        {
                            if (this.SetBusyState != null)
                            {
                                this.SetBusyState(this, new DataEventArgs<bool>(false));
                            }
                        }
                    }
                }
            }
        }
        public RouteState HoldedRouteState { get; set; }
        public RouteState WaitingRouteState { get; set; }
    }
}
