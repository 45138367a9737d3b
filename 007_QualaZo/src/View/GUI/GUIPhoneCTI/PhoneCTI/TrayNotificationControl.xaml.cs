/*
 * Turns one window into the program's tray presence: it owns a notify icon, redraws that icon for
 * connection, phone state, unread messages and missed calls, and fades a popup in next to the
 * taskbar. Connection events from CTIController, synchronizing events from ProtocolCtip2 and
 * AppUser property changes all lead to DoConnectedStateChange or DoOnPhoneStateChange. Each redraw
 * loads a PNG resource into a 16x22 bitmap, may overlay the DND badge, and swaps the result into
 * the tray icon. Every redraw path and every animation timer shares TrayIconStream and
 * TrayIconImage and disposes them before loading the next image. Notify_SMS and Notify_History
 * decide which blink runs and what a left click opens. A one-second idle check counts down
 * per-feature inactivity budgets and raises the BRB, DND and forwarding events. The constructor
 * wires the notify icon, but the timers and bindings only exist once Loaded has run.
 */
#region Using directive

using ExtendedWindowsControls;
using Galrolia.Localization;
using QualaZo.Controller.Model;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data.History;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using QualaZo.Main;
using SeldaRix.Data;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.View.ViewApi;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Threading;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.UserStatus;


#endregion

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Interaction logic for TrayNotificationControl.xaml
    /// </summary>
    public partial class TrayNotificationControl : Window, ITrayPopup, ISmsPopupControl, IHistoryPopupControl, INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Gray frames cycled by IconTimer_Tick while disconnected. The trailing null is the end
        /// marker: the tick increments first and wraps to 0 on null, so the frames go 1, 2, 3, 0, 1
        /// after DoConnectedStateChange has shown frame 0.
        /// </summary>
        private string[] IconNames = new[] { "/QualaZo;component/Resources/PhoneCTI/appstreegray1.png", 
                                             "/QualaZo;component/Resources/PhoneCTI/appstreegray2.png", 
                                             "/QualaZo;component/Resources/PhoneCTI/appstreegray3.png",
                                             "/QualaZo;component/Resources/PhoneCTI/appstreegray4.png",
                                             null };

        /// <summary>
        /// Green frames cycled by GreenIconTimer_Tick during synchronization. The array length
        /// matches IconNames, which matters because both ticks advance the same IconNumber counter.
        /// </summary>
        private string[] GreenIconNames = new[] { "/QualaZo;component/Resources/PhoneCTI/appstreegreen1.png", 
                                                  "/QualaZo;component/Resources/PhoneCTI/appstreegreen2.png", 
                                                  "/QualaZo;component/Resources/PhoneCTI/appstreegreen3.png",
                                                  "/QualaZo;component/Resources/PhoneCTI/appstreegreen4.png",
                                                  null };

        /// <summary>
        /// Two frames plus a null end marker, so IconPhoneTimer_Tick alternates the index 1, 0, 1,
        /// 0 while the phone rings.
        /// </summary>
        private string[] PhoneIconNames = new[] { "/QualaZo;component/Resources/PhoneCTI/call.png", 
                                                  "/QualaZo;component/Resources/PhoneCTI/call.png",
                                                  null};

        /// <summary>
        /// A single frame followed by null gives a two-phase blink. IconHistoryTimer_Tick shows
        /// index 0 and steps to 1, then on the null slot it restores the phone-state icon or hands
        /// over to the SMS frame.
        /// </summary>
        private string[] IconHistoryNames = new[] { "/QualaZo;component/Resources/PhoneCTI/History/inx.ico", null };

        /// <summary>
        /// Same two-phase layout as the history frames, consumed by IconSMSTimer_Tick.
        /// </summary>
        private string[] IconSMSNames = new[] { "/QualaZo;component/Resources/PhoneCTI/mail.png", null };

        /// <summary>
        /// Indexed by casting a PhoneStateIconIndex value to int, so the order of these entries
        /// must stay aligned with the enum values below.
        /// </summary>
        private string[] IconPhoneStateNames = new[] { "/QualaZo;component/Resources/PhoneCTI/call.png", 
                                                       "/QualaZo;component/Resources/PhoneCTI/off.png", 
                                                       "/QualaZo;component/Resources/PhoneCTI/appstreegreen1.png", 
                                                       "/QualaZo;component/Resources/PhoneCTI/phoneCall.png",
                                                       "/QualaZo;component/Resources/PhoneCTI/call.png",
                                                       "/QualaZo;component/Resources/PhoneCTI/off.png",
                                                       "/QualaZo;component/Resources/PhoneCTI/sleep.png",
                                                       null };

        /// <summary>
        /// Badge that AddDNDIcon scales to 15x15 and draws over the current tray bitmap while
        /// AppUser.Dnd is true.
        /// </summary>
        private string IconDndName = "/QualaZo;component/Resources/Awizo/ContactStates/v3_dnd_red_16.ico";
        /// <summary>
        /// Minutes of idle time before BRB is requested; 0 turns the BRB check off. Loaded from
        /// settings in the constructor and refreshed by Default_PropertyChanged.
        /// </summary>
        private int BRBTime = 0;
                  
        /// <summary>
        /// Created in the Loaded handler, so they are null before then; StartRotating,
        /// StopRotating, StartBlinking and StopBlinking check for that.
        /// </summary>
        private System.Windows.Forms.Timer RotationTimer = null;
        private System.Windows.Forms.Timer BlinkTimer = null;
        /// <summary>
        /// Latches, one per feature, so each activation event is raised once per idle period and
        /// cleared again on the first active tick.
        /// </summary>
        private bool DndInactivityOn = false;
        private bool FwdInactivityOn = false;
        private bool FwdAllInactivityOn = false;
        private bool FwdOnBusyInactivityOn = false;
        private bool FwdNoAnswerInactivityOn = false;

        /// <summary>
        /// Latch for the BRB switch in CheckIdleTimer_Tick, so BRB and AVAILABLE requests are
        /// raised once per idle period and not on every tick.
        /// </summary>
        private bool InactivityOn = false;
        
        /// <summary>
        /// Created eagerly and disabled, unlike the other timers. IsMissedCallExist,
        /// DoOnHistoryStop and DoOnSMSStop can read Enabled before Loaded has attached the tick
        /// handlers.
        /// </summary>
        private System.Windows.Forms.Timer IconHistoryTimer = new System.Windows.Forms.Timer { Enabled = false, Interval = 455 };
        private System.Windows.Forms.Timer IconSMSTimer = new System.Windows.Forms.Timer { Enabled = false, Interval = 455 };

        /// <summary>
        /// Pending-notification flags. They select the blink logic, the popup panel chosen by
        /// CheckNotificationType, and the action taken by DoOnTrayClick.
        /// </summary>
        private bool Notify_SMS = false;
        private bool Notify_History = false;
        /// <summary>
        /// Copy of IsConnected taken after each connection change in DoConnectedStateChange.
        /// </summary>
        public bool ConnectState = false;

        /// <summary>
        /// Frame index shared by IconTimer_Tick and GreenIconTimer_Tick. DoConnectedStateChange
        /// stops the green timer when the gray one starts, so the two do not advance it together.
        /// </summary>
        private int IconNumber;
        private int RotationAngle;
        /// <summary>
        /// Toggled by BlinkTimer_Tick to choose which of the two state images is visible.
        /// </summary>
        private bool BlinkOrder;
        /// <summary>
        /// Set on the first mouse move over the tray icon and cleared on leave or fade-out, so only
        /// the first move of a hover touches popupDelayTimer.
        /// </summary>
        private bool isTrayIconMouseOver;
        private int IconHistoryNumber;
        private int IconSMSNumber;
        private int IconPhoneNumber;
        /// <summary>
        /// One-second hover delay before the non-dialog popup opens; created on demand in
        /// extendedNotifyIcon_MouseMove.
        /// </summary>
        private System.Windows.Forms.Timer popupDelayTimer;
        private System.Windows.Forms.Timer CheckIdleTimer;
        private System.Windows.Forms.Timer IconTimer;
        private System.Windows.Forms.Timer GreenIconTimer;
        private System.Windows.Forms.Timer IconPhoneTimer;

        /// <summary>
        /// Mirrors AppUser.HistoryNumber whenever that count is positive; zero is the default.
        /// </summary>
        public static readonly DependencyProperty HistoryNumberProperty =
          DependencyProperty.Register("HistoryNumber", typeof(int), typeof(TrayNotificationControl),
              new UIPropertyMetadata(0));

        /// <summary>
        /// Positions in IconPhoneStateNames. A new value needs a matching array slot at the same
        /// index.
        /// </summary>
        private enum PhoneStateIconIndex
        {
            Busy = 0,
            Broken = 1,
            Free = 2,
            Ring = 3,
            Call = 4,
            Off = 5,
            Sleep = 6,
            BRB = 7
        }

        #endregion


        #region private function
     
        /// <summary>
        /// Runs every 1000 ms from CheckIdleTimer. In the BRB part, the system idle time in ms is
        /// compared against BRBTime minutes; for example, BRBTime 5 gives 300000 ms. BRB is
        /// requested only when the current AppState is set and is not BRB, and only if the
        /// requested SetAppState is empty or AVAILABLE. The return to AVAILABLE happens on the
        /// first active tick, and only while the current state is BRB.
        /// </summary>
        private void CheckIdleTimer_Tick(object sender, EventArgs e)
        {
            if (BRBTime > 0)
            {
                if (IdleMonitor.GetIdleTime() > (uint)(BRBTime * 60000))
                {
                    if (!InactivityOn)
                    {
                        if (AppUser != null && !string.IsNullOrEmpty(AppUser.AppState) && AppUser.AppState != EAppState.BRB.ToString())
                        {
                            InactivityOn = true;
                            if (OnChangeBRBStatus != null && (string.IsNullOrEmpty(AppUser.SetAppState) || (!string.IsNullOrEmpty(AppUser.SetAppState) && AppUser.SetAppState.ToUpper() == EAppState.AVAILABLE.ToString())))
                            {
                                OnChangeBRBStatus(this, new DataEventMultiArgs<string, string>(AppUser.Id.ToString(), "BRB"));
                            }
                        }
                    }
                }
                else
                {
                    if (InactivityOn)
                    {
                        if (AppUser != null && (string.IsNullOrEmpty(AppUser.SetAppState) || (!string.IsNullOrEmpty(AppUser.SetAppState) && AppUser.SetAppState.ToUpper() == EAppState.AVAILABLE.ToString())) && AppUser.AppState == EAppState.BRB.ToString())
                        {
                            InactivityOn = false;
                            if (OnChangeBRBStatus != null && (string.IsNullOrEmpty(AppUser.SetAppState) || (!string.IsNullOrEmpty(AppUser.SetAppState) && AppUser.SetAppState.ToUpper() == EAppState.AVAILABLE.ToString())))
                            {
                                OnChangeBRBStatus(this, new DataEventMultiArgs<string, string>(AppUser.Id.ToString(), "AVAILABLE"));
                            }

                            if (OnBRBAvailable != null)
                            {
                                OnBRBAvailable(this, EventArgs.Empty);
                            }
                        }
                    }
                }
            }

            // Each feature below keeps a remaining budget in ms. Every tick with more than one
            // second of idle time removes 1000. Any tick with less reloads the full minutes*60000
            // and, if the feature was active, raises false. For example, DndInactivityTime 2
            // reloads 120000, so 120 consecutive idle ticks bring the budget to 0 and raise true
            // once.
            if (AppUser != null && AppUser.State != null)
            {
                #region DND
                // A time of 0 skips this block, so the budget is neither counted down nor
                // reloaded.
                if (DndInactivityTime > 0)
                {
                    if (IdleMonitor.GetIdleTime() > 1000)
                    {
                        if (!DndInactivityOn)
                        {
                            DndInactivityTimer = DndInactivityTimer - 1000;
                        }
                    }
                    else
                    {
                        DndInactivityTimer = DndInactivityTime * 60000;
                        if (DndInactivityOn)
                        {
                            DndInactivityOn = false;
                            if (OnDNDactivate != null)
                            {
                                OnDNDactivate(this, new DataEventArgs<bool>(false));
                            }
                        }
                    }
                }

                // Checked outside the idle branch so the event fires on the same tick the budget
                // crosses zero. The latch keeps later ticks, which no longer subtract, from
                // raising it again.
                if (!DndInactivityOn && DndInactivityTimer <= 0 && DndInactivityTime > 0)
                {
                    DndInactivityOn = true;
                    if (OnDNDactivate != null)
                    {
                        OnDNDactivate(this, new DataEventArgs<bool>(true));
                    }
                }
                #endregion

                #region FWD
                // Call-forwarding countdown, following the same subtract, reload and latch rules
                // as the DND block.
                if (FwdInactivityTime > 0)
                {
                    if (IdleMonitor.GetIdleTime() > 1000)
                    {
                        if (!FwdInactivityOn)
                        {
                            FwdInactivityTimer = FwdInactivityTimer - 1000;
                        }
                    }
                    else
                    {
                        FwdInactivityTimer = FwdInactivityTime * 60000;
                        if (FwdInactivityOn)
                        {
                            FwdInactivityOn = false;
                            if (OnFWDactivate != null)
                            {
                                OnFWDactivate(this, new DataEventArgs<bool>(false));
                            }
                        }
                    }
                }

                if (!FwdInactivityOn && FwdInactivityTimer <= 0 && FwdInactivityTime > 0)
                {
                    FwdInactivityOn = true;
                    if (OnFWDactivate != null)
                    {
                        OnFWDactivate(this, new DataEventArgs<bool>(true));
                    }
                }
                #endregion

                #region FwdAll
                // Forward-all countdown; same rules as above with its own budget and latch.
                if (FwdAllInactivityTime > 0)
                {
                    if (IdleMonitor.GetIdleTime() > 1000)
                    {
                        if (!FwdAllInactivityOn)
                        {
                            FwdAllInactivityTimer = FwdAllInactivityTimer - 1000;
                        }
                    }
                    else
                    {
                        FwdAllInactivityTimer = FwdAllInactivityTime * 60000;
                        if (FwdAllInactivityOn)
                        {
                            FwdAllInactivityOn = false;
                            if (OnFwdAllactivate != null)
                            {
                                OnFwdAllactivate(this, new DataEventArgs<bool>(false));
                            }
                        }
                    }
                }

                if (!FwdAllInactivityOn && FwdAllInactivityTimer <= 0 && FwdAllInactivityTime > 0)
                {
                    FwdAllInactivityOn = true;
                    if (OnFwdAllactivate != null)
                    {
                        OnFwdAllactivate(this, new DataEventArgs<bool>(true));
                    }
                }
                #endregion

                #region FwdOnBusy
                // Forward-on-busy countdown; same rules as above with its own budget and latch.
                if (FwdOnBusyInactivityTime > 0)
                {
                    if (IdleMonitor.GetIdleTime() > 1000)
                    {
                        if (!FwdOnBusyInactivityOn)
                        {
                            FwdOnBusyInactivityTimer = FwdOnBusyInactivityTimer - 1000;
                        }
                    }
                    else
                    {
                        FwdOnBusyInactivityTimer = FwdOnBusyInactivityTime * 60000;
                        if (FwdOnBusyInactivityOn)
                        {
                            FwdOnBusyInactivityOn = false;
                            if (OnFwdOnBusyactivate != null)
                            {
                                OnFwdOnBusyactivate(this, new DataEventArgs<bool>(false));
                            }
                        }
                    }
                }

                if (!FwdOnBusyInactivityOn && FwdOnBusyInactivityTimer <= 0 && FwdOnBusyInactivityTime > 0)
                {
                    FwdOnBusyInactivityOn = true;
                    if (OnFwdOnBusyactivate != null)
                    {
                        OnFwdOnBusyactivate(this, new DataEventArgs<bool>(true));
                    }
                }
                #endregion

                #region FwdNoAnswer
                // Forward-on-no-answer countdown; same rules as above with its own budget and
                // latch.
                if (FwdNoAnswerInactivityTime > 0)
                {
                    if (IdleMonitor.GetIdleTime() > 1000)
                    {
                        if (!FwdNoAnswerInactivityOn)
                        {
                            FwdNoAnswerInactivityTimer = FwdNoAnswerInactivityTimer - 1000;
                        }
                    }
                    else
                    {
                        FwdNoAnswerInactivityTimer = FwdNoAnswerInactivityTime * 60000;
                        if (FwdNoAnswerInactivityOn)
                        {
                            FwdNoAnswerInactivityOn = false;
                            if (OnFwdNoAnsweractivate != null)
                            {
                                OnFwdNoAnsweractivate(this, new DataEventArgs<bool>(false));
                            }
                        }
                    }
                }

                if (!FwdNoAnswerInactivityOn && FwdNoAnswerInactivityTimer <= 0 && FwdNoAnswerInactivityTime > 0)
                {
                    FwdNoAnswerInactivityOn = true;
                    if (OnFwdNoAnsweractivate != null)
                    {
                        OnFwdNoAnsweractivate(this, new DataEventArgs<bool>(true));
                    }
                }
                #endregion
            }
        }
       
        /// <summary>
        /// Can be reached from the synchronizing and connection handlers before Loaded has created
        /// the timer, hence the null check.
        /// </summary>
        private void StartRotating()
        {
            if (RotationTimer != null)
            {
                RotationTimer.Start();
            }
        }

        /// <summary>
        /// Resetting the RotateState angle leaves the state image upright instead of frozen at the
        /// angle of the last tick.
        /// </summary>
        private void StopRotating()
        {
            if (RotationTimer != null)
            {
                RotationTimer.Stop();
            }
            RotateState.Angle = 0;
        }

        /// <summary>
        /// Alternates every 300 ms between PART_stateImage2 and a second image. App.TypeOfIcons
        /// picks that second image: 1 selects PART_stateImage3, any other value selects
        /// PART_stateImage3N.
        /// </summary>
        private void BlinkTimer_Tick(object sender, EventArgs e)
        {
            BlinkOrder = !BlinkOrder;
            if (BlinkOrder)
            {
                PART_stateImage2.Visibility = Visibility.Visible;
                PART_stateImage3.Visibility = Visibility.Hidden;
                PART_stateImage3N.Visibility = Visibility.Hidden;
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
            }
        }

        /// <summary>
        /// Adds 3 degrees per 10 ms tick and wraps at 360, so one turn takes a nominal 120 ticks.
        /// The negated angle turns the image counter-clockwise.
        /// </summary>
        private void RotationTimer_Tick(object sender, EventArgs e)
        {
            RotationAngle += 3;
            if (RotationAngle >= 360)
            {
                RotationAngle = 0;
            }
            RotateState.Angle = -RotationAngle;
        }

        private void StartBlinking()
        {
            if (BlinkTimer != null)
            {
                BlinkTimer.Start();
            }
        }

        /// <summary>
        /// Besides stopping the timer, puts the images back to the first-phase layout so a stop
        /// between ticks never leaves the alternate image showing.
        /// </summary>
        private void StopBlinking()
        {
            if (BlinkTimer != null)
            {
                BlinkTimer.Stop();
            }
            BlinkOrder = false;
            PART_stateImage2.Visibility = Visibility.Visible;
            PART_stateImage3.Visibility = Visibility.Hidden;
            PART_stateImage3N.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// In dialog mode the popup goes to the fixed corner from DefWndPosition. Otherwise it is
        /// centered on the cursor along the taskbar and pushed against the taskbar edge. For
        /// example, with a bottom taskbar, cursor X 1500 and ActualWidth 300, Left becomes 1350. It
        /// depends on ActualWidth and ActualHeight, which is why SizeChanged calls it again.
        /// </summary>
        private void InitPosition()
        {
            if (IsDialogMode)
            {
                Left = DefWndPosition.X;
                Top = DefWndPosition.Y;
            }
            else
            {
                var pos = System.Windows.Forms.Cursor.Position;
                switch (PhoneCTITrayNotificationController.TaskBarLocation)
                {
                    case TaskbarPosition.Top:
                        Left = pos.X - ActualWidth / 2;
                        Top = PhoneCTITrayNotificationController.TaskBarSize.Height;
                        break;
                    case TaskbarPosition.Bottom:
                        Left = pos.X - ActualWidth / 2;
                        Top = DefWndPosition.Y;
                        break;
                    case TaskbarPosition.Left:
                        Left = PhoneCTITrayNotificationController.TaskBarSize.Width;
                        Top = pos.Y - ActualHeight / 2;
                        break;
                    case TaskbarPosition.Right:
                        Left = DefWndPosition.X;
                        Top = pos.Y - ActualHeight / 2;
                        break;
                }
            }
        }
     
        /// <summary>
        /// Follows settings changes. A new SmsNotificationTime is applied only when positive,
        /// because a WinForms Timer rejects an Interval below 1.
        /// </summary>
        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SmsNotificationTime":
                    if (ShowingInterval > 0)
                    {
                        showingTimer.Interval = ShowingInterval;
                    }
                    break;
                case "BRBTimer":
                    BRBTime = GalroliaSettings.Default.BRBTimer;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A click released on the popup itself closes it and then acts like a left click on the
        /// tray icon.
        /// </summary>
        private void TrayNotificationControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CloseWindow();
            DoOnTrayClick(MouseButtons.Left);
        }

        private void PART_StateIcon_Click(object sender, RoutedEventArgs e)
        {
            DoOnTrayClick(MouseButtons.Left);
        }

        /// <summary>
        /// Builds the runtime parts that need the loaded window: the auto-close timer, the context
        /// menu hook, rotation (10 ms), blink (300 ms) and the idle check (1000 ms, started at
        /// once). It also attaches the 455 ms blink handlers and the state image bindings. Rotation
        /// starts here, so the state image spins until a connection or phone-state event stops it.
        /// </summary>
        private void TrayNotificationControl_Loaded(object sender, RoutedEventArgs e)
        {
            showingTimer = new System.Windows.Forms.Timer();
            if (ShowingInterval > 0)
            {
                showingTimer.Interval = ShowingInterval;
            }
            showingTimer.Tick += new EventHandler(showingTimer_Tick);

            CreateContextMenu();

            RotationTimer = new System.Windows.Forms.Timer();
            RotationTimer.Interval = 10;
            RotationTimer.Tick += new EventHandler(RotationTimer_Tick);

            BlinkTimer = new System.Windows.Forms.Timer();
            BlinkTimer.Interval = 300;
            BlinkTimer.Tick += new EventHandler(BlinkTimer_Tick);

            CheckIdleTimer = new System.Windows.Forms.Timer();
            CheckIdleTimer.Interval = 1000;
            CheckIdleTimer.Tick += new EventHandler(CheckIdleTimer_Tick);
            CheckIdleTimer.Start();
            IconHistoryTimer.Tick += IconHistoryTimer_Tick;
            IconSMSTimer.Tick += IconSMSTimer_Tick;

            CreateUserStateIcon();

            StartRotating();
            // Hooked last, so repositioning on resize only begins once the timers and bindings it
            // may interact with exist.
            this.SizeChanged += new SizeChangedEventHandler(TrayNotificationControl_SizeChanged);
        }

        private void TrayNotificationControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            InitPosition();
        }

        /// <summary>
        /// Binds both state images to CTIP2Connected through XmlStateToImageConverter; the second
        /// binding passes 0 as the converter parameter. The application-state image takes AppUser's
        /// AppState and IMState through StatusToImageConverter. It is called again from the AppUser
        /// setter, and SetBinding then replaces the earlier bindings with ones that point at the
        /// new user.
        /// </summary>
        private void CreateUserStateIcon()
        {
            var bind = new System.Windows.Data.Binding("CTIP2Connected");
            bind.Source = this;
            bind.Converter = new XmlStateToImageConverter();
            bind.Mode = System.Windows.Data.BindingMode.OneWay;
            PART_stateImage.SetBinding(System.Windows.Controls.Image.SourceProperty, bind);

            bind = new System.Windows.Data.Binding("CTIP2Connected");
            bind.Source = this;
            bind.Converter = new XmlStateToImageConverter();
            bind.ConverterParameter = 0;
            bind.Mode = System.Windows.Data.BindingMode.OneWay;
            PART_stateImage2.SetBinding(System.Windows.Controls.Image.SourceProperty, bind);

            var mbind = new System.Windows.Data.MultiBinding();
            mbind.Converter = new StatusToImageConverter();
            bind = new System.Windows.Data.Binding("AppState");
            bind.Source = AppUser;
            bind.Mode = System.Windows.Data.BindingMode.TwoWay;
            mbind.Bindings.Add(bind);
            bind = new System.Windows.Data.Binding("IMState");
            bind.Source = AppUser;
            bind.Mode = System.Windows.Data.BindingMode.TwoWay;
            mbind.Bindings.Add(bind);
            PART_AppStateImage.SetBinding(System.Windows.Controls.Image.SourceProperty, mbind);
        }

        /// <summary>
        /// Fires after ShowingInterval ms and closes the popup.
        /// </summary>
        private void showingTimer_Tick(object sender, EventArgs e)
        {
            CloseWindow();
        }
        
        /// <summary>
        /// The WinForms strip stays empty. Its Opening and Closing handlers both cancel and instead
        /// open or close the WPF ContextMenu, so a right click on the tray icon shows the WPF menu.
        /// </summary>
        private void CreateContextMenu()
        {
            TrayNotify.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            TrayNotify.ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(menu_Opening);
            TrayNotify.ContextMenuStrip.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(menu_Closing);
        }

        /// <summary>
        /// Disposes the icon image and hides and disposes the notify icon, so it leaves the tray.
        /// Nothing happens when no icon image has been set.
        /// </summary>
        public void DisposeIcon()
        {
            if (TrayNotify != null && TrayNotify.Icon != null)
            {
                TrayNotify.Icon.Dispose();
                TrayNotify.Visible = false;
                TrayNotify.Dispose();
            }
        }

        private void menu_Closing(object sender, System.Windows.Forms.ToolStripDropDownClosingEventArgs e)
        {
            ContextMenu.Visibility = Visibility.Hidden;
            ContextMenu.IsOpen = false;
            e.Cancel = true;
        }

        private void menu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenu.Visibility = Visibility.Visible;
            ContextMenu.IsOpen = true;
            e.Cancel = true;
        }

        /// <summary>
        /// Forwards the menu item's Tag string to OnMenuItemClick; the "exit" tag runs CleanUp
        /// first. The item's Tag must be set, since it is converted to a string.
        /// </summary>
        private void menuItem_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as System.Windows.Controls.MenuItem;
            if (OnMenuItemClick != null && item != null)
            {
                if (item.Tag.ToString() == "exit")
                {
                    CleanUp();
                }
                OnMenuItemClick(sender, new DataEventArgs<string>(item.Tag.ToString()));
            }
        }

        private void CleanUp()
        {
        }

        /// <summary>
        /// Passes the live message collection to the handler and then clears it. A handler that
        /// keeps the items must copy them during the call.
        /// </summary>
        private void ShowCallWindow()
        {
            if (OnShowCallWindow != null)
            {
                OnShowCallWindow(this, new DataEventMultiArgs<ObservableCollection<SmsLogItem>, int>(ObjectsCollection, 0));
            }
            ObjectsCollection.Clear();
        }

        /// <summary>
        /// true means synchronization has started: code 2 is set for the bound images, the spinner
        /// runs, and the green frames start cycling. false stops the green frames and sets the code
        /// to 0 or 1 from IsConnected. When connected, rotation stops and the phone-state icon is
        /// redrawn; when not, the spinner keeps turning and blinking stops.
        /// </summary>
        private void ProtocolCtip2_OnSynchronizing(object sender, DataEventArgs<bool> e)
        {
            bool value = e.Data;
            if (value)
            {
                CTIP2Connected = 2;
                StartRotating();
                if (GreenIconTimer == null)
                {
                    IconNumber = 0;
                    GreenIconTimer = new System.Windows.Forms.Timer();
                    GreenIconTimer.Interval = 300;
                    GreenIconTimer.Tick += new System.EventHandler(GreenIconTimer_Tick);
                }
                if (GreenIconTimer != null)
                {
                    GreenIconTimer.Start();
                }
            }
            else
            {
                if (GreenIconTimer != null)
                {
                    GreenIconTimer.Stop();
                }
                CTIP2Connected = Convert.ToInt32(IsConnected);
                if (Convert.ToBoolean(CTIP2Connected))
                {
                    StopRotating();
                    DoOnPhoneStateChange();
                }
                else
                {
                    StartRotating();
                    StopBlinking();
                }
            }
        }

        /// <summary>
        /// Marks every listed message as read and asks the owner to persist that. It then ends the
        /// message notification if nothing unread remains, and closes the popup.
        /// </summary>
        private void PART_Close_Click(object sender, RoutedEventArgs e)
        {
            if (ObjectsCollection != null)
            {
                foreach (var item in ObjectsCollection)
                {
                    item.IsUnread = false;
                }
                if (OnSaveDatabase != null)
                {
                    OnSaveDatabase(this, EventArgs.Empty);
                }
                if (ObjectsCollection.Where(i => i.IsUnread).Count() == 0)
                {
                    DoOnSMSStop();
                }
            }
            CloseWindow();
            showingTimer.Stop();
        }

        /// <summary>
        /// The close request is cancelled and the popup only fades out, so the same window instance
        /// lives for the whole session.
        /// </summary>
        private void TrayNotificationControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CloseWindow();
            e.Cancel = true;
        }

        /// <summary>
        /// Missed calls take priority over messages; with neither pending the user-info panel is
        /// shown. For example, both flags set gives CALL_HISTORY.
        /// </summary>
        private ETrayNotificationType CheckNotificationType()
        {
            var ret = ETrayNotificationType.USER_INFO;
            if (Notify_History)
            {
                ret = ETrayNotificationType.CALL_HISTORY;
            }
            else if (Notify_SMS)
            {
                ret = ETrayNotificationType.NEW_MESSAGE;
            }

            return ret;
        }

        /// <summary>
        /// Only outside dialog mode, and only on the first move of a hover, does this restart the
        /// one-second delay that ends in popupDelayTimer_Tick. A newly created timer is left
        /// stopped.
        /// </summary>
        private void extendedNotifyIcon_MouseMove()
        {
            if (!IsDialogMode && !isTrayIconMouseOver)
            {
                if (popupDelayTimer != null)
                {
                    try
                    {
                        popupDelayTimer.Restart();
                    }
                    catch { }
                }
                else
                {
                    popupDelayTimer = new System.Windows.Forms.Timer();
                    popupDelayTimer.Stop();
                    popupDelayTimer.Tick += new EventHandler(popupDelayTimer_Tick);
                    popupDelayTimer.Interval = 1000;
                }
            }
            isTrayIconMouseOver = true;
        }

        /// <summary>
        /// Clearing the flag lets the next hover restart the popup delay.
        /// </summary>
        private void extendedNotifyIcon_MouseLeave()
        {
            isTrayIconMouseOver = false;
            CloseWindow();
        }

        /// <summary>
        /// Only opens the history when a missed-call notice is pending.
        /// </summary>
        private void DoOnHistoryTrayClick()
        {
            if (Notify_History)
            {
                ShowHistory();
            }
        }

        public void ShowHistory()
        {
            if (OnHistoryTrayClick != null)
            {
                OnHistoryTrayClick(this, EventArgs.Empty);
            }
        }
        
        public void ShowAbout()
        {
            if (OnShowAboutClick != null)
            {
                OnShowAboutClick(this, EventArgs.Empty);
            }
        }

        public void ShowBook()
        {
            if (OnShowBookClick != null)
            {
                OnShowBookClick(this, EventArgs.Empty);
            }
        }

        public void ShowPhone()
        {
            if (OnShowPhoneClick != null)
            {
                OnShowPhoneClick(this, EventArgs.Empty);
            }
        }

        public void ShowContacts()
        {
            if (OnShowContactsClick != null)
            {
                OnShowContactsClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the contacts request first and then the conference request with the given type,
        /// so a handler of the second can expect the contacts view to have been asked for already.
        /// </summary>
        public void ShowConference(string type)
        {
            if (OnShowContactsClick != null)
            {
                OnShowContactsClick(this, EventArgs.Empty);
            }
            if (OnShowConferenceClick != null)
            {
                OnShowConferenceClick(this, new DataEventArgs<string>(type));
            }
        }

        public void ShowHelp()
        {
            if (OnShowHelpClick != null)
            {
                OnShowHelpClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises OnSMSTrayClick only while a message notification is pending.
        /// </summary>
        private void DoOnSMSTrayClick()
        {
            if (Notify_SMS)
            {
                if (OnSMSTrayClick != null)
                {
                    OnSMSTrayClick(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Keeps the popup open while the pointer is over it: the tray icon's pending leave event
        /// is suppressed and a running fade-out is halted.
        /// </summary>
        private void TrayNotificationControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            extendedNotifyIcon.StopMouseLeaveEventFromFiring();
            gridFadeOutStoryBoard.Stop();
        }

        /// <summary>
        /// The popup closes on leave only when no messages are listed. With messages it stays until
        /// the close button, the auto-close timer or a tray click.
        /// </summary>
        private void TrayNotificationControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ObjectsCollection != null && ObjectsCollection.Count == 0)
            {
                CloseWindow();
            }
        }
        #endregion

        #region public const

        /// <summary>
        /// Setting in seconds turned into ms; for example, 8 gives 8000. Callers check it for &gt;
        /// 0 before touching showingTimer, so 0 turns off auto-close.
        /// </summary>
        private int ShowingInterval
        {
            get
            {
                return GalroliaSettings.Default.SmsNotificationTime * 1000;
            }
        }
        #endregion

        #region public field
        /// <summary>
        /// Messages shown in the popup, newest first, as arranged by Add. Cleared after
        /// ShowCallWindow hands it out.
        /// </summary>
        public ObservableCollection<SmsLogItem> ObjectsCollection { get; private set; }
        public bool IsCallWindVisible { get; set; }
        /// <summary>
        /// Remaining inactivity budgets in ms, counted down by CheckIdleTimer_Tick and reloaded on
        /// activity or by CheckOnPhoneStateChange.
        /// </summary>
        public int FwdInactivityTimer { get; set; }
        public int FwdAllInactivityTimer { get; set; }
        public int FwdOnBusyInactivityTimer { get; set; }
        public int FwdNoAnswerInactivityTimer { get; set; }
        public int DndInactivityTimer { get; set; }
        /// <summary>
        /// Inactivity limits in minutes; 0 turns the matching countdown off.
        /// </summary>
        public int FwdInactivityTime { get; set; }
        public int FwdAllInactivityTime { get; set; }
        public int FwdOnBusyInactivityTime { get; set; }
        public int FwdNoAnswerInactivityTime { get; set; }
        public int DndInactivityTime { get; set; }
        /// <summary>
        /// Visibility of other windows, supplied by the owner and read by DoOnTrayClick to decide
        /// what a click should reveal.
        /// </summary>
        public bool IsDisplayWndVisible { get; set; }
        public bool IsMainWindowVisible { get; set; }

        public int HistoryNumber
        {
            get { return (int)GetValue(HistoryNumberProperty); }
            set { SetValue(HistoryNumberProperty, value); }
        }
        #endregion

        #region ITrayPopup

        public event EventHandler<DataEventMultiArgs<ObservableCollection<SmsLogItem>, int>> OnShowCallWindow;
        public event EventHandler<DataEventArgs<string>> OnMenuItemClick;
        public event EventHandler OnSMSTrayClick;
        public event EventHandler OnSaveDatabase;
        public event EventHandler OnBRBAvailable;
        public event EventHandler OnHistoryTrayClick;
        public event EventHandler OnShowAboutClick;
        public event EventHandler OnShowBookClick;
        public event EventHandler OnShowContactsClick;
        public event EventHandler<DataEventArgs<string>> OnShowConferenceClick;
        public event EventHandler OnShowHelpClick;
        public event EventHandler OnShowPhoneClick;
        public event EventHandler<DataEventMultiArgs<string, string>> OnChangeBRBStatus;
        public event EventHandler<DataEventArgs<bool>> OnDNDactivate;
        public event EventHandler<DataEventArgs<bool>> OnFWDactivate;
        public event EventHandler<DataEventArgs<bool>> OnFwdAllactivate;
        public event EventHandler<DataEventArgs<bool>> OnFwdOnBusyactivate;
        public event EventHandler<DataEventArgs<bool>> OnFwdNoAnsweractivate;
        
        public event EventHandler<DataEventArgs<bool>> OnTrayClick;
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility { add { } remove { } }

        /// <summary>
        /// Collapses all three panels and then shows the one for the new value. The user-info and
        /// missed-call panels stay hidden in dialog mode; the new-message panel is shown in either
        /// mode.
        /// </summary>
        public ETrayNotificationType NotificationType
        {
            get
            {
                return notificationType;
            }
            set
            {
                notificationType = value;
                PART_UserInfoGrid.Visibility = System.Windows.Visibility.Collapsed;
                PART_NewMesageGrid.Visibility = System.Windows.Visibility.Collapsed;
                PART_MissedCallsGrid.Visibility = System.Windows.Visibility.Collapsed;
                switch (value)
                {
                    case ETrayNotificationType.USER_INFO:
                        if (!IsDialogMode)
                        {
                            PART_UserInfoGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        break;
                    case ETrayNotificationType.NEW_MESSAGE:
                        PART_NewMesageGrid.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case ETrayNotificationType.CALL_HISTORY:
                        if (!IsDialogMode)
                        {
                            PART_MissedCallsGrid.Visibility = System.Windows.Visibility.Visible;
                        }
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Set true by ShowWindow and false when the fade-out completes.
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }

        #endregion
         
        #region field

        /// <summary>
        /// Integer code bound through XmlStateToImageConverter to the state images. It is written
        /// by the synchronizing, connection and phone-state paths, and the converter turns each
        /// value into an image.
        /// </summary>
        public int CTIP2Connected
        {
            get { return (int)GetValue(CTIP2ConnectedProperty); }
            set { SetValue(CTIP2ConnectedProperty, value); }
        }
        public static DependencyProperty CTIP2ConnectedProperty =
            DependencyProperty.Register("CTIP2Connected", typeof(int),
              typeof(TrayNotificationControl), new PropertyMetadata(0));

        /// <summary>
        /// Newest message, set by Add when the item ends up in the list.
        /// </summary>
        public SmsLogItem SmsLogItem
        {
            get { return GetValue(SmsLogItemProperty) as SmsLogItem; }
            set { SetValue(SmsLogItemProperty, value); ;}
        }
        public static DependencyProperty SmsLogItemProperty =
            DependencyProperty.Register("SmsLogItem", typeof(SmsLogItem), typeof(TrayNotificationControl));

        /// <summary>
        /// The extra work runs only when this CLR setter is called; a value supplied through a
        /// binding or a direct SetValue skips it. For a non-null user it tries to draw the DND
        /// badge, with failures swallowed, rebuilds the state bindings and starts listening to the
        /// user's property changes.
        /// </summary>
        public AppUser AppUser
        {
            get { return GetValue(AppUserProperty) as AppUser; }
            set
            {
                SetValue(AppUserProperty, value);
                if (value != null)
                {
                    try
                    {
                        AddDNDIcon();
                    }
                    catch
                    {
                    }
                    AddAppStateIcon();
                    CreateUserStateIcon();
                    AppUser.PropertyChanged += AppUser_PropertyChanged;
                }
            }
        }

        public static DependencyProperty AppUserProperty =
            DependencyProperty.Register("AppUser", typeof(AppUser), typeof(TrayNotificationControl));

        /// <summary>
        /// Corner of the primary screen beside the taskbar. For example, with a bottom taskbar 40
        /// high, a 1920x1080 screen and a 300x200 window, the result is (1620, 840).
        /// </summary>
        private System.Windows.Point DefWndPosition
        {
            get
            {
                double x = 0;
                double y = 0;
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
                }
                return new System.Windows.Point(x, y);
            }
        }

        /// <summary>
        /// The WinForms NotifyIcon wrapped by extendedNotifyIcon; every redraw path assigns its
        /// Icon through this.
        /// </summary>
        private NotifyIcon TrayNotify
        {
            get { return extendedNotifyIcon.targetNotifyIcon; }
            set { extendedNotifyIcon.targetNotifyIcon = value; }
        }
        /// <summary>
        /// True while the missed-call blink timer runs.
        /// </summary>
        private bool IsMissedCallExist { get { return IconHistoryTimer.Enabled; } }
        /// <summary>
        /// Parses AppUser.State into the enum; a null or undefined name yields FREE, so the result
        /// is never null. AppUser itself must be set, or reading State throws.
        /// </summary>
        private ESubscriberState? PhoneState
        {
            get { return AppUser.State != null && Enum.IsDefined(typeof(ESubscriberState), AppUser.State) ? (ESubscriberState?)Enum.Parse((typeof(ESubscriberState?)).GetUnderlyingTypeIfNullable(), AppUser.State) : ESubscriberState.FREE; }
        }
        /// <summary>
        /// True after ShowWindow(true). Chooses the fixed-corner position and the auto-close
        /// behavior, and is reset when the fade-out completes.
        /// </summary>
        private bool IsDialogMode
        {
            get { return (bool)GetValue(IsDialogModeProperty); }
            set { SetValue(IsDialogModeProperty, value); }
        }
        public static DependencyProperty IsDialogModeProperty =
            DependencyProperty.Register("IsDialogMode", typeof(bool),
              typeof(TrayNotificationControl), new PropertyMetadata(false));

        /// <summary>
        /// Last connection state from the controller, written in DoConnectedStateChange.
        /// </summary>
        public bool IsConnected
        {
            get { return (bool)GetValue(IsConnectedProperty); }
            set { SetValue(IsConnectedProperty, value); }
        }
        public static DependencyProperty IsConnectedProperty =
            DependencyProperty.Register("IsConnected", typeof(bool),
              typeof(TrayNotificationControl), new PropertyMetadata(false));

        /// <summary>
        /// Status text rebuilt with each icon change; AddDNDIcon appends the lower-cased DND marker
        /// to it.
        /// </summary>
        private string Status
        {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); ;}
        }
        public static DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(string), typeof(TrayNotificationControl), new PropertyMetadata(""));
        private bool visible;
        private ETrayNotificationType notificationType;
        /// <summary>
        /// Current icon source stream and bitmap. Each redraw disposes both before loading the next
        /// image, and the same pair is shared by all timers and handlers.
        /// </summary>
        private System.IO.Stream TrayIconStream;
        private System.Drawing.Bitmap TrayIconImage;

        /// <summary>
        /// Returns the current time; the minute timer below raises its change notification so
        /// anything bound to it re-evaluates once a minute.
        /// </summary>
        public DateTime CommentsRefresh { get { return DateTime.Now;} }

        private System.Windows.Threading.DispatcherTimer CommentsRefreshTimer = new System.Windows.Threading.DispatcherTimer();

        #endregion
                
        Storyboard gridFadeInStoryBoard = null;
        Storyboard gridFadeOutStoryBoard = null;
        System.Windows.Forms.Timer showingTimer = null;
        ExtendedWindowsControls.ExtendedNotifyIcon extendedNotifyIcon;


        #region constructor

        /// <summary>
        /// InitializeComponent must run first because the NotificationType setter and the
        /// storyboard lookups use named parts and resources. Both opacities start at 0, so the
        /// window exists but stays invisible until ShowWindow fades it in. The static controller
        /// and settings events are subscribed here for the window's lifetime.
        /// </summary>
        public TrayNotificationControl()
        {
            InitializeComponent();
            CommentsRefreshTimer.Tick += (s, r) =>
            {
                RaisePropertyChanged("CommentsRefresh");
            };
            CommentsRefreshTimer.Interval = TimeSpan.FromMinutes(1);
            CommentsRefreshTimer.Start();
            NotificationType = ETrayNotificationType.USER_INFO;
            // The tray icon is created and shown here, before Loaded, so it appears as soon as the
            // window is constructed.
            extendedNotifyIcon = new ExtendedWindowsControls.ExtendedNotifyIcon();
            this.Opacity = 0;
            uiGridMain.Opacity = 0;
            extendedNotifyIcon.MouseLeave += extendedNotifyIcon_MouseLeave;
            extendedNotifyIcon.MouseMove += extendedNotifyIcon_MouseMove;
            TrayNotify.MouseClick += trayNotify_MouseClick;
            TrayNotify.Visible = true;
            isTrayIconMouseOver = false;

            // The storyboards come from resources; their Completed handlers finish the show and
            // hide sequences started by ShowWindow and CloseWindow.
            gridFadeOutStoryBoard = (Storyboard)TryFindResource("FadeOut");
            gridFadeOutStoryBoard.Completed += new EventHandler(gridFadeOutStoryBoard_Completed);

            gridFadeInStoryBoard = (Storyboard)TryFindResource("FadeIn");
            gridFadeInStoryBoard.Completed += new EventHandler(gridFadeInStoryBoard_Completed);

            DataContext = this;
            ObjectsCollection = new ObservableCollection<SmsLogItem>();

            CTIController.OnConnectedChange += DoConnectedStateChange;
            ProtocolCtip2.OnSynchronizing += ProtocolCtip2_OnSynchronizing;
            GalroliaSettings.Default.PropertyChanged += Default_PropertyChanged;
            BRBTime = GalroliaSettings.Default.BRBTimer;
            // The lines menu is shown only when App.LINES_ENABLED is true.
            Part_LinesMenu.Visibility = App.LINES_ENABLED ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        #endregion

        #region TaskbarCreated message

        /// <summary>
        /// Frees a native icon handle created by Bitmap.GetHicon.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// Returns the system-wide message id for a registered message name, used here for the
        /// TaskbarCreated notification.
        /// </summary>
        [DllImport("user32")]
        private static extern int RegisterWindowMessage(string message);

        private const int WM_CREATE = 15;
        private int? TaskbarCreationMSG;

        /// <summary>
        /// Hooks the window procedure once the native window handle exists, which is the earliest
        /// point HwndSource is available.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            hwndSource.AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>
        /// The TaskbarCreated id is registered when the message named by WM_CREATE arrives. When
        /// that id later arrives, the tray icon is redrawn from the saved phone state. The id is
        /// then cleared, so it is only registered again on the next such message. Returning zero
        /// without setting handled leaves normal processing of every message unchanged.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_CREATE)
            {
                TaskbarCreationMSG = RegisterWindowMessage("TaskbarCreated");
            }

            if (TaskbarCreationMSG.HasValue)
            {
                if (TaskbarCreationMSG.Value == msg)
                {
                    // The redraw is posted to the dispatcher from a short-lived thread, so it runs
                    // after this message has been processed rather than inside the hook.
                    new Thread(new ThreadStart(() =>
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {   //show notify icon - workaround for show saved notify icon status
                                DoOnPhoneStateChange();
                            }
                            catch
                            {
                            }
                        }), null);
                    })).Start();
                    TaskbarCreationMSG = null;
                }
            }
            return IntPtr.Zero;
        }

        #endregion


        /// <summary>
        /// One-shot: stops itself, places the popup at the cursor and opens it in hover mode.
        /// </summary>
        void popupDelayTimer_Tick(object sender, EventArgs e)
        {
            popupDelayTimer.Stop();
            InitPosition();
            ShowWindow(false);
        }

        #region Methods

        /// <summary>
        /// Skips the item when one with the same direction, number and external flag is already
        /// listed. The item is then moved to the front and becomes SmsLogItem only if IndexOf finds
        /// it. For example, a second message from an already listed number leaves the existing
        /// entry in place.
        /// </summary>
        public void Add(SmsLogItem item)
        {
            if (ObjectsCollection.Where(sli => (sli.IsIncomming == item.IsIncomming) && (sli.Number == item.Number) && (sli.IsExternalMessage == item.IsExternalMessage)).Count() == 0)
            {
                ObjectsCollection.Add(item);
            }
            if(ObjectsCollection.IndexOf(item) >= 0)
            {
                ObjectsCollection.Move(ObjectsCollection.IndexOf(item), 0);
                SmsLogItem = item;
            }
        }

        /// <summary>
        /// Draws the missed-call icon with the DND badge, sets its status, and starts the 455 ms
        /// blink from frame 0. Notify_History is set last, so the blink and the click handling
        /// treat missed calls as pending from here on.
        /// </summary>
        public void DoOnHistory()
        {
            if (TrayIconStream != null)
            {
                TrayIconStream.Dispose(); 
            }
            if (TrayIconImage != null)
            {
                TrayIconImage.Dispose();
            }
            TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconHistoryNames[0], UriKind.RelativeOrAbsolute)).Stream;
            using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
            {
                if (TrayNotify.Icon != null)
                {
                    TrayNotify.Icon.Dispose();
                }
                AddDNDIcon();
                AddAppStateIcon();
                var iconHandle = TrayIconImage.GetHicon();
                var icon = System.Drawing.Icon.FromHandle(iconHandle);
                TrayNotify.Icon = icon;
                Status = I18N._("Not responded calls");
                DestroyIcon(icon.Handle);     
                IconHistoryNumber = 0;
                if (IconHistoryTimer != null)
                {
                    IconHistoryTimer.Start();
                }
                Notify_History = true;
            }
        }

        /// <summary>
        /// Does nothing while a message notice is already pending. The message icon is drawn only
        /// when no missed-call notice is showing, since missed calls take precedence, but the
        /// message blink timer is started either way.
        /// </summary>
        public void DoOnSMS()
        {
            if (!Notify_SMS)
            {
                if (TrayIconStream != null)
                {
                    TrayIconStream.Dispose(); 
                }
                if (TrayIconImage != null)
                {
                    TrayIconImage.Dispose();
                }
                TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconSMSNames[0], UriKind.RelativeOrAbsolute)).Stream;
                using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
                {
                    if (TrayNotify.Icon != null)
                    {
                        TrayNotify.Icon.Dispose();
                    }
                    if (!Notify_History)
                    {
                        var iconHandle = TrayIconImage.GetHicon();
                        var icon = System.Drawing.Icon.FromHandle(iconHandle);
                        TrayNotify.Icon = icon;
                        Status = I18N._("New Message");
                        DestroyIcon(icon.Handle);
                    }
                    IconSMSNumber = 0;
                    if (IconSMSTimer != null)
                    {
                        IconSMSTimer.Start();
                    }
                    Notify_SMS = true;
                }
            }
        }

        /// <summary>
        /// When the phone becomes FREE or SLEEP, each enabled inactivity budget is reloaded to its
        /// full length. For example, FwdInactivityTime 3 gives 180000 ms, so the countdown starts
        /// over from this state change.
        /// </summary>
        public void CheckOnPhoneStateChange()
        {
            if (PhoneState.HasValue)
            {
                switch (PhoneState.Value)
                {
                    case ESubscriberState.FREE:
                    case ESubscriberState.SLEEP:
                        if (DndInactivityTime > 0)
                        {
                            DndInactivityTimer = DndInactivityTime * 60000;
                        }

                        if (FwdInactivityTime > 0)
                        {
                            FwdInactivityTimer = FwdInactivityTime * 60000;
                        }

                        if (FwdAllInactivityTime > 0)
                        {
                            FwdAllInactivityTimer = FwdAllInactivityTime * 60000;
                        }

                        if (FwdNoAnswerInactivityTime > 0)
                        {
                            FwdNoAnswerInactivityTimer = FwdNoAnswerInactivityTime * 60000;
                        }

                        if (FwdOnBusyInactivityTime > 0)
                        {
                            FwdOnBusyInactivityTimer = FwdOnBusyInactivityTime * 60000;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Central redraw of the tray icon from the phone state. It clears the old stream and
        /// bitmap, then picks the image, status text, bound code and animation for the state. Last,
        /// it composes the 16x22 bitmap with the DND badge and assigns it. A state without a case
        /// leaves the stream null, so the current icon stays, and drawing failures are swallowed.
        /// </summary>
        public void DoOnPhoneStateChange()
        {
            if (TrayIconStream != null)
            {
                TrayIconStream.Dispose();
                TrayIconStream = null;
            }
            if (TrayIconImage != null)
            {
                TrayIconImage.Dispose();
                TrayIconImage = null;
            }

            if (PhoneState.HasValue)
            {
                switch (PhoneState.Value)
                {
                    case ESubscriberState.BUSY:
                        TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconPhoneStateNames[(int)PhoneStateIconIndex.Busy], UriKind.RelativeOrAbsolute)).Stream;
                        Status = I18N._("Talking");
                        if (IconPhoneTimer != null)
                        {
                            IconPhoneTimer.Stop();
                        }
                        CTIP2Connected = 3;
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.CALL:
                        TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconPhoneStateNames[(int)PhoneStateIconIndex.Call], UriKind.RelativeOrAbsolute)).Stream;
                        Status = I18N._("Talking");
                        if (IconPhoneTimer != null)
                        {
                            IconPhoneTimer.Stop();
                        }
                        CTIP2Connected = 6;
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.OFF:
                        TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconPhoneStateNames[(int)PhoneStateIconIndex.Off], UriKind.RelativeOrAbsolute)).Stream;
                        Status = I18N._("Free");
                        if (IconPhoneTimer != null)
                        {
                            IconPhoneTimer.Stop();
                        }
                        CTIP2Connected = 8;
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.SLEEP:
                        // In SLEEP, a user whose application state is set and is not UNAVAILABLE
                        // is shown as free. Otherwise the sleep image is used with an empty
                        // status.
                        if (AppUser != null && !string.IsNullOrEmpty(AppUser.AppState) && AppUser.AppState.ToString() != EAppState.UNAVAILABLE.ToString())
                        {
                            SetFreePhoneState();
                        }
                        else
                        {
                            TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconPhoneStateNames[(int)PhoneStateIconIndex.Sleep], UriKind.RelativeOrAbsolute)).Stream;
                            Status = string.Empty;
                            if (IconPhoneTimer != null)
                            {
                                IconPhoneTimer.Stop();
                            }
                            if (!string.IsNullOrEmpty(AppUser.AppState) && AppUser.AppState != EAppState.UNAVAILABLE.ToString())
                            {
                                CTIP2Connected = 1;
                            }
                            else
                            {
                                CTIP2Connected = 7;
                            }
                            StopRotating();
                            StopBlinking(); 
                        }
                        break;
                    // Ringing starts the 300 ms phone-frame alternation, creating its timer on
                    // first use, and the state-image blink. Rotation stops.
                    case ESubscriberState.RING:
                        TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconPhoneStateNames[(int)PhoneStateIconIndex.Ring], UriKind.RelativeOrAbsolute)).Stream;
                        Status = I18N._("Is ringing");
                        if (IconPhoneTimer == null)
                        {
                            IconPhoneNumber = 0;
                            IconPhoneTimer = new System.Windows.Forms.Timer();
                            IconPhoneTimer.Interval = 300;
                            IconPhoneTimer.Tick += new EventHandler(IconPhoneTimer_Tick);
                        }
                        if (IconPhoneTimer != null)
                        {
                            IconPhoneTimer.Start();
                        }
                        CTIP2Connected = 5;
                        StopRotating();
                        StartBlinking();
                        break;
                    case ESubscriberState.OUTOFORDER:
                        TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconPhoneStateNames[(int)PhoneStateIconIndex.Broken], UriKind.RelativeOrAbsolute)).Stream;
                        Status = I18N._("Phone is broken");
                        if (IconPhoneTimer != null)
                        {
                            IconPhoneTimer.Stop();
                        }
                        CTIP2Connected = 4;
                        StopRotating();
                        StopBlinking();
                        break;
                    case ESubscriberState.FREE:
                        SetFreePhoneState();
                        break;
                    default:
                        break;
                }
            }
            
            // Drawing order matters: the DND badge is painted into the new bitmap before GetHicon
            // copies it into the tray icon.
            if (TrayIconStream != null)
            {
                try
                {
                    using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
                    {
                        AddDNDIcon();
                        AddAppStateIcon();
                        if (TrayNotify.Icon != null)
                        {
                            TrayNotify.Icon.Dispose();
                        }
                        var iconHandle = TrayIconImage.GetHicon();
                        var icon = System.Drawing.Icon.FromHandle(iconHandle);
                        TrayNotify.Icon = icon;
                        DestroyIcon(icon.Handle);
                    } 
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Loads the free image and sets code 1. With AppState set, the status text depends on it:
        /// AVAILABLE gives the logged-in text, anything else "Free". If the controller reports no
        /// CTIP2 connection, the code drops to 0 and the spinner and blink are left as they are.
        /// </summary>
        private void SetFreePhoneState()
        {
            TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconPhoneStateNames[(int)PhoneStateIconIndex.Free], UriKind.RelativeOrAbsolute)).Stream;
            if (IconPhoneTimer != null)
            {
                IconPhoneTimer.Stop();
            }
            CTIP2Connected = 1;
            if (AppUser != null && !string.IsNullOrEmpty(AppUser.AppState))
            {
                if (AppUser.AppState.ToString() == EAppState.AVAILABLE.ToString())
                {
                    Status = I18N._("LOGGED IN").ToLower().UppercaseFirstLetter();
                }
                else
                {
                    Status = I18N._("Free");
                }
            }

            if (CTIController.CTIP2Connected)
            {
                StopRotating();
                StopBlinking();
            }
            else
            {
                CTIP2Connected = 0;
            }
        }
        
        /// <summary>
        /// Acts only while the missed-call blink is running. It redraws the phone state and stops
        /// the blink. If a message notice was pending, the flag is cleared first so that DoOnSMS
        /// passes its early-return check and redraws the message icon and restarts its blink.
        /// </summary>
        public void DoOnHistoryStop()
        {
            if (IconHistoryTimer != null && IconHistoryTimer.Enabled && Notify_History)
            {
                DoOnPhoneStateChange();
                IconHistoryTimer.Stop();
                Notify_History = false;
                if (Notify_SMS)
                {
                    Notify_SMS = false;
                    DoOnSMS();
                }
            }
        }

        /// <summary>
        /// Redraws the phone-state icon, stops the message blink when it runs, and clears the flag;
        /// nothing happens without a pending message notice.
        /// </summary>
        public void DoOnSMSStop()
        {
            if (Notify_SMS)
            {
                if (IconSMSTimer != null && IconSMSTimer.Enabled)
                {
                    DoOnPhoneStateChange();
                    IconSMSTimer.Stop();
                    Notify_SMS = false;
                }
                else
                {
                    DoOnPhoneStateChange();
                    Notify_SMS = false;
                }               
            }
        }

        /// <summary>
        /// Stops the auto-close and hover-delay timers. A fully shown popup (content at 0.85
        /// opacity or more and the window at 1) fades out; anything less is hidden at once by
        /// zeroing both opacities.
        /// </summary>
        public void CloseWindow()
        {
            if (ShowingInterval > 0 && showingTimer != null)
            {
                showingTimer.Stop();
            }
            if (popupDelayTimer != null)
            {
                popupDelayTimer.Stop();
            }
            try
            {
                gridFadeInStoryBoard.Stop();
                if (uiGridMain.Opacity >= 0.85 && this.Opacity == 1)
                {
                    gridFadeOutStoryBoard.Begin();
                }
                else
                {
                    uiGridMain.Opacity = 0;
                    this.Opacity = 0;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows a system balloon on the tray icon with the info icon; timeout is passed through
        /// unchanged.
        /// </summary>
        public void ShowTrayBalloon(string title, string text, int timeout)
        {
            TrayNotify.ShowBalloonTip(timeout, title, text, ToolTipIcon.Info);
        }

        public void ShowCallWindowFromTray()
        {
            ShowCallWindow();
        }

        /// <summary>
        /// Brings the program back from the tray as a left click on the icon does.
        /// </summary>
        public void RestoreFromTray()
        {
            DoOnTrayClick(MouseButtons.Left);
        }

        public System.Windows.Controls.Control GetHandle()
        {
            return this;
        }

        /// <summary>
        /// The popup is enabled again; LockState sets the same property from its argument.
        /// </summary>
        public void RestoreState()
        {
            IsEnabled = true;
        }

        public void LockState(bool block)
        {
            IsEnabled = !block;
        }

        /// <summary>
        /// Dialog mode decides position and panels through IsDialogMode, which is why it is set
        /// first. Hover mode stops the auto-close timer; dialog mode restarts it when the fade-in
        /// completes. Toggling Topmost off and on raises the window above the taskbar again. A
        /// half-faded content grid jumps to full opacity, a hidden grid fades in, and a fully
        /// visible one is left as it is.
        /// </summary>
        public void ShowWindow(bool dialogMode)
        {
            IsDialogMode = dialogMode;
            NotificationType = CheckNotificationType();
            InitPosition();
            Visible = true;
            if (!dialogMode)
            {
                if (ShowingInterval > 0)
                {
                    showingTimer.Stop();
                }
            }
            gridFadeOutStoryBoard.Stop();
            Topmost = false;// for windows 7 taskbar issue
            Topmost = true;
            this.Opacity = 1;
            if (uiGridMain.Opacity > 0 && uiGridMain.Opacity <1)
            {
                uiGridMain.Opacity = 1;
            }
            else if (uiGridMain.Opacity == 0)
            {
                gridFadeInStoryBoard.Begin();
            }
        }
        #endregion

        /// <summary>
        /// Completes hiding: the window becomes transparent and dialog mode, the hover flag and
        /// Visible are reset, so the next hover starts from a clean state.
        /// </summary>
        void gridFadeOutStoryBoard_Completed(object sender, EventArgs e)
        {
            this.Opacity = 0;
            IsDialogMode = false;
            isTrayIconMouseOver = false;
            Visible = false;
        }

        /// <summary>
        /// Only dialog-mode popups start the auto-close countdown, and only once they are fully
        /// faded in.
        /// </summary>
        void gridFadeInStoryBoard_Completed(object sender, EventArgs e)
        {
            if (IsDialogMode)
            {
                if (ShowingInterval > 0)
                {
                    showingTimer.Restart();
                }
            }
            this.Opacity = 1;
        }

        /// <summary>
        /// Runs on the window's dispatcher. A disconnect ends any pending message and missed-call
        /// notices, shows the first gray frame and starts the gray cycle and spinner, stopping the
        /// green cycle. A connect shows the first green frame and stops the gray cycle. Either way
        /// the bound code becomes 0 or 1, and failures are swallowed.
        /// </summary>
        private void DoConnectedStateChange(object sender, DataEventArgs<bool> e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                try
                {
                    IsConnected = e.Data;
                    if (!e.Data)
                    {
                        if (Notify_SMS)
                        {
                            DoOnSMSStop();
                        }
                        if (Notify_History)
                        {
                            DoOnHistoryStop();
                        }
                    }
                    if (IconPhoneTimer != null)
                    {
                        IconPhoneTimer.Stop();
                    }
                    ConnectState = IsConnected;
                    if (TrayIconStream != null)
                    {
                        TrayIconStream.Dispose();
                    }
                    if (TrayIconImage != null)
                    {
                        TrayIconImage.Dispose();
                    }

                    TrayIconStream = IsConnected ? System.Windows.Application.GetResourceStream(new Uri("/QualaZo;component/Resources/PhoneCTI/appstreegreen1.png", UriKind.RelativeOrAbsolute)).Stream : System.Windows.Application.GetResourceStream(new Uri(IconNames[0], UriKind.RelativeOrAbsolute)).Stream;
                    using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
                    {
                        if (TrayNotify.Icon != null)
                        {
                            TrayNotify.Icon.Dispose();
                        }
                        var iconHandle = TrayIconImage.GetHicon();
                        var icon = System.Drawing.Icon.FromHandle(iconHandle);
                        TrayNotify.Icon = icon;
                        DestroyIcon(icon.Handle);
                        CTIP2Connected = Convert.ToInt32(e.Data);
                        if (!IsConnected)
                        {
                            if (IconTimer == null)
                            {
                                IconNumber = 0;
                                IconTimer = new System.Windows.Forms.Timer();
                                IconTimer.Interval = 300;
                                IconTimer.Tick += new EventHandler(IconTimer_Tick);
                            }
                            if (IconTimer != null)
                            {
                                IconTimer.Start();
                                if (GreenIconTimer != null && GreenIconTimer.Enabled)
                                {
                                    GreenIconTimer.Stop();
                                }
                            }
                            StartRotating();
                        }
                        else
                        {
                            if (IconTimer != null)
                            {
                                IconTimer.Stop();
                            }
                        }
                    }
                }
                catch
                {
                }
            }));
        }

        /// <summary>
        /// Maps AppUser changes to tray updates. State also reloads the inactivity budgets. Dnd
        /// shows or hides the DND image before redrawing. A positive HistoryNumber starts the
        /// missed-call notice once, and zero or less ends it.
        /// </summary>
        private void AppUser_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "State":
                    DoOnPhoneStateChange();
                    CheckOnPhoneStateChange();
                    break;
                case "AppState":
                    DoOnPhoneStateChange();
                    break;
                case "Dnd":
                    if (AppUser.Dnd == true)
                    {
                        PART_DndImage.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        PART_DndImage.Visibility = System.Windows.Visibility.Hidden;
                    }
                    DoOnPhoneStateChange();
                    break;
                case "Comment":
                    DoOnPhoneStateChange();
                    break;
                case "HistoryNumber":
                    if (AppUser.HistoryNumber > 0)
                    {
                        HistoryNumber = AppUser.HistoryNumber;
                        if (!Notify_History)
                        {
                            DoOnHistory();
                        }
                    }
                    else
                    {
                        if (Notify_History)
                        {
                            DoOnHistoryStop();
                            DoOnPhoneStateChange();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Paints the DND badge at (5,7), scaled to 15x15, into TrayIconImage. It must run while
        /// that field holds the bitmap being built. The lower-cased DND marker is appended to
        /// Status only when not already present, so repeated redraws do not stack it.
        /// </summary>
        private void AddDNDIcon()
        {
            if (AppUser != null)
            {
                if (AppUser.Dnd == true)
                {
                    var TrayIconStreamDND = System.Windows.Application.GetResourceStream(new Uri(IconDndName, UriKind.RelativeOrAbsolute)).Stream;
                    using (var TrayIconImageDND = new Bitmap(System.Drawing.Image.FromStream(TrayIconStreamDND), 16, 22))
                    {
                        var g = Graphics.FromImage(TrayIconImage);
                        g.DrawImage(TrayIconImageDND, 5, 7, 15, 15);
                        g.Save();
                        if (!Status.Contains(I18N._("(DND)").ToLower()))
                        {
                            Status = Status+" "+I18N._("(DND)").ToLower();
                        }
                    }
                }
            }
        }

        private void AddAppStateIcon()
        {
        }

        /// <summary>
        /// Advances the phone frame and wraps on the null slot. While ringing, even indices show
        /// the ring image and odd ones the call image, so the icon alternates every 300 ms. In
        /// other states the call image from PhoneIconNames is shown.
        /// </summary>
        private void IconPhoneTimer_Tick(object sender, EventArgs e)
        {
            IconPhoneNumber++;
            if (PhoneIconNames[IconPhoneNumber] == null)
            {
                IconPhoneNumber = 0;
            }
            if (TrayIconStream != null)
            {
                TrayIconStream.Dispose();
            }
            if (TrayIconImage != null)
            {
                TrayIconImage.Dispose();
            }

            if (PhoneState.HasValue && PhoneState.Value == ESubscriberState.RING)
            {
                if (IconPhoneNumber % 2 == 0)
                {
                    TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconPhoneStateNames[(int)PhoneStateIconIndex.Ring], UriKind.RelativeOrAbsolute)).Stream;
                }
                else
                {
                    TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(PhoneIconNames[IconPhoneNumber], UriKind.RelativeOrAbsolute)).Stream;
                }
            }
            else
            {
                TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(PhoneIconNames[IconPhoneNumber], UriKind.RelativeOrAbsolute)).Stream;
            }
            using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
            {
                AddDNDIcon();
                AddAppStateIcon();
                if (TrayNotify.Icon != null)
                {
                    TrayNotify.Icon.Dispose();
                }
                var iconHandle = TrayIconImage.GetHicon();
                var icon = System.Drawing.Icon.FromHandle(iconHandle);
                TrayNotify.Icon = icon;
                Status = I18N._("Is ringing");
                DestroyIcon(icon.Handle);
            }
        }

        /// <summary>
        /// First tick after DoOnSMS shows the message image and advances to the null slot. The next
        /// tick restores the phone-state icon, or, with missed calls pending, stops this timer and
        /// draws the history frame, leaving the history timer to alternate both notices.
        /// </summary>
        private void IconSMSTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (TrayNotify != null)
                {
                    if (IconSMSNames[IconSMSNumber] == null)
                    {
                        if (!Notify_History)
                        {
                            IconSMSNumber = 0;
                            DoOnPhoneStateChange();
                        }
                        else
                        {
                            IconSMSNumber = 0;
                            if (IconSMSTimer != null && IconSMSTimer.Enabled)
                            {
                                IconSMSTimer.Stop();
                            }
                            IconHistoryNumber = 0;
                            IconHistoryTimer_Tick(sender, e);
                        }
                    }
                    else
                    {
                        if (TrayIconStream != null)
                        {
                            TrayIconStream.Dispose();
                        }
                        if (TrayIconImage != null)
                        {
                            TrayIconImage.Dispose();
                        }
                        TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconSMSNames[IconSMSNumber], UriKind.RelativeOrAbsolute)).Stream;
                        using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
                        {
                            if (TrayNotify.Icon != null)
                            {
                                TrayNotify.Icon.Dispose();
                            }
                            var iconHandle = TrayIconImage.GetHicon();
                            var icon = System.Drawing.Icon.FromHandle(iconHandle);
                            TrayNotify.Icon = icon;
                            Status = I18N._("New Message");
                            DestroyIcon(icon.Handle);
                            IconSMSNumber++;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirrors the message tick. On the null slot with messages pending, it stops the message
        /// timer and draws the message frame directly. From then on this timer alone alternates
        /// between the missed-call and message images every 455 ms.
        /// </summary>
        private void IconHistoryTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (TrayNotify != null)
                {
                    if (IconHistoryNames[IconHistoryNumber] == null)
                    {
                        if (!Notify_SMS)
                        {
                            IconHistoryNumber = 0;
                            DoOnPhoneStateChange();
                        }
                        else
                        {
                            IconHistoryNumber = 0;
                            if (IconSMSTimer != null && IconSMSTimer.Enabled)
                            {
                                IconSMSTimer.Stop();
                            }
                            IconSMSNumber = 0;
                            IconSMSTimer_Tick(sender, e);
                        }
                    }
                    else
                    {
                        if (TrayIconStream != null)
                        {
                            TrayIconStream.Dispose();
                        }
                        if (TrayIconImage != null)
                        {
                            TrayIconImage.Dispose();
                        }
                        TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconHistoryNames[IconHistoryNumber], UriKind.RelativeOrAbsolute)).Stream;
                        using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
                        {
                            if (TrayNotify.Icon != null)
                            {
                                TrayNotify.Icon.Dispose();
                            }
                            var iconHandle = TrayIconImage.GetHicon();
                            var icon = System.Drawing.Icon.FromHandle(iconHandle);
                            TrayNotify.Icon = icon;
                            Status = I18N._("Not responded calls");
                            DestroyIcon(icon.Handle);
                            IconHistoryNumber++;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the next gray frame every 300 ms and keeps the "Disconnected" status. For example,
        /// IconNumber 3 becomes 4, hits null and wraps to 0.
        /// </summary>
        private void IconTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (TrayNotify != null)
                {
                    this.IconNumber++;
                    if (IconNames[IconNumber] == null)
                    {
                       IconNumber = 0;
                    }
                    if (TrayIconStream != null)
                    {
                        TrayIconStream.Dispose();
                    }
                    if (TrayIconImage != null)
                    {
                        TrayIconImage.Dispose();
                    }
                    TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(IconNames[IconNumber], UriKind.RelativeOrAbsolute)).Stream;
                    using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
                    {
                        if (TrayNotify.Icon != null)
                        {
                            TrayNotify.Icon.Dispose();
                        }
                        var iconHandle = TrayIconImage.GetHicon();
                        var icon = System.Drawing.Icon.FromHandle(iconHandle);
                        TrayNotify.Icon = icon;
                        Status = I18N._("Disconnected");
                        DestroyIcon(icon.Handle);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the next green frame every 300 ms during synchronization without touching Status.
        /// </summary>
        private void GreenIconTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (TrayNotify != null)
                {
                    this.IconNumber++;
                    if (GreenIconNames[IconNumber] == null)
                    {
                       IconNumber = 0;
                    }
                    if (TrayIconStream != null)
                    {
                        TrayIconStream.Dispose();
                    }
                    if (TrayIconImage != null)
                    {
                        TrayIconImage.Dispose();
                    }
                    TrayIconStream = System.Windows.Application.GetResourceStream(new Uri(GreenIconNames[IconNumber], UriKind.RelativeOrAbsolute)).Stream;
                    using (TrayIconImage = new Bitmap(System.Drawing.Image.FromStream(TrayIconStream), 16, 22))
                    {
                        if (TrayNotify.Icon != null)
                        {
                            TrayNotify.Icon.Dispose();
                        }
                        var iconHandle = TrayIconImage.GetHicon();
                        var icon = System.Drawing.Icon.FromHandle(iconHandle);
                        TrayNotify.Icon = icon;
                        DestroyIcon(icon.Handle);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the left button acts. The owner is told to show itself when the main window is
        /// hidden, or when the display window is hidden and the user has a call; pending notices
        /// force that to true while the main window is visible. With both notices pending, the
        /// TrayClickingAction setting decides which to open. With ShowBoth, DoOnHistoryStop re-arms
        /// the message notice before it is opened and ended.
        /// </summary>
        public void DoOnTrayClick(MouseButtons button)
        {
            if (button == MouseButtons.Left)
            {
                var isVisibleMe = false;
                if (OnTrayClick != null)
                {
                    isVisibleMe = !IsMainWindowVisible || (!IsDisplayWndVisible && AppUser != null && AppUser.HasAnyCall);
                    if (IsMainWindowVisible && (Notify_SMS || Notify_History))
                    {
                        isVisibleMe = true;
                    }
                    OnTrayClick(this, new DataEventArgs<bool>(isVisibleMe));
                }

                if (button == MouseButtons.Left)
                {
                    if (Notify_SMS && Notify_History)
                    {
                        switch (GalroliaSettings.Default.TrayClickingAction)
                        {
                            case TrayClickAction.ShowBoth:
                                DoOnHistoryTrayClick();
                                DoOnHistoryStop();

                                DoOnSMSTrayClick();
                                DoOnSMSStop();
                                break;
                            case TrayClickAction.ShowMsgWnd:
                                DoOnSMSTrayClick();
                                DoOnSMSStop();
                                break;
                            case TrayClickAction.ShowHistory:
                                DoOnHistoryTrayClick();
                                DoOnHistoryStop();
                                break;
                        }
                    }
                    else if (!Notify_History && Notify_SMS)
                    {
                        DoOnSMSTrayClick();
                        DoOnSMSStop();
                    }
                    else
                    {
                        DoOnHistoryTrayClick();
                        DoOnHistoryStop();
                        if (Notify_SMS)
                        {
                            DoOnSMSTrayClick();
                            DoOnSMSStop();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any button closes the popup first; DoOnTrayClick then ignores everything except the left
        /// button.
        /// </summary>
        public void trayNotify_MouseClick(object sender, MouseEventArgs e)
        {
            CloseWindow();
            DoOnTrayClick(e.Button);
        }
        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for plain CLR properties such as CommentsRefresh, which have no
        /// dependency property to notify bindings.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
