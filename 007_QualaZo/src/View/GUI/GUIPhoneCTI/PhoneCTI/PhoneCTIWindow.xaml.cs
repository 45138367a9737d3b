/*
 * Main window of the phone CTI client. It restores and saves its size and position through the
 * application settings, and it hosts child controls handed in through the Link methods. Menu
 * clicks and routed commands become public events that outside code handles. The constructor hooks
 * protocol and controller events and the command bindings; the Loaded handler does the wiring that
 * needs the visual tree, creates the help window and, in tray mode, hides itself at once. Closing
 * hides the window instead of closing it unless CloseWindow(true) set the kill flag; moves and
 * resizes save settings and reposition the help window.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using ManagedWinapi;
using QualaZo.Controller.Model;
using QualaZo.Main;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using SeldaRix.Data;
using System.Threading;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public partial class PhoneCTIWindow : SpecialWindow, ViewApi.IAppWindow, ViewApi.IWindow, ViewApi.IUIControl, ViewApi.IMainWindow, IGluedWindow, System.ComponentModel.INotifyPropertyChanged
    {
        #region events
        /// <summary>
        /// These events are raised from the menu, command and mouse handlers below, and outside
        /// subscribers do the actual work.
        /// </summary>
        public event EventHandler OnShowSettings;
        public event EventHandler OnGoToWeb;
        /// <summary>
        /// The payload is AppUser.Marker, read when synchronization is clicked.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnSynchronizeContacts;
        public event EventHandler OnAddContact;
        public event EventHandler OnAddGroup;
        public event EventHandler OnExpandGroup;
        public event EventHandler OnShowBook;
        public event EventHandler OnShowLines;
        /// <summary>
        /// The payload is "Text" or "Voice", depending on which localized menu header was clicked.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnStartConference;
        public event EventHandler OnKillWindow;
        /// <summary>
        /// The payload is true when the conference popup is closed and false when it is already
        /// open.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnCreateConference;
        public event EventHandler OnUpdate;
        public event EventHandler OnSendReportClick;
        public event EventHandler OnShowAboutWindow;
        /// <summary>
        /// restore call for system tray
        /// </summary>
        public event EventHandler OnRestoreWindow;
        #endregion events

        /// <summary>
        /// Created only in the Loaded handler, so ShowHideHelp, ShowMainWindow and
        /// UpdateHlpWndPosition rely on Loaded having run.
        /// </summary>
        private HelpWindow helpWindow = null;
        /// <summary>
        /// Created in the constructor and disposed in KillWindow.
        /// </summary>
        private ManagedWinapi.ClipboardNotifier ClipboardManager;

        public CallState CallState { get; set; }
        #region ISettingsContainer

        /// <summary>
        /// Backing field shared by the AppUser property and the GetAppUser/SetAppUser pair.
        /// SynchronizeContacts reads it, so it must be set before that menu is used.
        /// </summary>
        private AppUser appUser;
        public AppUser AppUser
        {
            get
            {
                return appUser;
            }
            set
            {
                appUser = value;
            }
        }
        public AppUser GetAppUser()
        {
            return AppUser;
        }
        public void SetAppUser(AppUser appUser)
        {
            this.AppUser = appUser;
        }
        #endregion ISettingsContainer

        private int lineWidth;

        /// <summary>
        /// PropertyChanged is raised only when the value actually differs, so assigning the same
        /// width does not refresh bindings.
        /// </summary>
        public int LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                if (lineWidth != value)
                {
                    lineWidth = value;
                    RaisePropertyChanged("LineWidth");
                }
            }
        }

        /// <summary>
        /// This is a dependency property, so XAML can bind to it. It defaults to false, is set from
        /// the protocol's full-synchronizing event, and is cleared when a connection is reported.
        /// </summary>
        public static readonly DependencyProperty FullSyncInProgressProperty =
                                    DependencyProperty.Register("FullSyncInProgress",
                         typeof(bool), typeof(PhoneCTIWindow), new PropertyMetadata(false));
        public bool FullSyncInProgress
        {
            get
            {
                return (bool)GetValue(FullSyncInProgressProperty);
            }
            set
            {
                SetValue(FullSyncInProgressProperty, value);
            }
        }

        /// <summary>
        /// Unlike the other forwarders, this one passes the original sender on instead of the
        /// window.
        /// </summary>
        private void DoOnSendReport(object sender, RoutedEventArgs e)
        {
            if(OnSendReportClick != null)
                OnSendReportClick(sender, new EventArgs());
        }
        /// <summary>
        /// позиция окна помощи относительно верхнего и правого краёв главного окна.
        /// </summary>
        private System.Windows.Point helpWndPositionOffset = new System.Windows.Point() { 
            X = 0,
            Y = 0
        };

        /// <summary>
        /// включен ли режим всплывающих подсказок
        /// </summary>
        private bool isHelpMode = false;
        /// <summary>
        /// Looked up by name in the Loaded handler. Its checked state mirrors the KeepOnTop setting
        /// and drives Topmost.
        /// </summary>
        private ToggleButton ScrollLockToggle;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public PhoneCTIWindow()
        {
            GC.KeepAlive(this);

            // Must run before any PART_ or Part_ element is touched, such as Part_LinesMenu
            // further down.
            this.InitializeComponent();

            // Wiring that needs the visual tree, the help window and the Closing interception is
            // deferred to Loaded.
            this.Loaded += new RoutedEventHandler(PhoneCTIWindow_Loaded);

            // This is a subscription to a static event, so the protocol class keeps a reference to
            // this window for as long as it stays subscribed.
            ProtocolCtip2.OnFullSynchronizing += new EventHandler<DataEventArgs<bool>>(ProtocolCtip2_OnFullSynchronizing);
            InitCommandsHook();

            // A stored value of -1000 or below means nothing was saved. In that case the width
            // keeps its XAML value here, whereas DoOnChangeSettings falls back to MinWidth.
            if (Properties.GalroliaSettings.Default.WindowSizeX > -1000)
                this.Width = Properties.GalroliaSettings.Default.WindowSizeX;
            if (Properties.GalroliaSettings.Default.WindowSizeY > -1000)
                this.Height = Properties.GalroliaSettings.Default.WindowSizeY;
            else this.Height = SystemParameters.PrimaryScreenHeight - 50;

            if (Properties.GalroliaSettings.Default.WindowPosX > -1000)
                this.Left = Properties.GalroliaSettings.Default.WindowPosX;
            else
            {
                // The default position is flush with the right screen edge, for example screen
                // 1920 and width 300 give Left 1620.
                this.Left = SystemParameters.PrimaryScreenWidth - this.Width;
            }
            if (Properties.GalroliaSettings.Default.WindowPosY > -1000)
                this.Top = Properties.GalroliaSettings.Default.WindowPosY;
            else
            {
                // The default position is centred vertically, for example (1080 / 2) - (1030 / 2)
                // gives Top 25.
                this.Top = SystemParameters.PrimaryScreenHeight/2 - this.Height/2;
            }

            ProtocolCtip2.OnHistoryNumber += new EventHandler<DataEventArgs<int?>>(ProtocolCtip2_OnHistoryNumber);
            // DoConnectedStateChange is one of two handlers on this event; Loaded adds
            // CTIController_OnConnectedChange as the second.
            CTIController.OnConnectedChange += new EventHandler<DataEventArgs<bool>>(DoConnectedStateChange);

            ClipboardManager = new ClipboardNotifier();
            ClipboardManager.ClipboardChanged += new EventHandler(ClipboardManager_ClipboardChanged);
            // The lines menu is shown only when App.LINES_ENABLED is set.
            Part_LinesMenu.Visibility = App.LINES_ENABLED ? Visibility.Visible : Visibility.Collapsed;

            // ProcessRenderMode is process-wide in WPF, so this forces software rendering for
            // every window of the application, not just this one.
            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;

            Properties.GalroliaSettings.Default.SettingChanging += new SettingChangingEventHandler(Default_SettingChanging);
            Properties.GalroliaSettings.Default.SettingsLoaded += new SettingsLoadedEventHandler(Default_SettingsLoaded);
        }

        void Default_SettingsLoaded(object sender, SettingsLoadedEventArgs e)
        {
           
        }

        void Default_SettingChanging(object sender, SettingChangingEventArgs e)
        {
           
        }
        

        private void TitleChange(bool val)
        {

        }
        public void LinkLinesUC(ActionTab.LinesUC ctrl)
        {
        }

        /// <summary>
        /// срабатывает при переходе в состояние "подключено/отключено"
        /// </summary>
        /// <param name="sender">объект, вызвавший событие</param>
        /// <param name="e">подробности события</param>
        private void DoConnectedStateChange(object sender, DataEventArgs<bool> e)
        {
            // The event may arrive off the UI thread, so the dependency property is set through
            // the dispatcher. Only a true value clears the sync flag; false leaves it as it is.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (e.Data)
                {
                    FullSyncInProgress = false;
                }
            }));
            
        }

        void ClipboardManager_ClipboardChanged(object sender, EventArgs e)
        {
            
        }

        void ProtocolCtip2_OnFullSynchronizing(object sender, DataEventArgs<bool> e)
        {
            // Sets the dependency property directly without the dispatcher, so this event has to
            // be raised on the window's thread.
            FullSyncInProgress = e.Data;
        }

        void ProtocolCtip2_OnHistoryNumber(object sender, DataEventArgs<int?> e)
        {
            
        }

        /// <summary>
        /// These menu forwarders replace the sender with the window and raise their event only when
        /// someone has subscribed.
        /// </summary>
        private void AddContact(object sender, RoutedEventArgs e)
        {
            if (OnAddContact != null)
                OnAddContact(this, EventArgs.Empty);
        }
        
        private void AddGroup(object sender, RoutedEventArgs e)
        {
            if (OnAddGroup != null)
                OnAddGroup(this, EventArgs.Empty);
        }

        private void ExpandGroups(object sender, RoutedEventArgs e)
        {
            if (OnExpandGroup != null)
                OnExpandGroup(this, EventArgs.Empty);
        }

        private void ShowBook(object sender, RoutedEventArgs e)
        {
            if (OnShowBook != null)
                OnShowBook(this, EventArgs.Empty);
        }
        private void ShowLines(object sender, RoutedEventArgs e)
        {
            if (OnShowLines != null)
                OnShowLines(this, EventArgs.Empty);
        }
        /// <summary>
        /// Sets the help text and switches the help mode on or off.
        /// </summary>
        public void ShowHideHelp(bool isShow, string text)
        {
            // Showing does not happen here: true only records help mode, and ShowMainWindow shows
            // the help window the next time the main window becomes visible. False hides it right
            // away.
            helpWindow.HelpText = text;
            isHelpMode = isShow;

            if (!isShow)
            {
                helpWindow.Hide();
            }

        }
        /// <summary>
        /// Re-applies the saved geometry with the same -1000 rule as the constructor. The
        /// difference is that an unsaved width becomes MinWidth.
        /// </summary>
        public void DoOnChangeSettings()
        {
            if (Properties.GalroliaSettings.Default.WindowSizeX > -1000)
                this.Width = Properties.GalroliaSettings.Default.WindowSizeX;
            else this.Width = this.MinWidth;
            
            if (Properties.GalroliaSettings.Default.WindowSizeY > -1000)
                this.Height = Properties.GalroliaSettings.Default.WindowSizeY;
            else this.Height = SystemParameters.PrimaryScreenHeight - 50;

            if (Properties.GalroliaSettings.Default.WindowPosX > -1000)
                this.Left = Properties.GalroliaSettings.Default.WindowPosX;
            else
            {
                this.Left = SystemParameters.PrimaryScreenWidth - this.Width;
            }
            if (Properties.GalroliaSettings.Default.WindowPosY > -1000)
                this.Top = Properties.GalroliaSettings.Default.WindowPosY;
            else
            {
                this.Top = SystemParameters.PrimaryScreenHeight / 2 - this.Height / 2;
            }

        }

        /// <summary>
        /// The last known position, used to work out how far the window moved since the previous
        /// LocationChanged.
        /// </summary>
        double dLastLeft = 0.0;
        double dLastTop = 0.0;
        private void DoLocationChanged(object sender, EventArgs e)
        {
            // if upper popup window is open, 
            //move it along with the main window
            if (PART_multipopup.IsOpen)
            {
                // Zero means no position has been recorded yet, so the first move leaves the popup
                // offsets alone. Example: a last Left of 100 and a new Left of 120 give a
                // HorizontalOffset of -20.
                if (dLastTop != 0.0 && dLastLeft != 0.0)
                {
                    PART_multipopup.HorizontalOffset = dLastLeft - this.Left;
                    PART_multipopup.VerticalOffset = dLastTop - this.Top;
                }
            }

            //save last position
            dLastLeft = this.Left;
            // Recorded after every move, even while the popup is closed.
            dLastTop = this.Top;
        }


        /// <summary>
        /// Set true at the end of Loaded, then updated with a 250 ms delay by the Activated and
        /// Deactivated handlers.
        /// </summary>
        public bool WasActivated = false;

        public bool GetWasActivated()
        {
            return WasActivated;
        }
        private void PhoneCTIWindow_Loaded(object sender, RoutedEventArgs e)
        {
            
            // The conference menu starts hidden; CTIController_OnConnectedChange shows it only
            // once a connection is reported.
            DoConnectedStateChange(this, new DataEventArgs<bool>(false));
            PART_PhoneConferenceMainMenu.Visibility = Visibility.Collapsed;

            // Closing is intercepted only from here on, so a close before Loaded goes through
            // normally.
            this.Closing += new System.ComponentModel.CancelEventHandler(PhoneCTIWindow_Closing);


            // Checked and Unchecked are attached before IsChecked is restored. A stored KeepOnTop
            // of true therefore also sets Topmost and saves.
            ScrollLockToggle = VisualChild.FindVisualChildByName<ToggleButton>(this, "PART_ScrollLockMain");
            if(ScrollLockToggle != null)
            {
                ScrollLockToggle.Checked += new RoutedEventHandler(ScrollLockToggle_Checked);
                ScrollLockToggle.Unchecked += new RoutedEventHandler(ScrollLockToggle_Unchecked);                
                ScrollLockToggle.IsChecked = Properties.GalroliaSettings.Default.KeepOnTop;
            }

            Grid MoveWindowAcivator= VisualChild.FindVisualChildByName<Grid>(this, "PART_MoveWindowAcivator");
            MoveWindowAcivator.Visibility = Visibility.Collapsed;

            PART_StateControl.MouseLeftButtonDown += new MouseButtonEventHandler(PART_StateControl_MouseLeftButtonDown);
            PART_StateControl.MouseLeave += new MouseEventHandler(PART_StateControl_MouseLeave);

            // Remembered so that MouseLeave can restore the resize mode that a drag turns off.
            prevMode = ResizeMode;

            this.Activated += new EventHandler(PhoneCTIWindow_Activated);
            this.Deactivated += new EventHandler(PhoneCTIWindow_Deactivated);
            this.LocationChanged += new EventHandler(PhoneCTIWindow_LocationChanged);
            this.SizeChanged += new SizeChangedEventHandler(PhoneCTIWindow_SizeChanged);

            PART_WindowBorder.MouseDoubleClick += new MouseButtonEventHandler(PART_WindowBorder_MouseDoubleClick);

            // Keeps the toggle and Topmost in line when KeepOnTop changes through the settings
            // object from elsewhere.
            Properties.GalroliaSettings.Default.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Default_PropertyChanged);
            

            helpWindow = new HelpWindow(this);
            // In tray mode the closing handler is called directly. Because kill is still false, it
            // raises OnRestoreWindow and hides the window, so the app starts without a visible
            // main window.
            if (Properties.GalroliaSettings.Default.KeepInTray)
            {
                // seems great for tray
                PhoneCTIWindow_Closing(this, new System.ComponentModel.CancelEventArgs());
            }

            WasActivated = true;

            // The second connection handler; it controls the visibility of the conference menu.
            CTIController.OnConnectedChange += new EventHandler<DataEventArgs<bool>>(CTIController_OnConnectedChange);
        }

        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "KeepOnTop" )
            {
                ScrollLockToggle.IsChecked = Properties.GalroliaSettings.Default.KeepOnTop;
                Topmost = Properties.GalroliaSettings.Default.KeepOnTop;
            }
        }

        private ResizeMode prevMode;
        private void PART_StateControl_MouseLeave(object sender, MouseEventArgs e)
        {
            ResizeMode = prevMode;
        }

        private void PART_StateControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Resizing is disabled while dragging by the state control. DragMove returns when the
            // button is released, and the old mode comes back only on MouseLeave.
            ResizeMode = ResizeMode.NoResize;
            DragMove();
        }
        /// <summary>
        /// срабатывает при переходе в состояние "подключено/отключено"
        /// </summary>
        /// <param name="sender">объект, вызвавший событие</param>
        /// <param name="e">подробности события</param>
        private void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    //hide top control if not connected
                    if (e.Data)
                    {
                        // The menu is hidden for PBX types containing "NCP" in any letter case,
                        // for example "ncp-x" becomes "NCP-X" and is hidden. Any exception, such
                        // as one from reading PBXType, is swallowed and leaves the visibility
                        // unchanged.
                        PART_PhoneConferenceMainMenu.Visibility = ProtocolCtip2.PBXType.ToUpper().Contains("NCP") ? Visibility.Collapsed : Visibility.Visible;
                    }
                    else
                    {
                        PART_PhoneConferenceMainMenu.Visibility = Visibility.Collapsed;
                    }
                }
                catch
                {
                }
            }));
        }

        private bool fullScreen = false;
        public bool FullScreen
        {
            get { return fullScreen; }
            // A plain flag with no behaviour attached in this class.
            set { fullScreen = value; }
        }


        void PhoneCTIWindow_Activated(object sender, EventArgs e)
        {
            // The flag is updated on a background thread after a 250 ms sleep and then through the
            // dispatcher. As a result, GetWasActivated keeps reporting the previous state for
            // about a quarter second after a focus change.
            new Thread(() =>
            {
                Thread.Sleep(250);
                try
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        WasActivated = true;
                    }));
                }
                catch { }
            }).Start();
            
        }

        void PhoneCTIWindow_Deactivated(object sender, EventArgs e)
        {new Thread(() =>
            {
                Thread.Sleep(250);
                try
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        WasActivated = false;
                    }));
                }
                catch { }
            }).Start();
            
        }

        private void ScrollLockToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            // Each toggle change writes KeepOnTop to disk at once and applies Topmost.
            Properties.GalroliaSettings.Default.KeepOnTop = false;
            Topmost = false;
            Properties.GalroliaSettings.Default.Save();
        }

        private void ScrollLockToggle_Checked(object sender, RoutedEventArgs e)
        {
            Properties.GalroliaSettings.Default.KeepOnTop = true;
            Topmost = true;
            Properties.GalroliaSettings.Default.Save();
        }

        private void PART_WindowBorder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A left double-click on the border only restores a maximized window; it never
            // maximizes one.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
            }
        }
        private void PhoneCTIWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each resize and each move during a drag writes all four geometry settings, saves
            // them, and then repositions the help window.
            SaveWindowSettings();
            UpdateHlpWndPosition();
        }

        private void PhoneCTIWindow_LocationChanged(object sender, EventArgs e)
        {
            SaveWindowSettings();
            UpdateHlpWndPosition();
        }

        private void showCAvatarsItem_Click(object sender, EventArgs e)
        {
            // Flips the setting in memory only; nothing here calls Save.
            Properties.GalroliaSettings.Default.ShowContactAvatar = !Properties.GalroliaSettings.Default.ShowContactAvatar;
        }

        private void GoToHelp(object sender, EventArgs e)
        {
            ShowHelp();
        }

        public void ShowHelp()
        {
            Process process = new Process();
            // The address is taken through the localization lookup, and UseShellExecute lets the
            // shell hand it to the registered handler.
            process.StartInfo.FileName = Galrolia.Localization.I18N._("http://wiki.example/index.php/PhoneCTI");
            process.StartInfo.UseShellExecute = true;
            process.Start();
        }

        /// <summary>
        /// Decides whether Closing is let through (true) or turned into a hide (false).
        /// </summary>
        private bool kill = false;
        private void PhoneCTIWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without the kill flag, closing raises OnRestoreWindow, hides the window and cancels
            // the close. UpdateLayout forces a layout pass on the hidden window.
            if (!kill)
            {
                if (OnRestoreWindow != null)
                    OnRestoreWindow(this, EventArgs.Empty);
                this.Hide();
                e.Cancel = true;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Toggles main windows visibility.
        /// </summary>
        public void ShowMainWindow()
        {
            // Acts as a toggle. A visible but inactive window is brought to the front, a visible
            // active window is hidden together with the help window, and a hidden window is shown,
            // along with the help window when help mode is on.
            if (IsVisible)
            {
                if (!IsActive)
                {
                    Show();
                    Activate();
                    Focus();
                }
                else
                {
                    Hide();
                    helpWindow.Hide();
                }
            }
            else
            {
                ShowWindow(false);
                if (isHelpMode)
                {
                    helpWindow.Show();
                }
            }
        }

        private void DoOnExitClick(object sender, RoutedEventArgs e)
        {
            KillWindow();
        }

        /// <summary>
        /// Shutdown preparation: dispose the clipboard notifier, save the geometry, wait for
        /// AppUser serialization, then raise OnKillWindow. The window itself is not closed here;
        /// CloseWindow(true) is the path that lets Close go through.
        /// </summary>
        public void KillWindow()
        {
            if (ClipboardManager != null)
                ClipboardManager.Dispose();

            SaveWindowSettings();

            // Spins on the calling thread until Serialization<AppUser>.Serializing turns false, so
            // OnKillWindow is raised only after serialization has finished.
            while (Serialization<AppUser>.Serializing) { }

            OnKillWindow(this, new EventArgs());
            
        }

        /// <summary>
        /// These values are read back by the constructor and by DoOnChangeSettings.
        /// </summary>
        private void SaveWindowSettings()
        {
            Properties.GalroliaSettings.Default.WindowSizeX = this.Width;
            Properties.GalroliaSettings.Default.WindowSizeY = this.Height;
            Properties.GalroliaSettings.Default.WindowPosX = this.Left;
            Properties.GalroliaSettings.Default.WindowPosY = this.Top;
            Properties.GalroliaSettings.Default.Save();
        }

        public void CloseWindow(bool kill)
        {
            // With false, the close is cancelled by the Closing handler and the window just hides.
            this.kill = kill;
            this.Close();
        }
        #region IMainWindow

        /// <summary>
        /// Maps straight to Show and Hide; unlike ShowMainWindow, it leaves the help window alone.
        /// </summary>
        public bool Visible
        {
            get
            {
                return IsVisible;
            }

            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// Shows main window.
        /// </summary>
        /// <param name="dialogMode">Do pokazywania okna w trybie dialogowym</param>
        public void ShowWindow(bool dialogMode)
        {
            try
            {
                if (dialogMode)
                {
                    // ShowDialog blocks until the window closes, so Activate after it runs only
                    // then. It throws on a window that is already shown, and the empty catch
                    // swallows that.
                    this.ShowDialog();
                }
                else
                {
                    this.Show();
                    this.Focus();
                }
                this.Activate();
            }
            catch {}
        }
        public void RestoreState()
        {
        }


        public void LockState(bool block)
        {

        }
        #endregion IMainWindow
        #region IInterface
        public System.Windows.Window GetWindow()
        {
            return this;
        }
        public void RegisterFormSettings(ViewApi.IAppSettings appSettings)
        {
        }
        #endregion IInterface

        public void LinkStateControl(ViewApi.IWPFControl ctrl)
        {
            // Both hosts are cleared before the control is added. A WPF element can have only one
            // parent, and clearing keeps it in exactly one host, chosen by IsPeldavexStyle.
            if (Properties.GalroliaSettings.Default.IsPeldavexStyle)
            {
                PART_StateControl.Children.Clear();
                PART_StateControlPeldavex.Children.Clear();
                PART_StateControlPeldavex.Children.Add(ctrl.GetHandle());
            }
            else
            {
                PART_StateControlPeldavex.Children.Clear();
                PART_StateControl.Children.Clear();
                PART_StateControl.Children.Add(ctrl.GetHandle());
            }
        }

        public void LinkFunctionTabControl(ViewApi.IWPFControl ctrl)
        {
        }

        public void LinkDisplayControl(ViewApi.IWPFControl ctrl)
        {
        }

        public void LinkActionTabControl(ViewApi.IWPFControl ctrl)
        {
            // Appends without clearing, so repeated calls add more controls.
            PART_ActionTabs.Children.Add(ctrl.GetHandle());
        }

        public void LinkServicesPanel(ViewApi.IWPFControl ctrl)
        {
        }

        public void LinkMultiControl(ViewApi.IWPFControl ctrl)
        {
            // The popup holds a single child, so each call replaces the previous control.
            PART_multipopup.Child = ctrl.GetHandle();
        }

        public void MultiVisibility(bool isVisible)
        {
            // While the popup is open, DoLocationChanged shifts it along with window moves.
            PART_multipopup.IsOpen = isVisible;
        }

        private void InitCommandsHook()
        {
            CommandBindings.Add(new CommandBinding(WPFCommands.ShowSettings, DoOnShowSettings));
            CommandBindings.Add(new CommandBinding(WPFCommands.CreateConference, DoOnCreateConferenceExecuted));
            CommandBindings.Add(new CommandBinding(WPFCommands.ShowAboutWindow, DoOnShowAboutWindow));
            // The CloseApp command takes the same KillWindow path as the Exit menu.
            CommandBindings.Add(new CommandBinding(WPFCommands.CloseApp, DoOnExitClick));

            // AddHandler without handledEventsToo only receives mouse-down events that no element
            // has already marked handled.
            AddHandler(MouseDownEvent, new MouseButtonEventHandler(DoOnMouseDown));
        }

        private void DoOnShowAboutWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // The ExecutedRoutedEventArgs are passed through as plain EventArgs.
            OnShowAboutWindow(sender, e);
        }

        /// <summary>
        /// Occurs when 'Settings' is executed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void DoOnShowSettings(object sender, ExecutedRoutedEventArgs e)
        {
            if (OnShowSettings != null)
            {
                OnShowSettings(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs on mouse down; opens the services page for elements tagged "GoToServices".
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void DoOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the element actually hit. A Tag on a parent does not match when a
            // child inside it was clicked.
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            if (element != null && element.Tag != null && element.Tag.Equals("GoToServices"))
            {
                Process process = new Process();
                string IpAddress = Properties.GalroliaSettings.Default.IpAddress;
                // Phone number and PIN are escaped so characters such as & or spaces cannot break
                // the query, and a null setting becomes an empty value.
                string Login = Uri.EscapeDataString(Properties.GalroliaSettings.Default.PhoneNumber ?? string.Empty);
                string Password = Uri.EscapeDataString(Properties.GalroliaSettings.Default.Pin ?? string.Empty);
                string Port = Properties.GalroliaSettings.Default.WebPort.ToString();
                // The address is built from the configured host, web port and the escaped
                // credentials, and is opened through the shell.
                process.StartInfo.FileName = "http://" + IpAddress + ":" + Port + "/webcti/settings_conf.php?auth_login=" + Login + "&auth_pass=" + Password;
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
        }

        private void DoOnCreateConferenceExecuted(object sender, RoutedEventArgs e)
        {
            if (OnCreateConference != null)
            {
                // Asks for the conference to be opened (true) when the popup is closed and closed
                // (false) when it is open.
                if(PART_multipopup.IsOpen == false)
                    OnCreateConference(this, new DataEventArgs<bool>(true));
                else OnCreateConference(this, new DataEventArgs<bool>(false));
            }
        }

        private void DoOnCostsClick(object sender, RoutedEventArgs e)
        {
            Process process = new Process();
            string IpAddress = Properties.GalroliaSettings.Default.IpAddress;
            string Login = Uri.EscapeDataString(Properties.GalroliaSettings.Default.PhoneNumber ?? string.Empty);
            string Password = Uri.EscapeDataString(Properties.GalroliaSettings.Default.Pin ?? string.Empty);
            string Port = Properties.GalroliaSettings.Default.WebPort.ToString();
            // Same construction as the services page, pointing at the costs page.
            process.StartInfo.FileName = "http://" + IpAddress + ":" + Port + "/webcti/costs.php?auth_login=" + Login + "&auth_pass=" + Password;
            process.StartInfo.UseShellExecute = true;
            process.Start();
        }
        /// <summary>
        /// Occurs when contacts synchronization is executed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void SynchronizeContacts(object sender, RoutedEventArgs e)
        {
            // Reads AppUser before checking for subscribers, so SetAppUser must already have been
            // called.
            string group = AppUser.Marker;
            if (OnSynchronizeContacts != null)
                OnSynchronizeContacts(this, new DataEventArgs<string>(group));
        }
        /// <summary>
        /// Occurs when exit is executed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void Exit(object sender, RoutedEventArgs e)
        {
            KillWindow();
        }

        /// <summary>
        /// Occurs when settings is executed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void SettingsClick(object sender, RoutedEventArgs e)
        {
            // DoOnShowSettings ignores its event arguments, so passing null is accepted.
            DoOnShowSettings(this, null);
        }

        


        /// <summary>
        /// Occurs when go to web is executed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void GoToWebCTI(object sender, RoutedEventArgs e)
        {
            if (OnGoToWeb != null)
            {
                OnGoToWeb(this, EventArgs.Empty);
            }
        }
        
        

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Inside this class, only LineWidth raises it.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Explicit IGluedWindow members that return the base window values.
        /// </summary>
        double QualaZo.View.GUI.GUIPhoneCTI.Special.IGluedWindow.Top
        {
            get
            {
                return base.Top;
            }
        }
        double QualaZo.View.GUI.GUIPhoneCTI.Special.IGluedWindow.ActualWidth
        {
            get
            {
                return base.ActualWidth;
            }
        }

        private void ConferenceClick(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            // Matching compares against the localized header text. A header that equals neither
            // translation raises nothing, and a null Header would throw on ToString.
            if (item != null && item.Header.ToString() == Galrolia.Localization.I18N._("Text Conference") )
            {
                if (OnStartConference != null)
                    OnStartConference(this, new DataEventArgs<string>("Text"));
            }
            if (item != null && item.Header.ToString() == Galrolia.Localization.I18N._("Phone Conference"))
            {
                if (OnStartConference != null)
                    OnStartConference(this, new DataEventArgs<string>("Voice"));
            }

          
        }

        private void UpdateClick(object sender, RoutedEventArgs e)
        {
            if (OnUpdate != null)
                OnUpdate(this, EventArgs.Empty);
        }


        /// <summary>
        /// The help window goes to the left of the main window when there is room, otherwise to its
        /// right with a 6-pixel gap. Example with help width 200 and zero offset: Left 150 is less
        /// than 200, so help Left is 150 + ActualWidth + 6; Left 500 gives help Left 300.
        /// </summary>
        public void UpdateHlpWndPosition()
        {
            

            // auto position help window
            if (this.Left < helpWindow.Width + helpWndPositionOffset.X)
                helpWindow.Left = this.Left + this.ActualWidth + helpWndPositionOffset.X + 6;
            else
                helpWindow.Left = this.Left - helpWindow.Width - helpWndPositionOffset.X;
            // The help window's top sits a third of the way down the main window, for example Top
            // 100 and ActualHeight 900 give 400.
            helpWindow.Top = this.Top + this.ActualHeight / 3 + helpWndPositionOffset.Y;

        }

        public void LinkMultimediaControl(ViewApi.IWPFControl ctrl)
        {
        }
    }
}
