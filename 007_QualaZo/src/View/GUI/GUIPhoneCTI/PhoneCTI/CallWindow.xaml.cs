/*
 * Runs a WPF call window whose tabs each hold a CallWindowItem, and shows the selected contact's
 * or conference's message log as HTML in a hosted WebBrowser. The constructor restores size,
 * position and splitter height from GalroliaSettings, builds a hidden placeholder tab and starts a
 * one-minute timer that re-announces CommentsRefresh. Date buttons and the Up and Down keys move
 * SelectedCallWindowItem.DateFilter through GetPreviousOrNextMessagesDate. A date-picker change
 * calls RefreshMessageLog, which queues a dispatcher job that builds the log document with
 * SmsLogDocumentCreationConverter and loads it into PART_WebBrowser. The IsConferenceCompleted
 * setter starts background threads that sleep and then hand their work back to the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using System.ComponentModel;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using System.Windows.Interop;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using System.Windows.Controls.Primitives;
using System.Collections.Specialized;
using SeldaRix.Data.History;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Windows.Resources;
using mshtml;
using Newtonsoft.Json.Linq;
using QualaZo.View.ViewApi;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public partial class CallWindow : SpecialWindow, ICallControl, IWPFControl, IUIControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Backing delegate for PropertyChanged. The add and remove accessors replace it
        /// atomically, and RaisePropertyChanged reads it once before invoking.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private bool addContactToGroup = false;
        private ResourceDictionary mystyles = new ResourceDictionary();
        private bool isWebClickEnabled;
        private CallWindowItem invisibleTab;
        private ObservableCollection<CallWindowItem> objectsCollection;
        private CallWindowItem selectedCallWindowItem;

        public ScrollViewer PART_WebBrowserPlacementTarget;
        private Grid PART_CustomRTFPlacementTarget;
        private Grid PART_CustomRTFPlacementTargetSMS;
        public System.Windows.Forms.WebBrowser PART_WebBrowser;
        public CustomRTF PART_CustomRTF;
        public CustomRTF PART_CustomRTFSMS;


        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: combine with the handler last read, then swap it in only if the
            // field still holds that handler. If another thread changed it in between,
            // CompareExchange returns the newer value and the loop retries with it.
            add
            {
                PropertyChangedEventHandler handler = propertyChanged;
                PropertyChangedEventHandler oldHandler;
                do
                {
                    oldHandler = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(oldHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, newHandler, oldHandler);
                } while (handler != oldHandler);
            }
            // Same compare-and-swap retry as add, but removes the handler from the chain. Removing
            // a handler that is not subscribed leaves the chain unchanged.
            remove
            {
                PropertyChangedEventHandler handler = propertyChanged;
                PropertyChangedEventHandler oldHandler;
                do
                {
                    oldHandler = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(oldHandler, value);
                    handler = Interlocked.CompareExchange(ref propertyChanged, newHandler, oldHandler);
                } while (handler != oldHandler);
            }
        }

        /// <summary>
        /// Raises the 'PropertyChanged' event for a specific property.
        /// </summary>
        /// <param name="propertyName">The name of the property that has a new value.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the field to a local means a concurrent unsubscribe between the null check
            // and the call cannot make the call hit null.
            PropertyChangedEventHandler handler = propertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }



        private SeldaRix.Data.AppUser appUser;

        public SeldaRix.Data.AppUser AppUser
        {
            get { return appUser; }
            set { appUser = value; }
        }

        #region DP
        /// <summary>
        /// Bindings use the registered name RefreshNumListEnabled, not the field name. The default
        /// is true.
        /// </summary>
        public static DependencyProperty RefreshNumbersListEnabledProperty = DependencyProperty.Register(
            "RefreshNumListEnabled", typeof(bool), typeof(CallWindow), new PropertyMetadata(true));

        public bool RefreshNumListEnabled
        {
            get
            {
                return (bool)GetValue(RefreshNumbersListEnabledProperty);
            }
            set
            {
                SetValue(RefreshNumbersListEnabledProperty, value);
            }
        }

        /// <summary>
        /// Holds the message text as a string dependency property; it starts empty.
        /// </summary>
        public static DependencyProperty MessageContentProperty = DependencyProperty.Register(
            "MessageContent", typeof(string), typeof(CallWindow), new PropertyMetadata(string.Empty));

        public string MessageContent
        {
            get
            {
                return (string)GetValue(MessageContentProperty);
            }
            set
            {
                SetValue(MessageContentProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Auto, but the constructor overwrites it with the saved
        /// CallWindowSplitterLocation.
        /// </summary>
        public static DependencyProperty GridHeightProperty = DependencyProperty.Register(
            "GridHeight", typeof(GridLength), typeof(CallWindow), new PropertyMetadata(GridLength.Auto));

        public GridLength GridHeight
        {
            get
            {
                return (GridLength)GetValue(GridHeightProperty);
            }
            set
            {
                SetValue(GridHeightProperty, value);
            }
        }

        public static DependencyProperty SMSContentProperty = DependencyProperty.Register(
            "SMSContent", typeof(string), typeof(CallWindow), new PropertyMetadata(string.Empty));

        public string SMSContent
        {
            get
            {
                return (string)GetValue(SMSContentProperty);
            }
            set
            {
                SetValue(SMSContentProperty, value);
            }
        }

        /// <summary>
        /// Returns the current text selection in the hosted browser document. It yields null when
        /// the DOM is not an IHTMLDocument2, there is no selection, or the created range is not a
        /// text range.
        /// </summary>
        private mshtml.IHTMLTxtRange SelectedRange
        {
            get
            {
                mshtml.IHTMLTxtRange result = null;
                // Expects PART_WebBrowser and its Document to be set before this getter is read.
                mshtml.IHTMLDocument2 htmlDocument = PART_WebBrowser.Document.DomDocument as mshtml.IHTMLDocument2;
                if (htmlDocument != null)
                {
                    mshtml.IHTMLSelectionObject selection = htmlDocument.selection;
                    if (selection != null)
                    {
                        mshtml.IHTMLTxtRange range = selection.createRange() as mshtml.IHTMLTxtRange;
                        if (range != null)
                        {
                            result = range;
                        }
                    }
                }
                return result;
            }
        }

        public static DependencyProperty RefreshListEnabledProperty = DependencyProperty.Register(
            "RefreshListEnabled", typeof(bool), typeof(CallWindow), new PropertyMetadata(true));

        public bool RefreshListEnabled
        {
            get
            {
                return (bool)GetValue(RefreshListEnabledProperty);
            }
            set
            {
                SetValue(RefreshListEnabledProperty, value);
            }
        }

        /// <summary>
        /// Bindings use the registered name IsConferenceCompleted. Side effects live only in the
        /// CLR setter, so they run only when code assigns this property, not when WPF sets the
        /// value through SetValue or a binding.
        /// </summary>
        public static DependencyProperty IsConferenceCompletedProperty = DependencyProperty.Register(
            "IsConferenceCompleted", typeof(bool), typeof(CallWindow), new PropertyMetadata(false));

        public bool IsConferenceCompleted
        {
            get
            {
                return (bool)GetValue(IsConferenceCompletedProperty);
            }
            set
            {
                SetValue(IsConferenceCompletedProperty, value);
                // After about 500 ms, a background thread queues a toggle of RefreshListEnabled at
                // SystemIdle priority. Because the value is inverted rather than set, each run
                // changes it and raises a change for bindings on it.
                Thread showContacts = new Thread(() =>
                    {
                        Thread.Sleep(500);
                        Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, (Action)(() =>
                        {
                            RefreshListEnabled = !RefreshListEnabled;
                        }));
                    });
                showContacts.Start();
                // Because && binds tighter than ||, the popup path runs only when value is false
                // and either no tab is selected or the selected tab is a conference whose contact
                // collection is empty.
                if (!value && (SelectedCallWindowItem != null && SelectedCallWindowItem.IsConference &&
                    SelectedCallWindowItem.Item != null &&
                    !(SelectedCallWindowItem.Item as ObservableCollection<ContactsListItem>).Any() ||
                    SelectedCallWindowItem == null))
                {
                    Thread showContactsPopup = new Thread(() =>
                    {
                        Thread.Sleep(1000);
                        Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, (Action)(() =>
                        {
                            try
                            {
                                // Runs on the dispatcher about one second later. It assigns the
                                // main window as Owner before checking its type, so Owner changes
                                // even when the contacts popup is not shown. Any exception in this
                                // block is swallowed.
                                Owner = Application.Current.MainWindow;
                                if (Owner is PhoneCTIWindow)
                                {
                                    PhoneCTIWindow phoneCTIWIndow = Owner as PhoneCTIWindow;
                                    // Contacts are shown only when the PhoneCTIWindow is hidden or
                                    // not the active window.
                                    if (!phoneCTIWIndow.IsVisible || !phoneCTIWIndow.IsActive)
                                    {
                                        OnShowContactsClick(this, null);
                                    }
                                }
                            }
                            catch { }
                        }));
                    });
                    showContactsPopup.Start();
                }
            }
        }

        /// <summary>
        /// Registered as IsUpringVisible, which is the name bindings must use. The default is
        /// Collapsed.
        /// </summary>
        public static DependencyProperty IsUpringVisibleEnabledProperty = DependencyProperty.Register(
            "IsUpringVisible", typeof(Visibility), typeof(CallWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility IsUpringVisible
        {
            get
            {
                return (Visibility)GetValue(IsUpringVisibleEnabledProperty);
            }
            set
            {
                SetValue(IsUpringVisibleEnabledProperty, value);
            }
        }

        /// <summary>
        /// Default upper bound of 170 for the splitter.
        /// </summary>
        public static DependencyProperty SplitterMaxSizeProperty = DependencyProperty.Register(
            "SplitterMaxSize", typeof(double), typeof(CallWindow), new PropertyMetadata(170.0d));

        public double SplitterMaxSize
        {
            get
            {
                return (double)GetValue(SplitterMaxSizeProperty);
            }
            set
            {
                SetValue(SplitterMaxSizeProperty, value);
            }
        }
        #endregion


        #region Members

        /// <summary>
        /// Has no state of its own. It reads and writes the tab control's selection, so the result
        /// is null when nothing is selected or the selected item is not a CallWindowItem.
        /// </summary>
        public CallWindowItem SelectedCallWindowItem
        {
            get { return PART_MainTabControl.SelectedItem as CallWindowItem; }
            set
            {
                PART_MainTabControl.SelectedItem = value;
            }
        }

        /// <summary>
        /// True only when both this window and the web overlay count as inactive. Each is inactive
        /// when hidden or not active, and a null overlay counts as inactive. Collapsed does not
        /// count as hidden in this check.
        /// </summary>
        public bool NotActive
        {
            get
            {
                return (this.Visibility == Visibility.Hidden || !this.IsActive) &&
                    (PART_wbo == null || PART_wbo.Visibility == Visibility.Hidden || !PART_wbo.IsActive);
            }
        }

        #endregion

        /// <summary>
        /// Builds a placeholder tab with a header hidden by its own setting, a contact numbered "0"
        /// and no communicators. It is stored only in invisibleTab; this method does not add it to
        /// ObjectsCollection.
        /// </summary>
        public void InitializeTabs()
        {
            invisibleTab = new CallWindowItem()
            {
                IsSelected = true,
                Item = new Contact()
                {
                    Comment = "Invisible",
                    Number = "0",
                    Phones = new ObservableCollection<Phone>()
                    {
                        new Phone() { Number = "0" }
                    }
                },
                Communicators = new ObservableCollection<Communicator>(),
                HeaderVisibility = System.Windows.Visibility.Hidden
            };
        }

        /// <summary>
        /// Ticks once a minute, wired in the constructor, to re-announce CommentsRefresh.
        /// </summary>
        private DispatcherTimer CommentsRefreshTimer = new DispatcherTimer();

        /// <summary>
        /// Always returns the current time. Bindings re-read it only when the timer raises a change
        /// for it, so bound text updates about once a minute.
        /// </summary>
        public DateTime CommentsRefresh
        {
            get
            {
                return DateTime.Now;
            }
        }
        #region MyRegion
        public WebBrowserOverlay PART_wbo = null;
        private CustomRTFOverlay PART_crtf = null;
        private CustomRTFOverlay PART_crtfsms = null;
        #endregion
        private Thread ClickThread = null;
        private DateTime? ClikedTime = null;

        /// <summary>
        /// Order matters here: ObjectsCollection is created before the tabs, and the size is
        /// restored before the position so that centering uses the restored Width and Height.
        /// </summary>
        public CallWindow()
        {
            InitializeComponent();
            ObjectsCollection = new ObservableCollection<CallWindowItem>();
            InitializeTabs();
            Closing += CallWindow_Closing;
            InitCommandsHook();

            CommentsRefreshTimer.Tick += (s, r) => { RaisePropertyChanged("CommentsRefresh"); };
            CommentsRefreshTimer.Interval = TimeSpan.FromMinutes(1);
            CommentsRefreshTimer.Start();
            Loaded += new RoutedEventHandler(CallWindow_Loaded);
            // A saved value of -1000 or less means no value is stored. For size, the XAML size is
            // then kept.
            if (QualaZo.Properties.GalroliaSettings.Default.CallWindowSizeX > -1000)
            {
                Width = QualaZo.Properties.GalroliaSettings.Default.CallWindowSizeX;
            }
            if (QualaZo.Properties.GalroliaSettings.Default.CallWindowSizeY > -1000)
            {
                Height = QualaZo.Properties.GalroliaSettings.Default.CallWindowSizeY;
            }
            if (QualaZo.Properties.GalroliaSettings.Default.CallWindowPosX > -1000)
            {
                Left = QualaZo.Properties.GalroliaSettings.Default.CallWindowPosX;
            }
            else
            {
                // With no saved position, the window is centered on the primary screen. For
                // example, a screen 1920 wide and a Width of 800 give Left = 960 - 400 = 560.
                Left = SystemParameters.PrimaryScreenWidth / 2 - this.Width / 2;
            }
            if (QualaZo.Properties.GalroliaSettings.Default.CallWindowPosY > -1000)
            {
                Top = QualaZo.Properties.GalroliaSettings.Default.CallWindowPosY;
            }
            else
            {
                Top = SystemParameters.PrimaryScreenHeight / 2 - this.Height / 2;
            }
            GridHeight = QualaZo.Properties.GalroliaSettings.Default.CallWindowSplitterLocation;
            //Save config
            QualaZo.Properties.GalroliaSettings.Default.Save();
            QualaZo.Properties.GalroliaSettings.Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);
            // Loads the style dictionary into mystyles only; the constructor does not merge it
            // into the window's Resources.
            mystyles.Source = new Uri("/QualaZo;component/Resources/PhoneCTI/CommonStyles/CommonStyleInclude2.xaml", UriKind.RelativeOrAbsolute);
            // Records the static WebBrowserOverlay flag before RefreshMessageLog sets it to false.
            isWebClickEnabled = WebBrowserOverlay.IsWebClickEnabled;
            GC.KeepAlive(this);
            // ProcessRenderMode is process-wide, so every WPF window in the application renders in
            // software, not just this one.
            RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
            GotFocus += new RoutedEventHandler(CallWindow_GotFocus);
        }

        private void CallWindow_GotFocus(object sender, RoutedEventArgs e)
        {

        }


        [DllImport("wininet.dll")]
        private static extern bool InternetSetOption(int hInternet, int dwOption, ref INTERNET_CONNECTED_INFO lpBuffer, int dwBufferLength);


        private void SetDictionaries()
        {
        }

        private void SelectedDictionaries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private void SetSpellChecker()
        {
        }

        void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// Clears IsLastMessage on every entry of every SMS log of the selected contact, then
        /// rebuilds the HTML log. It does nothing when no contact is selected.
        /// </summary>
        private void PART_ClearMsgBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedContact != null)
            {
                SelectedContact.SmsLog.ToList().ForEach(sli =>
                    {
                        sli.ContentList.ToList().ForEach(c => c.IsLastMessage = false);
                    });
                RefreshMessageLog();
            }
        }

        /// <summary>
        /// Finds the date to jump to from the current DateFilter. Per-contact MessagesDates are
        /// used first, and conference history is the fallback. Only calendar days are compared, not
        /// times.
        /// </summary>
        private DateTime? GetPreviousOrNextMessagesDate(bool showNextDate)
        {
            DateTime? result = null;
            // Any exception is swallowed, for example when DateFilter has no value, and the method
            // returns whatever result held at that point, which is null if nothing was assigned
            // yet.
            try
            {
                if (SelectedContact != null && SelectedContact.MessagesDates != null && SelectedContact.MessagesDates.Count > 0)
                {
                    // Next scans MessagesDates upward from index 0, and Previous scans downward
                    // from the last index. For example, with days 1, 3 and 7 and a filter on day
                    // 3, Next gives day 7 and Previous gives day 1.
                    int start = showNextDate ? 0 : SelectedContact.MessagesDates.Count - 1;
                    int end = showNextDate ? 0 : SelectedContact.MessagesDates.Count - 1;
                    for (int i = showNextDate ? start : end; showNextDate ? i < SelectedContact.MessagesDates.Count : i >= 0; )
                    {
                        if (showNextDate)
                        {
                            if (SelectedContact.MessagesDates[i].Date > SelectedCallWindowItem.DateFilter.Value.Date)
                            {
                                result = SelectedContact.MessagesDates[i].Date;
                                break;
                            }
                            ++i;
                        }
                        else
                        {
                            if (SelectedContact.MessagesDates[i].Date < SelectedCallWindowItem.DateFilter.Value.Date)
                            {
                                result = SelectedContact.MessagesDates[i].Date;
                                break;
                            }
                            --i;
                        }
                    }
                    // When no date lies beyond the filter, the result wraps around: Next returns
                    // the first entry and Previous the last. With days 1, 3 and 7 and a filter on
                    // day 7, Next returns day 1.
                    if (!result.HasValue)
                    {
                        result = showNextDate ? SelectedContact.MessagesDates.First().Date :
                            SelectedContact.MessagesDates.Last().Date;
                    }
                }
                else
                {
                    // No per-contact dates exist, so for conferences the log is searched by
                    // conference id. Next takes the first log with any entry from the following
                    // day on. Previous takes the last log with any entry up to the day before.
                    // Next returns the earliest matching entry time. Previous returns that log's
                    // first entry time, not the matching entry's time.
                    if (SelectedCallWindowItem.IsConference && AppUser != null)
                    {
                        var smss = AppUser.MessagesHistory.Where(sms => sms.ConfId == SelectedCallWindowItem.ConferenceID).ToArray();
                        if (smss != null && smss.Any())
                        {
                            if (showNextDate)
                            {
                                var logsF = (from c in smss
                                             where c.ContentList.Any(s => s.Time >= SelectedCallWindowItem.DateFilter.Value.Date.AddDays(1))
                                             select c);
                                if (logsF != null && logsF.Any())
                                {
                                    result = logsF.SelectMany(c => c.ContentList)
                                        .Where(s => s.Time >= SelectedCallWindowItem.DateFilter.Value.Date.AddDays(1))
                                        .Min(s => s.Time);
                                }
                            }
                            else
                            {
                                var logsF = (from c in smss
                                             where c.ContentList.Any(s => s.Time <= SelectedCallWindowItem.DateFilter.Value.Date.AddDays(-1))
                                             select c);
                                if (logsF != null && logsF.Any())
                                {
                                    result = logsF.Last().ContentList.First().Time;
                                }
                            }
                        }
                    }

                    // The fallback covers non-conference tabs, conferences without a user, and
                    // searches with no match: the filter's own day at midnight is kept.
                    if (!result.HasValue)
                    {
                        result = SelectedCallWindowItem.DateFilter.Value.Date;
                    }
                }
            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// Steps the selected tab's date filter back. The result can be null when the lookup
        /// throws.
        /// </summary>
        private void PART_PreviousDateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCallWindowItem != null)
            {
                SelectedCallWindowItem.DateFilter = GetPreviousOrNextMessagesDate(false);
            }
        }

        /// <summary>
        /// Up moves to the next date and Down to the previous one. The key event is passed on as
        /// the click arguments, and it is not marked handled.
        /// </summary>
        private void DatePreview(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                PART_NextDateBtn_Click(sender, e);
            }
            else if (e.Key == Key.Down)
            {
                PART_PreviousDateBtn_Click(sender, e);
            }
        }

        /// <summary>
        /// Steps the selected tab's date filter forward. The result can be null when the lookup
        /// throws.
        /// </summary>
        private void PART_NextDateBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedCallWindowItem != null)
            {
                SelectedCallWindowItem.DateFilter = GetPreviousOrNextMessagesDate(true);
            }
        }




        /// <summary>
        /// Rebuilds the message log HTML and loads it into the browser. It needs both the overlay
        /// and the browser to exist, otherwise it does nothing.
        /// </summary>
        public void RefreshMessageLog()
        {
            if (PART_wbo != null && PART_WebBrowser != null)
            {
                // BeginInvoke only queues the work at DataBind priority, so the delegate runs
                // after this method returns and after the using block has ended.
                using (var processingDisabled = Dispatcher.DisableProcessing())
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
                    (Action)(() =>
                    {
                        string messageLogText = string.Empty;
                        DateTime? startDate = null;
                        string mid = null;
                        DateTime test = DateTime.Now;
                        #region Generate messageLogText
                        // A filter whose date prints like year 1, day 1 of month 1
                        // (DateTime.MinValue's date) is treated as no filter. startDate and mid
                        // then stay null.
                        if (SelectedCallWindowItem != null && SelectedCallWindowItem.DateFilter.HasValue &&
                            SelectedCallWindowItem.DateFilter.Value.ToLongDateString() != new DateTime(1, 1, 1).ToLongDateString())
                        {
                            startDate = SelectedCallWindowItem.DateFilter;
                            mid = SelectedCallWindowItem.MessageIdFilter;
                        }
                        // Inverting RefreshListEnabled raises a change for bindings on each
                        // refresh, whatever its current value.
                        RefreshListEnabled = !RefreshListEnabled;
                        bool hasAnySmsHistory;
                        // Checked again because the delegate runs later, when the field may have
                        // changed.
                        if (PART_WebBrowser != null)
                        {
                            hasAnySmsHistory = false;
                            if (SelectedContact != null)
                            {
                                // A selected contact takes precedence. The conference branch runs
                                // only when there is no contact and the tab's Item is a
                                // ContactsListItem collection flagged as a conference.
                                messageLogText = QualaZo.QualaZo_II.Tools.SmsLogDocumentCreationConverter.GenerateDocument(
                                    SelectedContact, true, startDate, mid, out hasAnySmsHistory);
                            }
                            else if (SelectedCallWindowItem != null &&
                                SelectedCallWindowItem.Item != null &&
                                SelectedCallWindowItem.Item is ObservableCollection<ContactsListItem> &&
                                SelectedCallWindowItem.IsConference)
                            {
                                messageLogText = QualaZo.QualaZo_II.Tools.SmsLogDocumentCreationConverter.GenerateDocument(
                                    SelectedCallWindowItem.ConferenceID, true, startDate, mid,
                                    out hasAnySmsHistory, AppUser);
                            }
                            if (SelectedCallWindowItem != null)
                            {
                                // If neither branch ran, hasAnySmsHistory stays false, so the tab
                                // reports no logs.
                                SelectedCallWindowItem.HasAnyLogs = hasAnySmsHistory;
                            }
                            // Sets the static WebBrowserOverlay click flag to false just before
                            // the new HTML is loaded.
                            WebBrowserOverlay.IsWebClickEnabled = false;
                            PART_WebBrowser.LoadHtml(messageLogText);
                        }
                        #endregion
                        TimeSpan ts = DateTime.Now - test;
                        // Debug.WriteLine is compiled only into DEBUG builds, so release builds do
                        // not log this duration.
                        Debug.WriteLine(String.Format("Message Log Refresh Duration [ms]: {0}", ts.TotalMilliseconds));
                    }));
                }
            }
        }

        /// <summary>
        /// Every date-picker change rebuilds the log, including changes made by the previous and
        /// next buttons when the picker is bound to the same filter.
        /// </summary>
        private void PART_DateFilter_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshMessageLog();
        }
    }
}
