/*
 * Sets up the call display window and the state its markup binds to. The constructor loads the
 * markup and gives the window a fresh CallState. It binds MakeTheCallCmd to DoOnMakeTheCallCmd and
 * prepares a one-shot WinForms timer that closes the window when it fires. The registered
 * dependency properties carry the contact, line, conference and call data the display binds to.
 * SetWindowStyle moves title updates onto the dispatcher, and the alias properties at the end hand
 * back the delegates of the window's public events under the names its handlers use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using QualaZo.Model.CallsState;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.PhoneCTI;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Construction, dependency properties and state of the call display.
    /// </summary>
    public partial class DisplayWindow : SpecialWindow, IDisplayWindow
    {
        /// <summary>
        /// Any element of the window that issues this command makes the call, because the
        /// constructor binds it to DoOnMakeTheCallCmd.
        /// </summary>
        public static readonly RoutedCommand MakeTheCallCmd = new RoutedCommand("MakeTheCallCmd", typeof(DisplayWindow));

        #region Dependency properties
        /// <summary>
        /// Bindings must use the registered name, RefreshNumListEnabled, not the field's name; the
        /// value defaults to true.
        /// </summary>
        public static readonly DependencyProperty RefreshNumbersListEnabledProperty = DependencyProperty.Register("RefreshNumListEnabled", typeof(bool), typeof(DisplayWindow), new PropertyMetadata(true));
        /// <summary>
        /// No default metadata, so the member list is null until a collection is assigned.
        /// </summary>
        public static readonly DependencyProperty ConferenceContactsProperty = DependencyProperty.Register("ConferenceContacts", typeof(ObservableCollection<ContactsListItem>), typeof(DisplayWindow));
        /// <summary>
        /// While this is true, SetWindowStyle leaves the window title unchanged.
        /// </summary>
        public static readonly DependencyProperty IsConferenceProperty = DependencyProperty.Register("IsConference", typeof(bool), typeof(DisplayWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty ConferenceNameProperty = DependencyProperty.Register("ConferenceName", typeof(string), typeof(DisplayWindow));
        public static readonly DependencyProperty OpenConferenceProperty = DependencyProperty.Register("OpenConference", typeof(bool), typeof(DisplayWindow), new PropertyMetadata(false));
        public static readonly DependencyProperty ContactProperty = DependencyProperty.Register("Contact", typeof(Contact), typeof(DisplayWindow));
        public static readonly DependencyProperty ContactPhonesProperty = DependencyProperty.Register("ContactPhones", typeof(List<PhoneList>), typeof(DisplayWindow));
        public static readonly DependencyProperty LineProperty = DependencyProperty.Register("Line", typeof(ChannelItem), typeof(DisplayWindow));
        /// <summary>
        /// The suspended, held and call-waiting parties each have their own property, so they can
        /// be shown next to the main Contact.
        /// </summary>
        public static readonly DependencyProperty SuspendedContactProperty = DependencyProperty.Register("SuspendedContact", typeof(Contact), typeof(DisplayWindow));
        public static readonly DependencyProperty HoldedContactProperty = DependencyProperty.Register("HoldedContact", typeof(Contact), typeof(DisplayWindow));
        public static readonly DependencyProperty CallWaitingContactProperty = DependencyProperty.Register("CallWaitingContact", typeof(Contact), typeof(DisplayWindow));
        public static readonly DependencyProperty ErrorStatusProperty = DependencyProperty.Register("ErrorStatus", typeof(string), typeof(DisplayWindow));
        public static readonly DependencyProperty ShowNumberProperty = DependencyProperty.Register("ShowNumber", typeof(bool), typeof(DisplayWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty RecordLampStateProperty = DependencyProperty.Register("RecordLampState", typeof(bool), typeof(DisplayWindow), new PropertyMetadata(false));
        /// <summary>
        /// Registered without a default, so it reads null until set.
        /// </summary>
        public static readonly DependencyProperty RouteStateProperty = DependencyProperty.Register("RouteState", typeof(RouteState), typeof(DisplayWindow));
        /// <summary>
        /// No default here, so the constructor assigns a new CallState and bindings start on an
        /// object rather than null.
        /// </summary>
        public static readonly DependencyProperty CallStateProperty = DependencyProperty.Register("CallState", typeof(CallState), typeof(DisplayWindow));
        #endregion

        private bool showingLock = false;
        private System.Windows.Forms.Timer TimeTimer;
        private Thread ClickThread = null;
        private DateTime? ClikedTime = null;

        public DisplayWindow()
        {
            InitializeComponent();
            CallState = new CallState();
            CommandBindings.Add(new CommandBinding(MakeTheCallCmd, DoOnMakeTheCallCmd));

            // The window hides itself once the showing time has passed since the last restart
            // (see ShowWindow).
            showingTimer = new System.Windows.Forms.Timer();
            // WinForms Timer.Interval throws for values of 0 or less. A ShowingInterval of 0
            // therefore becomes 1 ms, which closes the window almost at once.
            showingTimer.Interval = Math.Max(1, ShowingInterval);
            showingTimer.Tick += (s, e) =>
            {
                // Stopping first makes the tick fire once per start; without it CloseWindow would
                // run again every interval.
                showingTimer.Stop();
                CloseWindow();
            };
        }

        /// <summary>
        /// AppUser lives in a plain field rather than a dependency property, so the setter raises
        /// PropertyChanged itself for bindings.
        /// </summary>
        public AppUser AppUser
        {
            get { return appuser; }
            set
            {
                appuser = value;
                RaisePropertyChanged("AppUser");
            }
        }

        /// <summary>
        /// It wraps a dependency property, so it must be read and set on the window's dispatcher
        /// thread.
        /// </summary>
        public CallState CallState
        {
            get { return (CallState)GetValue(CallStateProperty); }
            set { SetValue(CallStateProperty, value); }
        }

        /// <summary>
        /// Whether the call (conversation) window is on screen; the handset then keeps no focus.
        /// </summary>
        public bool IsCallWindVisible { get; set; }

        /// <summary>
        /// Created once and never replaced; callers change its items, so bindings keep the same
        /// collection.
        /// </summary>
        public ObservableCollection<ChannelItem> FreeChannels { get; } = new ObservableCollection<ChannelItem>();

        /// <summary>
        /// Set by CloseWindow, cleared by ShowWindow: a closed window is not brought back by
        /// RestoreFromTray.
        /// </summary>
        public bool WasClosed { get; set; }

        /// <summary>
        /// The window title follows the call state (e.g. "Incomming", "Connected"), its status
        /// text when it has one.
        /// </summary>
        public void SetWindowStyle(CallState state)
        {
            // BeginInvoke lets any thread call this method. The state object is read when the
            // queued action runs, not at the time of the call.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A null state or a conference leaves the title as it is. With an empty Status and
                // State Connected the title becomes "Connected"; with Status "On hold" it becomes
                // "On hold".
                if (state != null && !IsConference)
                {
                    Title = string.IsNullOrEmpty(state.Status) ? state.State.ToString() : state.Status;
                }
            }));
        }

        /// <summary>
        /// Empty: the call display keeps no state to restore and ignores lock requests.
        /// </summary>
        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        #region Events raised under other names
        // The handlers raise the interface's events under these names.
        private EventHandler<DataEventMultiArgs<CallRequest?, object, IRouteState>> OnCallRequest { get { return OnRequestCallChange; } }
        /// <summary>
        /// Each alias returns the event's current delegate, which is null when nothing is
        /// subscribed, so callers check for null before invoking.
        /// </summary>
        private EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> OnPerformAction { get { return OnContactClicking; } }
        private EventHandler<DataEventMultiArgs<ContactsListItem, bool>> OnConfRemoveMember { get { return OnContactRemoveFromConference; } }
        private EventHandler<DataEventMultiArgs<ContactsListItem, bool>> OnRecordConferenceMemberMute { get { return OnContactAcusticChange; } }
        private EventHandler<DataEventArgs<Contact>> OnParticipantDialClicked { get { return OnDialConferenceMember; } }
        private EventHandler<DataEventMultiArgs<Contact, bool>> OnDetailsClicked { get { return OnEditContact; } }
        private EventHandler<DataEventArgs<ContactsListItem>> OnPreferedNumberChange { get { return OnContactNumberChange; } }
        private EventHandler OnUpdateContacts { get { return OnUpdateDatabaseContactsRequest; } }
        /// <summary>
        /// Carries two ints and raises OnVideoPositionChange.
        /// </summary>
        private EventHandler<DataEventMultiArgs<int, int>> OnWindowPositionChange { get { return OnVideoPositionChange; } }
        private EventHandler<DataEventArgs<bool>> OnRaiseCloseEvent { get { return OnConferenceRingOut; } }
        private EventHandler<DataEventArgs<bool>> SetBusyState { get { return OnBusyPhone; } }
        /// <summary>
        /// Invoking it raises OnConferenceBegin.
        /// </summary>
        private EventHandler AetoCheckConference { get { return OnConferenceBegin; } }
        #endregion
    }
}
