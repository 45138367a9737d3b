/*
 * A WPF control that shows the signed-in user's phone and application state: name, number, avatar,
 * animated state icons, a free-text comment with reusable templates, an app-status picker and a
 * park button. An integer status code, CTIP2Connected, is worked out from AppUser.State and
 * AppState and from connection and synchronisation events, and the image bindings built in
 * DoOnLoaded turn it into icons. Two WinForms timers animate the icons: one rotates them while
 * disconnected or synchronising, the other blinks them while ringing. Most user actions are passed
 * outward through events rather than written to the model. The exceptions are the app state
 * picker, which sets AppUser.SetAppState, and the template editor, which writes settings.
 * Assigning AppUser is what subscribes to its changes and creates the bindings, so nothing bound
 * to the user shows until it is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.View.ViewApi;
using QualaZo.Model.ModelApi.DisplayableData;
using SeldaRix.Data;
using QualaZo.Model.ModelApi.CallsState;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.Tools.UI;
using QualaZo.QualaZo_II;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using WinForms = System.Windows.Forms;
using Galrolia.Localization;
using QualaZo.Main;
using System.Configuration;
using QualaZo.Controller.Model;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Properties;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.UserStatus;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Interaction logic for StateControl.xaml
    /// </summary>
    public partial class StateControl : UserControl, IStateControl, IWPFControl, IUIControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Route of the most recently parked call, kept so its PropertyChanged can hide the park
        /// button once that call ends or is picked up.
        /// </summary>
        IRouteState parkedRouteState;

        /// <summary>
        /// Current spinner angle in degrees, advanced 3 per RotationTimer tick and wrapped back to
        /// 0 on reaching 360.
        /// </summary>
        int RotationAngle;

        /// <summary>
        /// Phase flag flipped on every blink tick: true shows the "2" images, false shows the "3"
        /// (or "3N") images.
        /// </summary>
        bool BlinkOrder;

        Dictionary<String, String> cellList;

        /// <summary>
        /// Converts AppUser.State to ESubscriberState only when the string names a defined member;
        /// Enum.IsDefined with a string is case-sensitive, so "RING" maps to ESubscriberState.RING
        /// while "ring" or a missing user yields null, and DoOnPhoneStateChange then does nothing.
        /// </summary>
        ESubscriberState? PhoneState
        {
            get
            {
                return (AppUser != null && AppUser.State != null &&
                    Enum.IsDefined(typeof(ESubscriberState), AppUser.State) ?
                    (ESubscriberState?)Enum.Parse(typeof(ESubscriberState?).GetUnderlyingTypeIfNullable(), AppUser.State) : null);
            }
        }

        /// <summary>
        /// Icon set selector, default 0; it is refreshed from the ApllicationIcons setting when
        /// settings load and whenever that setting changes.
        /// </summary>
        public static readonly DependencyProperty ApplicationIconsProperty = DependencyProperty.Register("ApplicationIcons", typeof(int), typeof(StateControl), new PropertyMetadata(0));

        public int ApplicationIcons { get { return (int)GetValue(ApplicationIconsProperty); } set { SetValue(ApplicationIconsProperty, value); } }

        /// <summary>
        /// Maps time-unit keys m/h/d to localized names for the time-stamp unit picker; only
        /// replacing the whole dictionary raises PropertyChanged, and adding entries to it does
        /// not.
        /// </summary>
        public Dictionary<String, String> CellsList
        {
            get { return cellList; }
            set { cellList = value; RaisePropertyChanged("CellsList"); }
        }

        /// <summary>
        /// The user whose state is shown; only this CLR setter does the wiring, so setting
        /// AppUserProperty through a binding or SetValue would skip the subscription and the
        /// binding rebuild.
        /// </summary>
        public AppUser AppUser
        {
            get { return GetValue(AppUserProperty) as AppUser; }
            // SetValue runs first so that the AppUser getter used in the subscription and inside
            // DoOnLoaded returns the new user.
            set { SetValue(AppUserProperty, value); AppUser.PropertyChanged += new PropertyChangedEventHandler(AppUser_PropertyChanged); DoOnLoaded(null, null); }
        }

        public static DependencyProperty AppUserProperty =
            DependencyProperty.Register("AppUser", typeof(AppUser), typeof(StateControl), new PropertyMetadata(null));

        public string AppInfo // komunikat z App, 
        {
            get { return GetValue(AppInfoProperty) as string; }
            set { SetValue(AppInfoProperty, value); }
        }

        public static DependencyProperty AppInfoProperty =
            DependencyProperty.Register("AppInfo", typeof(string), typeof(StateControl), new PropertyMetadata(null));

        /// <summary>
        /// Raised with a CallRequest when the user asks for a call action; the park button sends
        /// UnparkTheCall.
        /// </summary>
        public event EventHandler<DataEventArgs<CallRequest>> OnCallRequestChange;

        /// <summary>
        /// Raised with the user Id and the upper-cased Tag of the chosen status checkbox.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<String, String>> OnChangeAppStatus;

        /// <summary>
        /// The value itself is just the current time; it matters as a change notification that
        /// CommentsRefreshTimer raises once a minute, so anything bound to it is re-evaluated on
        /// that schedule.
        /// </summary>
        public DateTime CommentsRefresh
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// WinForms timers raise Tick through the message loop of the thread that created them,
        /// here the UI thread, so the tick handlers can touch WPF elements directly.
        /// </summary>
        WinForms.Timer RotationTimer = null;

        WinForms.Timer BlinkTimer = null;

        DispatcherTimer CommentsRefreshTimer = new DispatcherTimer();

        /// <summary>
        /// Status code shown by the state images; the values assigned in this class are 0
        /// disconnected, 1 free or sleeping with an app state, 2 synchronising, 3 busy, 4 out of
        /// order, 5 ringing, 6 in call, 7 sleeping while unavailable, and 8 off.
        /// </summary>
        public static DependencyProperty CTIP2ConnectedProperty =
            DependencyProperty.Register("CTIP2Connected", typeof(int), typeof(StateControl), new PropertyMetadata(0));

        /// <summary>
        /// Input to the SMS-status multibinding in DoOnLoaded; DoConnectedStateChange only flips
        /// it.
        /// </summary>
        public static DependencyProperty ConnectedProperty =
           DependencyProperty.Register("Connected", typeof(bool), typeof(StateControl), new PropertyMetadata(false));

        public StateControl()
        {
            InitializeComponent();

            // handledEventsToo is true so the hover highlight still runs when a child element has
            // already marked the event handled.
            PART_userComment.AddHandler(MouseEnterEvent, new RoutedEventHandler(DoOnMouseEnter), true);
            PART_userComment.AddHandler(MouseLeaveEvent, new RoutedEventHandler(DoOnMouseLeave), true);

            CommentsRefreshTimer.Tick += (s, r) => { RaisePropertyChanged("CommentsRefresh"); };
            CommentsRefreshTimer.Interval = TimeSpan.FromMinutes(1);
            CommentsRefreshTimer.Start();

            // Rotation starts on Loaded, so the icon spins from first display until a connection
            // or phone-state event stops it.
            Loaded += StateControl_Loaded;

            RotationTimer = new WinForms.Timer();
            // At 3 degrees per tick, a full turn takes 120 ticks, nominally 1.2 s, though the
            // timer's real resolution can stretch this.
            RotationTimer.Interval = 10; // ms
            RotationTimer.Tick += new EventHandler(RotationTimer_Tick);

            BlinkTimer = new WinForms.Timer();
            // Each tick swaps the visible image set, so one on/off blink cycle lasts 600 ms.
            BlinkTimer.Interval = 300;
            BlinkTimer.Tick += new EventHandler(BlinkTimer_Tick);

            CTIController.OnConnectedChange += DoConnectedStateChange;

            ProtocolCtip2.OnSynchronizing += ProtocolCtip2_OnSynchronizing;

            GalroliaSettings.Default.SettingChanging += new SettingChangingEventHandler(Default_SettingChanging);

            GalroliaSettings.Default.SettingsLoaded += Default_SettingsLoaded;

            // Default unit choices for the time-stamp counter used by InsertButtonClick.
            CellsList = new Dictionary<String, String>();
            CellsList.Add("m", I18N._("minutes"));
            CellsList.Add("h", I18N._("hours"));
            CellsList.Add("d", I18N._("days"));
        }

        /// <summary>
        /// Clears all five state checkboxes, then checks the one whose index matches SetState (0
        /// available through 4 not logged); a value outside 0..4 leaves every box unchecked.
        /// </summary>
        void Default_SettingsLoaded(object sender, SettingsLoadedEventArgs e)
        {
            ApplicationIcons = GalroliaSettings.Default.ApllicationIcons;

            PART_StateSetAvailable.IsChecked = false;
            PART_StateSetBusy.IsChecked = false;
            PART_StateSetNotLogged.IsChecked = false;
            PART_StateSetUnvailable.IsChecked = false;
            PART_StateSetBRB.IsChecked = false;

            PART_StateSetAvailable.IsChecked = (GalroliaSettings.Default.SetState == 0);
            PART_StateSetBusy.IsChecked = (GalroliaSettings.Default.SetState == 1);
            PART_StateSetBRB.IsChecked = (GalroliaSettings.Default.SetState == 2);
            PART_StateSetUnvailable.IsChecked = (GalroliaSettings.Default.SetState == 3);
            PART_StateSetNotLogged.IsChecked = (GalroliaSettings.Default.SetState == 4);
        }

        void Default_SettingChanging(object sender, SettingChangingEventArgs e)
        {
            // Only the icon-set setting is tracked; its new value is parsed from its string form,
            // so a non-numeric value makes Int32.Parse throw.
            if(e.SettingName == "ApllicationIcons")
            {
                ApplicationIcons = Int32.Parse(e.NewValue.ToString());
            }
        }


        /// <summary>
        /// Opens the comment editor anchored at the clicked element and sends OnChangeState(true);
        /// each way of leaving the editor (Cancel, Set, Escape) sends the matching false.
        /// </summary>
        public void PART_userComment_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {

            if (OnChangeState != null) OnChangeState(this, new DataEventArgs<bool>(true)); // set edit comment mode start

            PART_userCommentPopup.PlacementTarget = sender as UIElement;
            PART_userCommentPopup.DataContext = (sender as FrameworkElement).DataContext;
            PART_userCommentPopup.IsOpen = true;
            // Reloads the current comment so the editor starts from the user's latest text, then
            // selects it all so typing replaces it.
            if (AppUser != null) AppInfo = AppUser.AppInfo;
            PART_userCommentEnterBox.SelectAll();
            PART_userCommentEnterBox.Focus();

            // The event args may be null so the method can also be called directly from code.
            if (e != null)
                e.Handled = true;
        }

        /// <summary>
        /// Alternates two image sets; on the "off" phase App.TypeOfIcons == 1 picks the 3/3A images
        /// and any other value picks the 3N/3AN variants.
        /// </summary>
        void BlinkTimer_Tick(object sender, EventArgs e)
        {
            BlinkOrder = !BlinkOrder;
            if (BlinkOrder)
            {
                PART_stateImage2.Visibility = Visibility.Visible;
                PART_stateImage3.Visibility = Visibility.Hidden;
                PART_stateImage2A.Visibility = Visibility.Visible;
                PART_stateImage3A.Visibility = Visibility.Hidden;
                PART_stateImage3N.Visibility = Visibility.Hidden;
                PART_stateImage3AN.Visibility = Visibility.Hidden;
            }
            else
            {
                if (App.TypeOfIcons == 1)
                {
                    PART_stateImage3.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_stateImage3N.Visibility = Visibility.Visible;
                }
                PART_stateImage2.Visibility = Visibility.Hidden;

                if (App.TypeOfIcons == 1)
                {
                    PART_stateImage3A.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_stateImage3AN.Visibility = Visibility.Visible;
                }
                PART_stateImage2A.Visibility = Visibility.Hidden;
            }
        }

        void StartBlinking()
        {
            BlinkTimer.Start();
        }

        /// <summary>
        /// Besides stopping the timer, this resets the phase to false and shows the "2" images, so
        /// after the next StartBlinking the first tick only re-shows them and the first visible
        /// change comes on the second tick, about 600 ms later.
        /// </summary>
        void StopBlinking()
        {
            BlinkTimer.Stop();
            BlinkOrder = false;
            PART_stateImage2.Visibility = Visibility.Visible;
            PART_stateImage3.Visibility = Visibility.Hidden;
            PART_stateImage3N.Visibility = Visibility.Hidden;
            PART_stateImage2A.Visibility = Visibility.Visible;
            PART_stateImage3A.Visibility = Visibility.Hidden;
            PART_stateImage3AN.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Dispatches on the changed property name: State or AppState recompute the status code,
        /// Dnd toggles the do-not-disturb overlays, and AppInfo refreshes the comment placeholder.
        /// </summary>
        void AppUser_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State" || e.PropertyName == "AppState")
            {
                DoOnPhoneStateChange();
            }
            else if (e.PropertyName == "Dnd")
            {
                // A null Dnd is ignored entirely, leaving the overlays and status as they were.
                if (AppUser.Dnd != null)
                {
                    if ((bool)AppUser.Dnd)
                    {
                        PART_DndImage.Visibility = Visibility.Visible;
                        PART_DndImageA.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        PART_DndImage.Visibility = Visibility.Hidden;
                        PART_DndImageA.Visibility = Visibility.Hidden;
                    }
                    DoOnPhoneStateChange();
                }
            }
            else if (e.PropertyName == "AppInfo")
            {
                AppInfo = AppUser.AppInfo;

                // PART_tbl is shown only while the comment is empty.
                if (!String.IsNullOrEmpty(AppUser.AppInfo))
                {
                    PART_tbl.Visibility = Visibility.Hidden;
                }
                else
                {
                    PART_tbl.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Maps the parsed phone state to a status code and to the animation it needs; RING is the
        /// only state that starts blinking, and no state here starts rotation.
        /// </summary>
        void DoOnPhoneStateChange()
        {
            if (PhoneState != null)
            {
                switch (PhoneState)
                {
                    case ESubscriberState.OFF:
                        CTIP2Connected = 8;
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.SLEEP:
                        // Asleep with a known app state other than UNAVAILABLE counts as reachable
                        // (1); with an empty or UNAVAILABLE app state it gets its own code (7).
                        if (!String.IsNullOrEmpty(AppUser.AppState) && AppUser.AppState != EAppState.UNAVAILABLE.ToString())
                        {
                            CTIP2Connected = 1;
                        }
                        else
                        {
                            CTIP2Connected = 7;
                        }
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.RING:
                        CTIP2Connected = 5;  //0 - disabled, 1- connected, 2 - sync, 3 - busy
                        StopRotating();
                        StartBlinking();
                        break;
                    case ESubscriberState.CALL:
                        CTIP2Connected = 6;
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.BUSY:
                        CTIP2Connected = 3;
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.OUTOFORDER:
                        CTIP2Connected = 4;
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.FREE:
                        CTIP2Connected = 1;
                        // FREE reports 1 only while the CTI link is up; otherwise it falls back to
                        // 0 and leaves any running rotation going, so the icon keeps spinning.
                        if (CTIController.CTIP2Connected)
                        {
                            StopRotating();
                            StopBlinking();
                        }
                        else
                        {
                            CTIP2Connected = 0;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Steps the angle by 3 and wraps: from 357 the next value is 360, which resets to 0; the
        /// angle is negated, so in WPF terms the icons turn counter-clockwise.
        /// </summary>
        void RotationTimer_Tick(object sender, EventArgs e)
        {
            RotationAngle += 3;
            if (!(RotationAngle < 360))
            {
                RotationAngle = 0;
            }
            RotateState.Angle = -RotationAngle;
            RotateStateA.Angle = -RotationAngle;
            RotateStateAP.Angle = -RotationAngle;
            RotateStateAP2.Angle = -RotationAngle;
        }

        void StartRotating()
        {
            RotationTimer.Start();
        }

        /// <summary>
        /// Resets all four rotated images upright and also puts the time-stamp unit picker back to
        /// its first entry, so any phone-state change resets that choice.
        /// </summary>
        void StopRotating()
        {
            RotationTimer.Stop();
            RotateState.Angle = 0;
            RotateStateA.Angle = 0;
            RotateStateAP.Angle = 0;
            RotateStateAP2.Angle = 0;
            PART_TimeStampUnit.SelectedIndex = 0;
        }

        /// <summary>
        /// Starts the spinner and attaches the hover, popup-close and visibility handlers once the
        /// visual tree exists.
        /// </summary>
        void StateControl_Loaded(object sender, RoutedEventArgs e)
        {
            StartRotating();

            PART_stateImageB.MouseEnter += new MouseEventHandler(PART_stateImageB_MouseEnter);  // listen to popup setting window
            PART_stateImageB.MouseLeave += new MouseEventHandler(PART_stateImageB_MouseLeave);  // listen to popup setting window
            PART_stateImageBA.MouseEnter += new MouseEventHandler(PART_stateImageB_MouseEnter);
            PART_stateImageBA.MouseLeave += new MouseEventHandler(PART_stateImageBA_MouseLeave);
            PART_StatePopup.Closed += new EventHandler(PART_StatePopup_Closed);
            IsVisibleChanged += StateControl_IsVisibleChanged;
        }

        /// <summary>
        /// Closes the comment editor when the control is hidden, so the popup does not stay open
        /// without its owner.
        /// </summary>
        void StateControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool tmpBool = true;
            if (e.NewValue is bool && Boolean.TryParse(e.NewValue.ToString(), out tmpBool) && !tmpBool)
            {
                if (PART_userCommentPopup.IsOpen) PART_userCommentPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Unchecks the toggle the state popup was anchored to, keeping the toggle in step with the
        /// popup.
        /// </summary>
        void PART_StatePopup_Closed(object sender, EventArgs e)
        {
            (PART_StatePopup.PlacementTarget as ToggleButton).IsChecked = false;
        }

        void PART_StatePopup_MouseLeave(object sender, MouseEventArgs e)
        {
            // The popup is closed only when the pointer has really left it, not when it has moved
            // onto the popup itself.
            if (!PART_StatePopup.IsMouseOver)
            {
                PART_StatePopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Anchors the state popup at the hovered element, gives it that element's DataContext and
        /// opens it.
        /// </summary>
        void PART_AppStateImageB_MouseEnter(Object sender, MouseEventArgs e)
        {
            PART_StatePopup.PlacementTarget = sender as UIElement;
            PART_StatePopup.DataContext = (sender as FrameworkElement).DataContext;
            PART_StatePopup.IsOpen = true;
        }

        void PART_stateImageB_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        void PART_stateImageBA_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        void PART_stateImageB_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// While synchronising, shows code 2 and spins; when synchronising ends it is handled as a
        /// connection coming up.
        /// </summary>
        void ProtocolCtip2_OnSynchronizing(object sender, DataEventArgs<bool> e)
        {
            if (e.Data)
            {
                CTIP2Connected = 2;
                StartRotating();
            }
            else
            {
                DoConnectedStateChange(this, new DataEventArgs<bool>(true));
            }

        }

        public int CTIP2Connected
        {
            get { return (int)GetValue(CTIP2ConnectedProperty); }
            set
            {
                SetValue(CTIP2ConnectedProperty, value);
            }
        }

        public bool Connected
        {
            get { return (bool)GetValue(ConnectedProperty); }
            set { SetValue(ConnectedProperty, value); }
        }

        /// <summary>
        /// Queued on the control's dispatcher so the connection event can be raised from any
        /// thread; exceptions inside are swallowed.
        /// </summary>
        void DoConnectedStateChange(Object sender, DataEventArgs<bool> e)
        {
            this.Dispatcher.BeginInvoke(
        System.Windows.Threading.DispatcherPriority.Normal,
        new Action(() =>
        {
            try
            {
                // The bool becomes 1 or 0; on true, DoOnPhoneStateChange then replaces 1 with the
                // code for the current phone state.
                CTIP2Connected = Convert.ToInt32(e.Data);

                if (Convert.ToBoolean(CTIP2Connected))
                {
                    StopRotating();
                    DoOnPhoneStateChange();
                }
                else
                {
                    StartRotating();
                    StopBlinking();

                    Connected = !Connected; // wymuszenie od¶wie¿enia statusu graficznego aplikacji

                    // A lost connection also marks the user's app state UNAVAILABLE, which feeds
                    // the app-status images and the SLEEP branch of DoOnPhoneStateChange.
                    if (AppUser != null) AppUser.AppState = EAppState.UNAVAILABLE.ToString();
                }
            }
            catch { }
        }));
        }

        /// <summary>
        /// Passes the request to OnCallRequestChange subscribers; nothing is raised when there are
        /// none.
        /// </summary>
        void DoOnChangeCallRequestCmd(CallRequest callRequest)
        {
            if (OnCallRequestChange != null) OnCallRequestChange(this, new DataEventArgs<CallRequest>(callRequest));
        }

        private void PART_ParkBtn_Click(object sender, RoutedEventArgs e)
        {
            DoOnChangeCallRequestCmd(CallRequest.UnparkTheCall);
        }

        /// <summary>
        /// Builds the user-dependent bindings in code against the current AppUser; it runs on every
        /// AppUser assignment, and SetBinding replaces the earlier binding on each target.
        /// </summary>
        void DoOnLoaded(Object sender, RoutedEventArgs e)
        {
            Binding b = new Binding("Comment");
            b.Source = AppUser;
            b.Mode = BindingMode.TwoWay;
            PART_userName.SetBinding(TextBlock.TextProperty, b);

            b = new Binding("Number");
            b.Source = AppUser;
            b.Mode = BindingMode.TwoWay;
            b.StringFormat = "({0})";
            PART_userNumber.SetBinding(TextBlock.TextProperty, b);

            b = new Binding("Photo");
            b.Source = AppUser;
            b.Converter = new ByteArrayToImageConverter();
            // The converter receives a pack URI of a packaged image as its parameter alongside the
            // photo bytes.
            b.ConverterParameter = "pack://application:,,,/QualaZo;component/Resources/PhoneCTI/Tabs/menu_contacts.png";
            b.Mode = BindingMode.TwoWay;
            PART_avatarImage.SetBinding(Image.SourceProperty, b);

            b = new Binding("CTIP2Connected");
            b.Source = this;
            b.Converter = new XmlStateToImageConverter();
            b.Mode = BindingMode.OneWay;
            PART_stateImage.SetBinding(Image.SourceProperty, b);

            // One Binding object is shared by three image targets, which WPF allows once the
            // binding is in use.
            b = new Binding("CTIP2Connected");
            b.Source = this;
            b.Converter = new XmlStateToImageConverter();
            b.Mode = BindingMode.OneWay;
            PART_stateImageA.SetBinding(Image.SourceProperty, b);
            PART_stateImageAP.SetBinding(Image.SourceProperty, b);
            PART_stateImageAP2.SetBinding(Image.SourceProperty, b);

            PART_userCommentPopup.KeyDown += PART_userCommentPopup_KeyDown;
            PART_userCommentPopup.Opened += PART_userCommentPopup_Opened;
            PART_userCommentPopup.Closed += PART_userCommentPopup_Closed;

            // The "2" images use converter parameter 0, unlike the other state images, so the
            // converter can return a different picture for the same code.
            b = new Binding("CTIP2Connected");
            b.Source = this;
            b.Converter = new XmlStateToImageConverter();
            b.ConverterParameter = 0;
            b.Mode = BindingMode.OneWay;
            PART_stateImage2.SetBinding(Image.SourceProperty, b);

            b = new Binding("CTIP2Connected");
            b.Source = this;
            b.Converter = new XmlStateToImageConverter();
            b.ConverterParameter = 0;
            b.Mode = BindingMode.OneWay;
            PART_stateImage2A.SetBinding(Image.SourceProperty, b);

            // The app-status icon depends on both AppState and IMState, so a change to either
            // re-evaluates it.
            MultiBinding m = new MultiBinding();
            m.Converter = new StatusToImageConverter();

            b = new Binding("AppState");
            b.Source = AppUser;
            b.Mode = BindingMode.TwoWay;
            m.Bindings.Add(b);

            b = new Binding("IMState");
            b.Source = AppUser;
            b.Mode = BindingMode.TwoWay;
            m.Bindings.Add(b);

            PART_AppStateImage.SetBinding(Image.SourceProperty, m);
            PART_AppStateImageA.SetBinding(Image.SourceProperty, m);

            // The SMS-status icon combines the user's contact, AppState and this control's
            // Connected flag; flipping Connected forces it to re-evaluate.
            MultiBinding m2 = new MultiBinding();
            m2.Converter = new StatusToSMSImageConverter();

            b = new Binding("GetAppUserContact");
            b.Source = AppUser;
            b.Mode = BindingMode.TwoWay;
            m2.Bindings.Add(b);

            b = new Binding("AppState");
            b.Source = AppUser;
            b.Mode = BindingMode.TwoWay;
            m2.Bindings.Add(b);

            b = new Binding("Connected");
            b.Source = this;
            b.Mode = BindingMode.OneWay;
            m2.Bindings.Add(b);

            PART_AppStateImages.SetBinding(Image.SourceProperty, m2);
            PART_AppStateImagesA.SetBinding(Image.SourceProperty, m2);

            PART_avatarImage.ToolTip = I18N._("User Avatar");
        }

        /// <summary>
        /// After the editor closes, this restores the empty-comment placeholder, unchecks the
        /// anchoring toggle and closes the templates menu.
        /// </summary>
        void PART_userCommentPopup_Closed(object sender, EventArgs e)
        {
            // focus removed from comment - set text to is empty 
            if (AppUser != null)
            {
                if (String.IsNullOrEmpty(AppUser.AppInfo))
                {
                    PART_tbl.Visibility = Visibility.Visible;
                }
            }

            if (PART_userCommentPopup.PlacementTarget is ToggleButton)
            {
                (PART_userCommentPopup.PlacementTarget as ToggleButton).IsChecked = false;
            }
            PART_TemplatesPopup_Closed(PART_TemplatesPopup, null);
        }

        /// <summary>
        /// Hides the placeholder while the editor is open so it does not show behind the text box.
        /// </summary>
        void PART_userCommentPopup_Opened(object sender, EventArgs e)
        {
            PART_tbl.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Escape behaves like Cancel: it ends edit mode and closes both popups without sending the
        /// text.
        /// </summary>
        void PART_userCommentPopup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (OnChangeState != null) OnChangeState(this, new DataEventArgs<bool>(false));
                PART_userCommentPopup.IsOpen = false;
                PART_TemplatesPopup_Closed(PART_TemplatesPopup, null);
            }
        }

        /// <summary>
        /// The file dialog is shown only when someone listens to OnChangeAvatarEvent; after a file
        /// is chosen the clicked Image shows it at once and listeners are notified with that Image
        /// as sender.
        /// </summary>
        void DoOnClickAvatar(Object sender, RoutedEventArgs e)
        {
            WinForms.OpenFileDialog ofd = new WinForms.OpenFileDialog();

            ofd.Title = I18N._("Choose Avatar File");
            ofd.Filter = I18N._("Image Files (*.bmp;*.jpg;*.gif;*.png)|*.BMP;*.JPG;*.GIF;*.PNG|All files (*.*)|*.*");
            if (OnChangeAvatarEvent != null)
            {
                if (ofd.ShowDialog() == WinForms.DialogResult.OK)
                {
                    (sender as Image).Source = new BitmapImage(new Uri(ofd.FileName));
                    OnChangeAvatarEvent(sender, new DataEventArgs<Boolean>(true));
                }
            }
        }

        /// <summary>
        /// Hover highlight for the comment area; DoOnMouseLeave puts the opacity back to 0.1.
        /// </summary>
        void DoOnMouseEnter(Object sender, RoutedEventArgs e)
        {
            PART_userCommentBorder.Opacity = 0.35;
        }

        void DoOnMouseLeave(Object sender, RoutedEventArgs e)
        {
            PART_userCommentBorder.Opacity = 0.1;
        }

        // Cancel Comment
        void CancelCommentClick(object sender, RoutedEventArgs e)
        {
            // Leaves edit mode and discards the typed text; the stored comment is untouched.
            if (OnChangeState != null) OnChangeState(this, new DataEventArgs<bool>(false));
            PART_userCommentPopup.IsOpen = false;
            PART_TemplatesPopup_Closed(PART_TemplatesPopup, null);
        }

        // Set Comment
        void SetCommentClick(object sender, RoutedEventArgs e)
        {

            // Closes the editor first, then sends the user Id and the typed text through
            // OnChangeUserStatus; the shown comment is only updated when AppUser later raises
            // AppInfo.
            if (OnChangeState != null) OnChangeState(this, new DataEventArgs<bool>(false));
            PART_userCommentPopup.IsOpen = false;
            PART_TemplatesPopup_Closed(PART_TemplatesPopup, null);
            if (OnChangeUserStatus != null && AppUser != null) OnChangeUserStatus(this, new DataEventMultiArgs<String, String>(AppUser.Id.ToString(), PART_userCommentEnterBox.Text));
        }

        public event EventHandler<DataEventArgs<Boolean>> OnChangeState;

        public event EventHandler<DataEventArgs<Boolean>> OnChangeAvatarEvent;

        public event EventHandler<DataEventMultiArgs<String, String>> OnChangeUserStatus;

        /// <summary>
        /// Only Parked shows the park button and starts watching its route; Connected and
        /// Outgoing_Procceding disable the button, EndCall re-enables it, and the remaining states
        /// change nothing.
        /// </summary>
        public void SetCallStateView(CallState callState, IRouteState routeState)
        {
            switch (callState.State)
            {
                case CallStates.Parked:
                    PART_ParkBtn.IsEnabled = true;
                    PART_ParkBtn.Visibility = Visibility.Visible;
                    parkedRouteState = routeState;
                    parkedRouteState.PropertyChanged += new PropertyChangedEventHandler(parkedRouteState_PropertyChanged);
                    break;
                case CallStates.Connected:
                    PART_ParkBtn.IsEnabled = false;
                    break;
                case CallStates.Outgoing_Procceding:
                    PART_ParkBtn.IsEnabled = false;
                    break;
                case CallStates.EndCall:
                    PART_ParkBtn.IsEnabled = true;
                    break;
                case CallStates.Outgoing_Alerting:
                    break;
                case CallStates.EndParkedCall:
                    break;
            }
        }

        /// <summary>
        /// Hides the park button once the parked route ends or connects; the handler is removed
        /// only on END_CALL, so after CONNECT it keeps listening.
        /// </summary>
        void parkedRouteState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((parkedRouteState.State == ECallState.END_CALL || parkedRouteState.State == ECallState.CONNECT) && parkedRouteState != null)
            {
                if (parkedRouteState.State == ECallState.END_CALL)
                {
                    parkedRouteState.PropertyChanged -= new PropertyChangedEventHandler(parkedRouteState_PropertyChanged);
                }
                PART_ParkBtn.Visibility = Visibility.Hidden;
            }
        }


        public event EventHandler OnSettingsEvent;

        public void PutData(IDisplayData data)
        {

        }

        /// <summary>
        /// The control itself is the WPF element callers host.
        /// </summary>
        public System.Windows.Controls.Control GetHandle()
        {
            return this;
        }

        public event EventHandler<DataEventArgs<Boolean>> OnSetVisibility;
        public void RestoreState() 
        {

        }

        public void LockState(Boolean block)
        {
        }

        public event EventHandler OnService;

        public event EventHandler OnNotification;

        /// <summary>
        /// Rebuilds the template menu each time the button is checked, so edits saved in the editor
        /// show on the next open; old item handlers are detached before the items are cleared.
        /// </summary>
        private void PART_TemplatesButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;
            if (tb != null)
            {
                if (tb.IsChecked != null)
                {
                    if ((bool)tb.IsChecked)
                    {
                        PART_TemplatesPopup.DataContext = tb.DataContext;
                        PART_TemplatesPopup.Placement = PlacementMode.Bottom;
                        PART_TemplatesPopup.PlacementTarget = tb;

                        if (PART_TemplateMenu.Items.Count > 0)
                        {
                            foreach (var item in PART_TemplateMenu.Items)
                            {
                                MenuItem mi = item as MenuItem;
                                if (mi != null)
                                {
                                    mi.Click -= MenuItem_Click;
                                }
                            }
                            PART_TemplateMenu.Items.Clear();
                        }

                        // When no templates are saved, four localized defaults are written and
                        // saved, so the first open always has entries.
                        if (String.IsNullOrEmpty(GalroliaSettings.Default.StatusTemplates))
                        {
                            GalroliaSettings.Default.StatusTemplates = I18N._("On vacation ") + "\n" +
                            I18N._("Out of the office ") + "\n" +
                            I18N._("On a meeting ") + "\n" +
                            I18N._("Don't disturb ");
                            GalroliaSettings.Default.Save();
                        }
                        // Splitting on both \r and \n leaves an empty entry for each \r\n pair;
                        // such entries are skipped below.
                        string[] lines = GalroliaSettings.Default.StatusTemplates.Split(new char[] { '\r', '\n' });
                        if (lines.Any())
                        {
                            foreach (var line in lines)
                            {
                                if (!String.IsNullOrEmpty(line))
                                {
                                    MenuItem mi = new MenuItem { Header = line };
                                    mi.Click += MenuItem_Click;
                                    PART_TemplateMenu.Items.Add(mi);
                                }
                            }
                        }

                        // The Closed handler is added on every open and removed inside
                        // PART_TemplatesPopup_Closed, so only one subscription is active at a
                        // time.
                        PART_TemplatesPopup.IsOpen = (tb.IsChecked != null) ? (bool)tb.IsChecked : false;

                        PART_TemplatesPopup.Closed += new EventHandler(PART_TemplatesPopup_Closed);
                    }
                }
            }
        }

        /// <summary>
        /// Also called directly with null args; it acts only when the popup is anchored to a
        /// ToggleButton, then moves the caret to the end of the comment and focuses it.
        /// </summary>
        void PART_TemplatesPopup_Closed(object sender, EventArgs e)
        {
            ToggleButton tb = (sender as Popup).PlacementTarget as ToggleButton;
            if (tb != null)
            {
                tb.IsChecked = false;
                // Removing a newly created delegate works because delegates compare equal by
                // target and method.
                PART_TemplatesPopup.Closed -= new EventHandler(PART_TemplatesPopup_Closed);
                PART_TemplatesPopup.IsOpen = false;
                PART_userCommentEnterBox.CaretIndex = PART_userCommentEnterBox.Text.Length;
                PART_userCommentEnterBox.Focus();
            }
        }

        /// <summary>
        /// Choosing a template replaces the whole comment text rather than inserting at the caret.
        /// </summary>
        void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi != null)
            {
                PART_userCommentEnterBox.Text = mi.Header.ToString();
                PART_TemplatesPopup_Closed(PART_TemplatesPopup, null);
            }
        }

        /// <summary>
        /// Closes the template menu and opens an editor with one text box per saved template, plus
        /// one blank box while there are fewer than 10.
        /// </summary>
        void EditButton_Click(object sender, RoutedEventArgs e)
        {
            PART_TemplatesPopup_Closed(PART_TemplatesPopup, null);
            PART_TemplatesEditPopup.DataContext = PART_TemplatesButton.DataContext;
            PART_TemplatesEditPopup.Placement = PlacementMode.Bottom;
            PART_TemplatesEditPopup.PlacementTarget = PART_TemplatesButton;

            if (PART_TemplatesStack.Children.Count > 0)
            {
                foreach (var item in PART_TemplatesStack.Children)
                {
                    TextBox tb = item as TextBox;
                    if (tb != null)
                    {
                        tb.GotFocus -= item_GotFocus;
                    }
                }
                PART_TemplatesStack.Children.Clear();
            }

            string[] lines = GalroliaSettings.Default.StatusTemplates.Split(new char[] { '\r', '\n' });

            if (lines.Any())
            {
                foreach (var line in lines)
                {
                    if (!String.IsNullOrEmpty(line))
                    {
                        AddTemplate(line);
                    }
                }
                if (PART_TemplatesStack.Children.Count < 10)
                {
                    AddTemplate(String.Empty);
                }
            }
            PART_TemplatesEditPopup.IsOpen = true;

            PART_TemplatesEditPopup.Closed += new EventHandler(PART_TemplatesEditPopup_Closed);
        }

        /// <summary>
        /// Each template box gets the same MaxLength as the comment box, so a saved template always
        /// fits in the comment when chosen.
        /// </summary>
        void AddTemplate(string line)
        {
            TextBox tb = new TextBox { Text = line };
            tb.Width = 200;
            tb.MaxLength = PART_userCommentEnterBox.MaxLength;
            tb.MaxLines = 1;
            tb.Margin = new Thickness(1);
            tb.GotFocus += new RoutedEventHandler(item_GotFocus);
            PART_TemplatesStack.Children.Add(tb);
        }


        /// <summary>
        /// Focusing the last box appends a fresh blank one, capped at 10 boxes: with 9 boxes,
        /// focusing the ninth adds a tenth, and focusing the tenth adds nothing.
        /// </summary>
        void item_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox el = sender as TextBox;
            if (el != null)
            {
                if (PART_TemplatesStack.Children.Count > 0)
                {
                    if (PART_TemplatesStack.Children.IndexOf(el) + 1 == PART_TemplatesStack.Children.Count)
                    {
                        if (PART_TemplatesStack.Children.Count < 10)
                        {
                            AddTemplate(String.Empty);
                        }
                    }

                }
            }
        }

        void PART_TemplatesEditPopup_Closed(object sender, EventArgs e)
        {
            ToggleButton tb = (sender as Popup).PlacementTarget as ToggleButton;
            if (tb != null)
            {
                tb.IsChecked = false;
                PART_TemplatesEditPopup.Closed -= new EventHandler(PART_TemplatesEditPopup_Closed);
                PART_TemplatesEditPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Joins the non-empty boxes, each followed by "\n", and saves; boxes "A", "" and "B" give
        /// "A\nB\n". With no boxes the stored templates are left as they were.
        /// </summary>
        void TemplateEditOKButton_Click(object sender, RoutedEventArgs e)
        {
            if (PART_TemplatesStack.Children.Count > 0)
            {
                GalroliaSettings.Default.StatusTemplates = String.Empty;
                foreach (var item in PART_TemplatesStack.Children)
                {
                    TextBox tb = item as TextBox;
                    if (tb != null)
                    {
                        if (!String.IsNullOrEmpty(tb.Text))
                        {
                            GalroliaSettings.Default.StatusTemplates += tb.Text + "\n";
                        }
                    }
                }
                GalroliaSettings.Default.Save();
            }
            PART_TemplatesEditPopup_Closed(PART_TemplatesEditPopup, null);
        }
        void TemplateEditCancelButton_Click(object sender, RoutedEventArgs e)
        {
            PART_TemplatesEditPopup_Closed(PART_TemplatesEditPopup, null);
        }

        /// <summary>
        /// Works from the sender, so any of the state checkboxes can share it: it checks only the
        /// clicked box, sends its upper-cased Tag through OnChangeAppStatus and writes the same
        /// value to AppUser.SetAppState; it does nothing while there is no user.
        /// </summary>
        void PART_StateSetNotLogged_Click(object sender, RoutedEventArgs e)
        {
            if (AppUser != null)
            {
                PART_StateSetAvailable.IsChecked = false;
                PART_StateSetBusy.IsChecked = false;
                PART_StateSetNotLogged.IsChecked = false;
                PART_StateSetUnvailable.IsChecked = false;
                PART_StateSetBRB.IsChecked = false;
                (sender as CheckBox).IsChecked = true;

                if (OnChangeAppStatus != null)
                    OnChangeAppStatus(this, new DataEventMultiArgs<String, String>(AppUser.Id.ToString(), (sender as CheckBox).Tag.ToString().ToUpper()));

                AppUser.SetAppState = (sender as CheckBox).Tag.ToString().ToUpper();
                PART_StatePopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the application's main window.
        /// </summary>
        private void PART_Close_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// Opens the state popup anchored at the checked toggle, using that toggle's DataContext.
        /// </summary>
        public void PART_AppStateImageBA_Checked(Object sender, RoutedEventArgs e)
        {
            PART_StatePopup.PlacementTarget = sender as UIElement;
            PART_StatePopup.DataContext = (sender as FrameworkElement).DataContext;
            PART_StatePopup.IsOpen = true;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PART_StatePopup.IsOpen = false;
        }

        /// <summary>
        /// Builds a $-delimited token: a counter gives "$" + number + selected unit value + "$" (15
        /// with "m" gives "$15m$"), a date gives its dd.MM.yyyy HH:mm form, and with neither option
        /// set the token is empty.
        /// </summary>
        private void InsertButtonClick(object sender, RoutedEventArgs e)
        {
            string param = String.Empty;
            if (PART_TimeStampCounterSet.IsChecked != null && (bool)PART_TimeStampCounterSet.IsChecked)
            {
                param = "$" + PART_TimeStampNumber.Value.ToString() + PART_TimeStampUnit.SelectedValue.ToString() + "$";
            }
            else if (PART_TimeStampDateSet.IsChecked != null && (bool)PART_TimeStampDateSet.IsChecked && PART_TimeStampDatePicker.Value != null)
            {
                param = "$" + PART_TimeStampDatePicker.Value.Value.ToString("dd.MM.yyyy HH:mm") + "$";
            }

            int caret = PART_userCommentEnterBox.SelectionStart;
            // Inserts the token at the caret and truncates the result to MaxLength: with MaxLength
            // 20, 16 characters and the caret at 16, "$15m$" makes 21 characters, cut to 20.
            PART_userCommentEnterBox.Text = new string(PART_userCommentEnterBox.Text.Insert(caret, param).Take(PART_userCommentEnterBox.MaxLength).ToArray());
            // The caret goes just after the inserted token, clamped to MaxLength; in the example
            // above that is min(21, 20) = 20.
            PART_userCommentEnterBox.SelectionStart = caret + param.Length > PART_userCommentEnterBox.MaxLength ? PART_userCommentEnterBox.MaxLength : caret + param.Length;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies bindings on CellsList and CommentsRefresh, which are plain properties rather
        /// than dependency properties.
        /// </summary>
        void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
