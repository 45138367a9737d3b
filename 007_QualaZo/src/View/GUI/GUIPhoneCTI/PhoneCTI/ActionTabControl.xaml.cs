/*
 * Hosts the contacts, book, dial-board and history tabs of the phone CTI window, together with a
 * search box, call and hang-up buttons, do-not-disturb and forwarding toggles, a keypad popup and
 * a "More" menu. Many user actions are not carried out here; they are raised as events such as
 * OnSearchTextChange, OnTurnOnService or AddContactToConference for an outside controller, and a
 * few are passed on to the linked ContactsControl and HistoryControl. The Link* methods must
 * supply those child views before the tab and call handlers can reach them. The Loaded handler
 * then finds the DND and forwarding toggles in the visual tree, restores the tab and filter
 * choices from GalroliaSettings, and assigns AppUser again so its bindings attach. AppUser is the
 * shared state: its PropertyChanged notifications switch the handset buttons between call and
 * hang-up, and its forwarding objects drive the forward toggle.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    using Model.Communication.Protocols.Ctip2;
    using Model.ModelApi.Services;
    using Galrolia.Localization;
    using Controller.Model;
    using Controller.Model.PhoneStateController.States;
    using QualaZo_II.Tools;
    using SeldaRix.Data;
    using Properties;
    using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
    using QualaZo.View.ViewApi;
    using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Text.RegularExpressions;
    using System.Diagnostics;
    using System.Windows.Data;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using View.GUI;
    using Main;

    /// <summary>
    /// Klasa z metodami obsługi zakładki kontaktów i historii
    /// </summary>
    public partial class ActionTabControl : UserControl, IActionTabControl, IServicesPanelControl, IWPFControl, IUIControl
    {
        /// <summary>
        /// Set only by LinkContacts. Handlers cast it to ActionTab.ContactsControl, and
        /// PART_Tab_SelectionChanged moves this single instance between the Contacts and Book tab
        /// contents.
        /// </summary>
        private Control contactsControl;
        /// <summary>
        /// Set by LinkHistoryBoard. PART_Tab_SelectionChanged calls its HistoryControl_Unloaded
        /// when the tab at index 2 is left.
        /// </summary>
        private Control historyControl;
        /// <summary>
        /// Found by the name "PART_DndBtn" in ActionTabControl_Loaded, so it is null before Loaded
        /// and stays null if no element has that name. The AppUser setter binds only when both
        /// toggles are non-null.
        /// </summary>
        private ToggleButton dndBtn;
        /// <summary>
        /// Found by the name "PART_FwdBtn" in ActionTabControl_Loaded. It is null until then, and
        /// it is the target of the single or combined forwarding binding set in the AppUser setter.
        /// </summary>
        private ToggleButton fwdBtn;
        /// <summary>
        /// Found by the name "ComboSearchString" on Loaded. Closing its drop-down copies the chosen
        /// string into the search box.
        /// </summary>
        private ComboBox SearchStringCombo;

        #region override Events
        /// <summary>
        /// Subscriptions are passed straight to the linked contacts control's own event. If no
        /// ContactsControl is linked when a handler is added, that handler is dropped and never
        /// attached later, so subscribers must come after LinkContacts.
        /// </summary>
        public event EventHandler<DataEventArgs<Visibility>> OnExpandAllVisibilityChanged
        {
            add
            {
                if(this.contactsControl is ActionTab.ContactsControl)
                {
                    (this.contactsControl as ActionTab.ContactsControl).OnExpandAllVisibilitChangedEvent += value;
                }
            }
            // Removal mirrors add and does nothing when contactsControl is not a ContactsControl.
            remove
            {
                if(this.contactsControl is ActionTab.ContactsControl)
                {
                    (this.contactsControl as ActionTab.ContactsControl).OnExpandAllVisibilitChangedEvent -= value;
                }
            }
        }
        #endregion

        #region Dependency properties
        /// <summary>
        /// A plain CLR wrapper around PART_ExpandAllBtn.Visibility, not a registered dependency
        /// property. It can be set from code, for example through SetExpandAllVisibility, but it
        /// cannot be the target of a binding.
        /// </summary>
        public Visibility ExpandAllVisibility
        {
            get { return PART_ExpandAllBtn.Visibility; }
            set { PART_ExpandAllBtn.Visibility = value; }
        }

        /// <summary>
        /// Updated from AppUser_PropertyChanged whenever AppUser.HistoryNumber is zero or more. A
        /// negative count leaves the previous value in place.
        /// </summary>
        public static DependencyProperty HistoryNumberProperty = DependencyProperty.Register("HistoryNumber", typeof(int), typeof(ActionTabControl));
        public int HistoryNumber
        {
            get { return (int)GetValue(HistoryNumberProperty); }
            set { SetValue(HistoryNumberProperty, value); }
        }

        /// <summary>
        /// The setter runs only when code assigns the CLR property. SetValue calls or bindings on
        /// IsConferenceProperty bypass it, so they neither start the deactivation hook nor change
        /// AddAdditionalFuncBtn.
        /// </summary>
        public bool IsConference
        {
            get { return (bool)GetValue(IsConferenceProperty); }
            set
            {
                // The hook is started only on a false-to-true change. Assigning true while the
                // value is already true starts no extra thread.
                if (value != IsConference && value == true)
                {
                    // The delay runs on a new thread, so the UI thread is not blocked during the
                    // wait. The hook itself is then posted back to the dispatcher, because the
                    // window can only be touched from the UI thread.
                    System.Threading.ThreadStart work = delegate
                    {
                        // The 3000 ms wait passes before the window's Deactivated event is
                        // subscribed. Deactivations during those three seconds do not close the
                        // conference view.
                        System.Threading.Thread.Sleep(3000);
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Window.GetWindow returns null when the control is not hosted in a
                            // window at that moment. In that case no Deactivated handler is
                            // attached.
                            Window win = Window.GetWindow(this);
                            if (win != null)
                            {
                                // This handler is detached again in CloseConferenceClick. That is
                                // also where win_Deactivated leads when the window loses
                                // activation during a conference.
                                win.Deactivated += win_Deactivated;
                            }
                        }),
                        System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    };
                    new System.Threading.Thread(work).Start();
                }
                SetValue(IsConferenceProperty, value);
                // The additional-functions drop-down is disabled for the whole time the control is
                // in conference mode, and enabled again when the mode ends.
                this.AddAdditionalFuncBtn.IsEnabled = !value;
            }
        }
        public static readonly DependencyProperty IsConferenceProperty = DependencyProperty.Register("IsConference", typeof(bool), typeof(ActionTabControl), new PropertyMetadata(false));

        /// <summary>
        /// Enables or disables the green handset, the call menu item and the redial entry together.
        /// The getter reports only the green handset button's state, even if the other two were
        /// changed elsewhere.
        /// </summary>
        public bool IsGreenHandsetEnabled
        {
            get { return this.PART_GreenHandsetBtn.IsEnabled; }
            set
            {
                this.PART_GreenHandsetBtn.IsEnabled = value;
                this.PART_CallItem.IsEnabled = value;
                this.PART_Redial.IsEnabled = value;
            }
        }

        /// <summary>
        /// The default is true, which matches the "Collapse" wording. The setter rewrites the
        /// expand button's label and tooltip on every assignment, even when the value is unchanged.
        /// </summary>
        public static DependencyProperty IsAnyNodeExpandedProperty = DependencyProperty.Register("IsAnyNodeExpanded", typeof(Boolean), typeof(ActionTabControl), new PropertyMetadata(true));
        public bool IsAnyNodeExpanded
        {
            get { return (bool)GetValue(IsAnyNodeExpandedProperty); }
            set 
            { 
                SetValue(IsAnyNodeExpandedProperty, value);

                // True means groups are open, so the button offers to collapse them. False offers
                // to expand them.
                if (value)
                {
                    PART_Expand.Text = I18N._("Collapse Groups");
                    PART_ExpandAllBtn.ToolTip = I18N._("Press to collapse the groups");
                }
                else
                {
                    PART_Expand.Text = I18N._("Expand Groups");
                    PART_ExpandAllBtn.ToolTip = I18N._("Press to expand the groups");
                }
            }
        }
        /// <summary>
        /// The AppUser held here is the source for the DND and forwarding toggle bindings. Its
        /// PropertyChanged drives the handset buttons, the history count and the redial number.
        /// </summary>
        public static DependencyProperty AppUserProperty = DependencyProperty.Register("AppUser", typeof(AppUser), typeof(ActionTabControl), new PropertyMetadata(null));
        public AppUser AppUser
        {
            get 
            {
                return  GetValue(AppUserProperty) as AppUser;
            }
            set 
            {
                // Each assignment of a non-null user adds one AppUser_PropertyChanged
                // subscription. The Loaded handler removes one before it assigns the same user
                // again, so that re-assignment still leaves a single subscription.
                if (value != null)
                {
                    value.PropertyChanged += AppUser_PropertyChanged;
                }
                SetValue(AppUserProperty, value);
                // Both toggles exist only after Loaded. A user assigned earlier is only stored,
                // and the Loaded handler's re-assignment creates the bindings.
                if(value != null && this.dndBtn != null && this.fwdBtn != null)
                {
                    // A two-way binding means clicking the DND toggle writes AppUser.Dnd, and
                    // changes to Dnd from the model update the toggle.
                    Binding binding = new Binding("Dnd");
                    binding.Source = this.AppUser;
                    binding.Mode = BindingMode.TwoWay;

                    this.dndBtn.SetBinding(ToggleButton.IsCheckedProperty, binding);

                    // Unless the PBX type name contains "NCP" (compared in upper case), the
                    // forward toggle follows the single Fwd.IsOn flag in both directions.
                    // NotifyOnSourceUpdated raises SourceUpdated when the toggle writes back.
                    if (!ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                    {
                        binding = new Binding("Fwd.IsOn");
                        binding.Source = this.AppUser;
                        binding.Mode = BindingMode.TwoWay;
                        binding.NotifyOnSourceUpdated = true;
                        this.fwdBtn.SetBinding(ToggleButton.IsCheckedProperty, binding);
                    }
                    else
                    {
                        // For an "NCP" PBX, the toggle reflects the three forwarding kinds FwdAll,
                        // FwdOnBusy and FwdNoAnswer combined through OrOperationConverter. What a
                        // click writes back to those three sources depends on that converter's
                        // ConvertBack.
                        MultiBinding multiBinding = new MultiBinding();
                        multiBinding.Converter = new OrOperationConverter();
                        multiBinding.Bindings.Add(new Binding("FwdAll.IsOn") {Source = this.AppUser});
                        multiBinding.Bindings.Add(new Binding("FwdOnBusy.IsOn") { Source = this.AppUser });
                        multiBinding.Bindings.Add(new Binding("FwdNoAnswer.IsOn") { Source = this.AppUser });

                        multiBinding.Mode = BindingMode.TwoWay;
                        multiBinding.NotifyOnSourceUpdated = true;
                        this.fwdBtn.SetBinding(ToggleButton.IsCheckedProperty, multiBinding);
                    }                
                }
            }
        }

        /// <summary>
        /// Starts false and is set true the first time AppUser reports a non-empty LastDialed. No
        /// code here sets it back to false.
        /// </summary>
        public static DependencyProperty CanRedialProperty = DependencyProperty.Register("CanRedial", typeof(bool), typeof(ActionTabControl), new PropertyMetadata(false));
        public bool CanRedial
        {
            get { return (bool)GetValue(CanRedialProperty); }
            set { SetValue(CanRedialProperty, value); }
        }

        /// <summary>
        /// Holds a copy of AppUser.LastDialed, updated only when the new value is non-empty.
        /// </summary>
        public static DependencyProperty RedialNumberProperty = DependencyProperty.Register("RedialNumber", typeof(string), typeof(ActionTabControl), new PropertyMetadata(null));
        public string RedialNumber
        {
            get { return (string)GetValue(RedialNumberProperty); }
            set { SetValue(RedialNumberProperty, value); }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Inicjalizacja obiektu kontrolki
        /// </summary>
        public ActionTabControl()
        {
            GC.KeepAlive(this);
            this.InitializeComponent();
            // Adds the routed command bindings for call, history, service and book. These must be
            // in place before child elements can execute those commands against this control.
            this.InitCommandsBridge();
            this.Loaded += new RoutedEventHandler(ActionTabControl_Loaded);
            // Bindings that have no explicit source resolve against this control, which gives them
            // properties such as HistoryNumber, CanRedial and CommentWidth5.
            this.DataContext = this;

            this.KeyDown += new KeyEventHandler(ActionTabControl_KeyDown);
            // A key pressed on the dial-board tab moves focus to the search box, so typed digits
            // end up in the search text.
            this.PART_DialBoard.KeyDown += new KeyEventHandler(PART_DialBoard_KeyDown);

            this.PART_SearchBox.GotFocus += PART_SearchBox_GotFocus;
            this.PART_SearchBox.LostFocus += PART_SearchBox_LostFocus;
            this.PART_SearchBox.TextChanged += this.PART_SearchBox_TextChanged;
            // Pasting into the search box goes through OnPaste, which may replace the paste with a
            // cleaned phone number.
            DataObject.AddPastingHandler(this.PART_SearchBox, this.OnPaste);

            PART_ShowContactsStar.Checked += new RoutedEventHandler(PART_ShowContactsStar_Checked);
            PART_ShowContactsStar.Unchecked += new RoutedEventHandler(PART_ShowContactsStar_Unchecked);

            // ProtocolCtip2 and CTIController are subscribed through their static events. Each
            // handler keeps a reference to this instance for as long as it stays subscribed.
            ProtocolCtip2.OnFullSynchronizing += ProtocolCtip2_OnFullSynchronizing;
            // The lines menu is shown only when App.LINES_ENABLED is set. Otherwise it is
            // collapsed and takes no layout space.
            Part_LinesMenu.Visibility = App.LINES_ENABLED ? Visibility.Visible : Visibility.Collapsed;
            CTIController.OnConnectedChange += CTIController_OnConnectedChange;
            
        }

        private void PART_SearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Passing null arguments makes MainGrid_SizeChanged use MainGrid.ActualWidth. It
            // changes the width only if the box is now unfocused and empty.
            MainGrid_SizeChanged(sender, null);
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            RearrangePopup();
        }

        /// <summary>
        /// Moving HorizontalOffset up by 0.01 and straight back leaves the offset as it was. The
        /// two property changes make the open keypad popup recompute its position after the main
        /// window has moved or resized.
        /// </summary>
        private void RearrangePopup()
        {
            if (this.PART_KeypadPopup.IsOpen)
            {
                this.PART_KeypadPopup.HorizontalOffset += 0.01;
                this.PART_KeypadPopup.HorizontalOffset -= 0.01;
            }
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RearrangePopup();
        }

       

        /// <summary>
        /// Attached to the main window's PreviewKeyDown in Loaded, and detached and re-attached by
        /// BlockKeyDown. Any ordinary key moves focus to the search box before the key reaches its
        /// target. For example, pressing "7" while the contact list has focus sends the key on to
        /// the focused search box.
        /// </summary>
        private void ActionTabControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Excluded keys: F1 to F12, the four arrows, Enter/Return, both Windows keys, Tab,
            // Escape, CapsLock, NumLock, Apps and System. Any key whose name contains ALT, CTRL or
            // SHIFT (such as LeftCtrl or RightShift) is also excluded. The ranges rely on the Key
            // enum listing F1 to F12 and Left to Down in order.
            if((e.Key < Key.F1 || e.Key > Key.F12) && (e.Key < Key.Left || e.Key > Key.Down) &&
                e.Key != Key.Return && e.Key != Key.Enter && e.Key != Key.LWin && e.Key != Key.RWin && e.Key != Key.Tab && !e.Key.ToString().ToUpper().Contains("ALT") &&
                !e.Key.ToString().ToUpper().Contains("CTRL") && e.Key != Key.Escape && !e.Key.ToString().ToUpper().Contains("SHIFT")
                && e.Key != Key.CapsLock && e.Key != Key.NumLock && e.Key != Key.Apps && e.Key != Key.System)
            {
                this.PART_SearchBox.Focus();
                // Leaving Handled false lets the key keep routing, so it still reaches the element
                // that now has focus.
                e.Handled = false;
            }
        }

        /// <summary>
        /// The UI changes are posted to the dispatcher before the toggles and menu item are
        /// touched. When connected, both toggles become visible and the phone-conference item
        /// appears unless the PBX type contains "NCP". When disconnected, all three are collapsed.
        /// If fwdBtn is still null before Loaded, the exception is swallowed and nothing changes.
        /// </summary>
        private void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate 
            {
                try
                {
                    if (e.Data)
                    {
                        this.fwdBtn.Visibility = System.Windows.Visibility.Visible;
                        this.dndBtn.Visibility = System.Windows.Visibility.Visible;

                        this.PART_PhoneConferenceMenuItem.Visibility = ProtocolCtip2.PBXType.ToUpper().Contains("NCP") ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        this.fwdBtn.Visibility = System.Windows.Visibility.Collapsed;
                        this.dndBtn.Visibility = System.Windows.Visibility.Collapsed;

                        this.PART_PhoneConferenceMenuItem.Visibility = Visibility.Collapsed;
                    }
                }
                catch
                {

                }
            }));
        }

        
        
        #endregion

        /// <summary>
        /// DependencyProperty reprezentująca szerokość kolumny komentarza - 3/5 szerokości siatki przy aktywnym wyszukiwaniu
        /// </summary>
        public static readonly DependencyProperty CommentWidth5Property =
            DependencyProperty.Register("CommentWidth5", typeof(double), typeof(ActionTabControl),
            new PropertyMetadata(default(double)));

        /// <summary>
        /// Takes one of two values: 3/5 of MainGrid's width while the search box is focused or
        /// holds text, and 1.5/5 while it is empty and unfocused. For a 500-pixel grid that is 300
        /// versus 150.
        /// </summary>
        public double CommentWidth5
        {
            get { return (double)GetValue(CommentWidth5Property); }
            set { SetValue(CommentWidth5Property, value); }
        }
        
        /// <summary>
        /// Acts only when the WatchClipboard setting is on. Pasted text that, after cleaning,
        /// passes IsPhoneNumber replaces the whole search text and the normal paste is cancelled.
        /// Any other text is pasted normally.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (Properties.GalroliaSettings.Default.WatchClipboard)
            {
                /* sprawdzenie czy jest text w schowku */
                string number = string.Empty;
                // The second argument allows formats that can convert to text to count as text.
                bool isText = e.SourceDataObject.GetDataPresent(DataFormats.Text, true);

                if (isText)
                {
                    number = e.SourceDataObject.GetData(DataFormats.Text) as string;
                    number = number.Trim();
                    // Whitespace runs, hyphens and both parentheses are removed one pattern at a
                    // time. For example, "(22) 555-12 34" becomes "22555 1234" after the
                    // whitespace pass and "225551234" at the end.
                    string[] constraints = {@"\s+", @"\-", @"\(", @"\)"};
                    foreach (string constraint in constraints)
                    {
                        number = Regex.Replace(number, constraint, System.String.Empty);
                    }

                    if (!String.IsNullOrEmpty(number) && number.IsPhoneNumber())
                    {
                        this.PART_SearchBox.Text = number;
                        // Cancelling the command stops the default paste, so the cleaned number is
                        // not inserted a second time next to the raw text.
                        e.CancelCommand();
                    }
                }
            }
        }

        private void PART_SearchBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The value read from CommentWidth5 is replaced right away by the grid's actual width.
            // For a 400-pixel grid, the column becomes 400 / 5 * 3 = 240.
            double width = this.CommentWidth5;
            width = this.MainGrid.ActualWidth;
            this.CommentWidth5 = width / 5 * 3;
        }

        void ProtocolCtip2_OnFullSynchronizing(object sender, DataEventArgs<bool> e)
        {
            // Records whether the protocol reports a full synchronisation in progress. The value
            // comes from the static OnFullSynchronizing event subscribed in the constructor.
            this.FullSyncInProgress = e.Data;
        }

        bool FullSyncInProgress = false;
           

        void PART_ShowContactsStar_Unchecked(object sender, RoutedEventArgs e)
        {
            (this.contactsControl as ActionTab.ContactsControl).ShowFavorites = false;

            // With the star off, the book stack is shown in place of the contacts stack, favorites
            // are turned off in the contacts view, and the choice is persisted. A ContactsControl
            // must be linked before the star changes.
            this.ContactsStack.Visibility = System.Windows.Visibility.Hidden;
            this.BookStack.Visibility = System.Windows.Visibility.Visible;
            SaveSettings();
        }

        void PART_ShowContactsStar_Checked(object sender, RoutedEventArgs e)
        {
            (this.contactsControl as ActionTab.ContactsControl).ShowFavorites = true;

            // With the star on, the contacts stack replaces the book stack and the contacts view
            // shows favorites only. SaveSettings then stores InBook as false.
            this.ContactsStack.Visibility = System.Windows.Visibility.Visible;
            this.BookStack.Visibility = System.Windows.Visibility.Hidden;
            SaveSettings();
        }

        /// <summary>
        /// Only non-empty text enables calling and raises OnSearchTextChange. Clearing the box does
        /// not raise it, so listeners keep the last non-empty search until new text arrives. The
        /// comment column width is recalculated in both cases.
        /// </summary>
        void PART_SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(!String.IsNullOrEmpty(PART_SearchBox.Text))
            {
                try
                {
                    // With a null AppUser, the exception is caught and the enabling steps are
                    // skipped. OnSearchTextChange is outside that try block and is still raised.
                    if (!AppUser.HasAnyCall)
                    {
                        IsGreenHandsetEnabled = true;
                    }
                    else
                    { }

                    if (PART_SearchBox.Text.Length > 0)
                    {
                        // SMS and add-to-conference both need text to act on, so they are enabled
                        // here together.
                        PART_SendSmsItem.IsEnabled = true;
                        PART_GreenConfBtn.IsEnabled = true;
                    }
                    else
                    {
                        PART_SendSmsItem.IsEnabled = false;
                        PART_GreenConfBtn.IsEnabled = false;
                    }
                }
                catch
                { }

                if (PART_SearchBox != null && OnSearchTextChange != null)
                {
                    OnSearchTextChange(this, new DataEventArgs<string>(PART_SearchBox.Text));
                }
            }

            // For an empty, unfocused box this restores the narrow 1.5/5 width. For non-empty text
            // the block below sets 3/5 instead.
            MainGrid_SizeChanged(sender, null);

            if(!String.IsNullOrEmpty(PART_SearchBox.Text))
            {
                double width = this.CommentWidth5;
                width = this.MainGrid.ActualWidth;
                this.CommentWidth5 = width / 5 * 3;

            }
        }
       
        /// <summary>
        /// Reads the live keyboard state rather than e.Key, so held combinations are recognised
        /// even if the event comes from the second key of the pair. Settings are saved after every
        /// key press.
        /// </summary>
        void ActionTabControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape asks the host to hide the application and, when the ClearFilters setting is
            // on, also empties the search box.
            if (Keyboard.IsKeyDown(Key.Escape))
            {
                if (this.OnHideAppRequest != null)
                {
                    this.OnHideAppRequest(sender, e);
                }
                if (Properties.GalroliaSettings.Default.ClearFilters) this.PART_SearchBox.Clear();
            }

            // Ctrl+1 goes to contacts through ShowContacts and Ctrl+2 selects tab index 2. Neither
            // applies while LeftAlt is held.
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.D1))
                {
                    ShowContacts();
                }
                if (Keyboard.IsKeyDown(Key.D2))
                {
                    this.PART_Tab.SelectedIndex = 2;
                }
            }

            // LeftShift+F1 selects icon set 1 and LeftShift+F2 selects icon set 0. The cached
            // state images are cleared and the contacts list refreshed so the new icons are
            // loaded.
            if (e.KeyboardDevice.IsKeyDown(Key.LeftShift))
            {
                if (e.KeyboardDevice.IsKeyDown(Key.F1))
                {
                    App.TypeOfIcons = 1;
                    StateConverter.images.Clear();
                    (contactsControl as ActionTab.ContactsControl).RefreshContactsList();
                }
                else if (e.KeyboardDevice.IsKeyDown(Key.F2))
                {
                    App.TypeOfIcons = 0;
                    StateConverter.images.Clear();
                    (contactsControl as ActionTab.ContactsControl).RefreshContactsList();
                }						
            }

            this.SaveSettings();
        }

        /// <summary>
        /// When tab 0 is already selected, the favorites star is turned off, which switches to the
        /// book stack. For example, pressing Ctrl+1 from the history tab first only selects tab 0,
        /// and a second Ctrl+1 then leaves favorites. The star is never turned on here.
        /// </summary>
        public void ShowContacts()
        {
            if (this.PART_Tab.SelectedIndex == 0)
            {
                this.PART_ShowContactsStar.IsChecked = false;
            }
            this.PART_Tab.SelectedIndex = 0;
        }

        /// <summary>
        /// With a secondary key, that key is sent as the modifier around the primary key's stroke.
        /// Without one, only SimulateKeyDown is called for the primary key.
        /// </summary>
        void PressKey(WindowsInput.VirtualKeyCode primaryKey, WindowsInput.VirtualKeyCode? secondaryKey)
        {
            if (secondaryKey != null)
            {
                WindowsInput.InputSimulator.SimulateModifiedKeyStroke((WindowsInput.VirtualKeyCode)secondaryKey, primaryKey);
            }
            else
            {
                WindowsInput.InputSimulator.SimulateKeyDown(primaryKey);
            }
        }

        /// <summary>
        /// Does nothing when the search box is empty. Otherwise focus returns to the search box and
        /// the contacts view places the call. The catch lets callers pass null event arguments.
        /// </summary>
        public void GreenHandsetClicked(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(this.PART_SearchBox.Text))
            {
                this.PART_SearchBox.Focus();

                if (this.contactsControl != null && this.contactsControl is ActionTab.ContactsControl)
                {
                    (this.contactsControl as ActionTab.ContactsControl).CallAction();
                }

                try
                {
                    e.Handled = true;
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Redial for mouse double-clicks. It needs a linked ContactsControl and otherwise does
        /// nothing.
        /// </summary>
        public void GreenHandsetDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            if (this.contactsControl != null && this.contactsControl is ActionTab.ContactsControl)
            {
                (this.contactsControl as ActionTab.ContactsControl).Redial();
            }
        }

        /// <summary>
        /// Same redial action with a plain routed-event signature, so it can also serve as a
        /// Click-style handler.
        /// </summary>
        public void GreenHandsetDoubleClicked(object sender, RoutedEventArgs e)
        {
            if (this.contactsControl != null && this.contactsControl is ActionTab.ContactsControl)
            {
                (this.contactsControl as ActionTab.ContactsControl).Redial();
            }
        }

        /// <summary>
        /// Builds a contact for the conference from the search text. Text passing IsPhoneNumber is
        /// looked up with FindContactByNumber; any other text goes through
        /// GetMatchingContactForComment. AddContactToConference is raised only when a contact
        /// results and AppUser is set.
        /// </summary>
        private void GreenConfClicked(object sender, RoutedEventArgs e)
        {
            string number = this.PART_SearchBox.Text;
            Contact newContact = null;
            if (!String.IsNullOrEmpty(number))
            {
                if (number.IsPhoneNumber())
                {
                    if (this.AppUser != null)
                    {
                        newContact = this.AppUser.FindContactByNumber(number);

                        if (newContact == null)
                        {
                            /* powinno znaleźć, bo to keypad ale jakby co to tworzymy */
                            newContact = new Contact() { Comment = number };
                            newContact.Phones = new ObservableCollection<Phone>();
                            newContact.Phones.Add(new Phone() { Number = number });
                        }
                    }
                }
                else
                {
                    if (this.AppUser != null)
                    { 
                        newContact = this.AppUser.GetMatchingContactForComment(number); 
                    }
                }

                if (newContact != null)
                {
                    if (this.AddContactToConference != null)
                    {
                        this.AddContactToConference(this, new DataEventArgs<Contact>(newContact));
                    }
                }
            } 
        }

        /// <summary>
        /// Focus goes back to the search box first, so the contacts view acts on the current text.
        /// Handled stops the click from routing further.
        /// </summary>
        private void PART_SendSmsItem_Click(object sender, RoutedEventArgs e)
        {
            this.PART_SearchBox.Focus();

            if (this.contactsControl != null && this.contactsControl is ActionTab.ContactsControl)
            {
                (this.contactsControl as ActionTab.ContactsControl).SendMessageAction();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Raises CloseConferenceEvent, then detaches win_Deactivated from the window that contains
        /// sender. This undoes the hook made by the IsConference setter.
        /// </summary>
        private void CloseConferenceClick(object sender, RoutedEventArgs e)
        {
            if(this.CloseConferenceEvent != null)
            {
                this.CloseConferenceEvent(this, EventArgs.Empty);
            }
            Window win = Window.GetWindow(sender as DependencyObject);
            if(win != null)
            {
                win.Deactivated -= win_Deactivated;
            }
        }

        /// <summary>
        /// OK and close both raise events only. Any conference state is changed by their
        /// subscribers, not here.
        /// </summary>
        private void OnConferenceOKClick(object sender, RoutedEventArgs e)
        {
            if(this.OkConferenceEvent != null)
            {
                this.OkConferenceEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unlike AddContact, which uses this control as sender, this passes the clicked item as
        /// the event sender.
        /// </summary>
        private void PART_AddItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAddContact != null)
            {
                this.OnAddContact(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// OnCallReject carries no data. The subscriber decides which call to end.
        /// </summary>
        private void RedHandsetClicked(object sender, RoutedEventArgs e)
        {
            if(OnCallReject != null)
            {
                OnCallReject(this, new EventArgs());
            }
        }

        private void PART_DialBoard_KeyDown(object sender, KeyEventArgs e)
        {
            this.PART_SearchBox.Focus();
        }

        /// <summary>
        /// InBook is set to true before it is read below. Every load therefore starts with the
        /// favorites star off and the book stack visible, whatever was saved before.
        /// </summary>
        private void ActionTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            ProtocolCtip2.OnHistoryNumber += new EventHandler<DataEventArgs<int?>>(ProtocolCtip2_OnHistoryNumber);
            Properties.GalroliaSettings.Default.InBook = true;

            // A saved tab index of zero or more is restored. A negative saved value falls back to
            // tab 0 with the book view.
            if (Properties.GalroliaSettings.Default.ActionTab >= 0)
            {
                this.PART_Tab.SelectedIndex = Properties.GalroliaSettings.Default.ActionTab;
                PART_ShowContactsStar.IsChecked = !Properties.GalroliaSettings.Default.InBook;

                if(Properties.GalroliaSettings.Default.InBook)
                {
                    this.ContactsStack.Visibility = System.Windows.Visibility.Hidden;
                    this.BookStack.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                this.PART_Tab.SelectedIndex = 0;
                PART_ShowContactsStar.IsChecked = false;
                this.ContactsStack.Visibility = System.Windows.Visibility.Hidden;
                this.BookStack.Visibility = System.Windows.Visibility.Visible;
            }

            // Settings are written only when a user is assigned. SaveSettings follows the same
            // rule.
            if (this.AppUser != null)
            {
                Properties.GalroliaSettings.Default.Save();
            }

            // After the DND toggle is found, its check handlers are attached and run once to set
            // the initial tooltip. It stays hidden until CTIController reports a connection.
            this.dndBtn = VisualChild.FindVisualChildByName<ToggleButton>(this, "PART_DndBtn");
            if(this.dndBtn != null)
            {
                this.dndBtn.Checked += new RoutedEventHandler(dndBtn_CheckedChange);
                this.dndBtn.Unchecked += new RoutedEventHandler(dndBtn_CheckedChange);
                dndBtn_CheckedChange(sender, e);
                this.dndBtn.Visibility = System.Windows.Visibility.Hidden;
            }

            // The forward toggle is handled the same way. Its initial fwdBtn_CheckedChange call
            // also copies the user's forwarding settings into the backup objects.
            this.fwdBtn = VisualChild.FindVisualChildByName<ToggleButton>(this, "PART_FwdBtn");
            if (this.fwdBtn != null)
            {
                this.fwdBtn.Checked += new RoutedEventHandler(fwdBtn_CheckedChange);
                this.fwdBtn.Unchecked += new RoutedEventHandler(fwdBtn_CheckedChange);
                fwdBtn_CheckedChange(sender, e);

                this.fwdBtn.Visibility = System.Windows.Visibility.Hidden;
            }

            // The toggles exist only from here on: a user set before that is set again to bind them.
            if (this.AppUser != null)
            {
                this.AppUser.PropertyChanged -= AppUser_PropertyChanged;
                this.AppUser = this.AppUser;
            }

            // Stays hidden until CTIController_OnConnectedChange reports a connection and the PBX
            // type allows it.
            this.PART_PhoneConferenceMenuItem.Visibility = System.Windows.Visibility.Hidden;

            // A saved filter index of zero or more is restored. Otherwise index 3 is selected,
            // which also raises OnFilterChange through FilterSelectionChanged.
            if (Properties.GalroliaSettings.Default.FilterTab >= 0)
            {
                this.PART_FilterBox.SelectedIndex = Properties.GalroliaSettings.Default.FilterTab;
            }
            else
            {
                this.PART_FilterBox.SelectedIndex = 3;             
            }

            ProtocolCtip2.OnSynchronizing += new EventHandler<DataEventArgs<Boolean>>(ProtocolCtip2_OnSynchronizing);
            this.SearchStringCombo = VisualChild.FindVisualChildByName<ComboBox>(this, "ComboSearchString");
            if(this.SearchStringCombo != null)
            {
                this.SearchStringCombo.DropDownClosed += SearchStringCombo_DropDownClosed;
            }

            this.PART_FilterBox.DropDownOpened += PART_FilterBox_DropDownOpenedClosed;
            this.PART_FilterBox.DropDownClosed += PART_FilterBox_DropDownOpenedClosed;

            ((Application.Current.MainWindow as PhoneCTIWindow)).PreviewKeyDown += this.ActionTabControl_PreviewKeyDown;
            
            Application.Current.MainWindow.SizeChanged += MainWindow_SizeChanged;
            Application.Current.MainWindow.LocationChanged += MainWindow_LocationChanged;

            // Hiding the main window closes the keypad popup, so it does not stay on screen
            // without its window.
            Application.Current.MainWindow.IsVisibleChanged += MainWindow_IsVisibleChanged;

            // Sets the initial comment column width from the grid's actual width, using the
            // empty-box rule.
            MainGrid_SizeChanged(null, null);
        }

        /// <summary>
        /// Zamyka się poprzez wyzwolenie zdarzenia
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void win_Deactivated(object sender, EventArgs e)
        {
            // Acts only during a conference. The deactivated window is passed as sender, so
            // CloseConferenceClick detaches the handler from that same window.
            if(IsConference)
            {
                this.CloseConferenceClick(sender, null);
            }
        }

        

        /// <summary>
        /// Wired to both DropDownOpened and DropDownClosed of the filter box in Loaded, with an
        /// empty body.
        /// </summary>
        void PART_FilterBox_DropDownOpenedClosed(object sender, EventArgs e)
        {
        }


        #region Events
        /// <summary>
        /// Both drop-down styles are looked up on every notification, and the button style is
        /// switched only when both are found. HasAnyCall drives the handset buttons, HistoryNumber
        /// the history count and LastDialed the redial state.
        /// </summary>
        void AppUser_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Style GreenDropDownStyle = FindResource("GreenDropDownButtonStyle") as Style;
			Style RedDropDownStyle = FindResource("RedDropDownButtonStyle") as Style;

            if (e.PropertyName == "HasAnyCall")
            {
                // The SMS item follows the search text alone, whether or not a call is active.
                if (!String.IsNullOrEmpty(PART_SearchBox.Text) && PART_SearchBox.Text.Length > 0)
                {
                    PART_SendSmsItem.IsEnabled = true;
                }
                else
                {
                    PART_SendSmsItem.IsEnabled = false;
                }

                // Three cases: no call with text shows the green handset, "Make Call" and the
                // green style; an active call shows the red handset, "End Call" and the red style
                // with call items disabled; no call and empty text looks like the first case, with
                // the call items enabled as well.
                if (!AppUser.HasAnyCall && PART_SearchBox.Text.Length > 0)
                {
                    IsGreenHandsetEnabled = true;
                    // uaktywnia redial bo PART_GREEN_HANDSET aktywne

                    PART_GreenHandsetBtn.Visibility = Visibility.Visible;
                    PART_RedHandsetBtn.Visibility = Visibility.Hidden;
                    PART_CallItem.Header = I18N._("Make Call");
                    if (GreenDropDownStyle != null && RedDropDownStyle!=null)
                    {
                        AddAdditionalFuncBtn.Style = GreenDropDownStyle;
                    }
                }
                else if (AppUser.HasAnyCall)
                {
                    IsGreenHandsetEnabled = false;
                    // blokuje redial bo PART_GREEN_HANDSET nieaktywne

                    PART_RedHandsetBtn.Visibility = Visibility.Visible;
                    PART_GreenHandsetBtn.Visibility = Visibility.Hidden;
                    PART_CallItem.Header = I18N._("End Call");
                    if (GreenDropDownStyle != null && RedDropDownStyle != null)
                    {
                        AddAdditionalFuncBtn.Style = RedDropDownStyle;
                    }
                }
                else
                {
                    // gdy nie pole tekstowe jest puste i nie włączona rozmowa
                    IsGreenHandsetEnabled = true;
                    // uaktywnia redial bo PART_GREEN_HANDSET aktywne

                    PART_GreenHandsetBtn.Visibility = Visibility.Visible;
                    PART_RedHandsetBtn.Visibility = Visibility.Hidden;
                    PART_CallItem.Header = I18N._("Make Call");

                    if (GreenDropDownStyle != null && RedDropDownStyle != null)
                    {
                        AddAdditionalFuncBtn.Style = GreenDropDownStyle;
                    }
                }
            }
            else if (e.PropertyName == "HistoryNumber")
            {
                // A negative count is ignored, so the control keeps the last valid number.
                if (AppUser.HistoryNumber >= 0)
                {
                    this.HistoryNumber = AppUser.HistoryNumber;
                }
            }  
            else if (e.PropertyName == "LastDialed")
            {
                // An empty LastDialed is ignored, so an earlier redial number and CanRedial stay
                // as they were.
                if(!String.IsNullOrEmpty(AppUser.LastDialed))
                {
                    this.CanRedial = true;
                    this.RedialNumber = AppUser.LastDialed;
                }
            }
        }

        #endregion

        void SearchStringCombo_DropDownClosed(object sender, EventArgs e)
        {
            // If nothing is selected, or the item is not a string, the current text is kept.
            // Setting Text raises TextChanged and from there OnSearchTextChange.
            this.PART_SearchBox.Text = (sender as System.Windows.Controls.ComboBox).SelectedItem as string ?? this.PART_SearchBox.Text;
        }

        void ProtocolCtip2_OnSynchronizing(object sender, DataEventArgs<bool> e)
        {
            
        }

        private void ExpandGroups(object sender, RoutedEventArgs e)
        {
            // The control only raises the request. The expand or collapse and the
            // IsAnyNodeExpanded update come from the subscriber.
            if(this.OnExpandGroups != null)
            {
                this.OnExpandGroups(this, EventArgs.Empty);
            }
        }

        private void AddContact(object sender, RoutedEventArgs e)
        {
            if (this.OnAddContact != null)
            {
                this.OnAddContact(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reuses the command handler with null command arguments. OnBookSelected carries the
        /// inverse of the DisplayCallWindow setting.
        /// </summary>
        public void ShowBook(object sender, RoutedEventArgs e)
        {
            this.BookButton_Click(sender, null);
        }

        public void ShowLines(object sender, RoutedEventArgs e)
        {
            if (this.OnLinesSelected != null)
            {
                // Always reports true. The sender is the element that was clicked.
                this.OnLinesSelected(sender, new DataEventArgs<bool>(true));
            }            
        }

        //////////////////////////////////////// ADD GROUP BUTTON / MENU ITEM /////////////////////////////////////////
        private void AddGroup(object sender, RoutedEventArgs e)
        {
            // Group creation is left to the subscriber of OnAddGroup.
            if(this.OnAddGroup != null)
            {
                this.OnAddGroup(this, EventArgs.Empty);
            }
        }
                
        /// <summary>
        /// Reacts on change of the number filter
        /// </summary>
        private void FilterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the filter box's selected index, which is -1 when nothing is selected.
            if(this.OnFilterChange != null)
            {
                this.OnFilterChange(this, new DataEventArgs<int>(this.PART_FilterBox.SelectedIndex));
            }
        }

        private void ProtocolCtip2_OnHistoryNumber(object sender, DataEventArgs<int?> e)
        {
        }


        //---------------------------------   forward  -------------------------------
        private void fwdBtn_CheckedChange(object sender, RoutedEventArgs e)
        {
            // On every check change, each non-null forwarding object of AppUser (Fwd, FwdAll,
            // FwdNoAnswer and FwdOnBusy) is copied field by field into a new backup object,
            // replacing the previous backup.
            if (this.AppUser != null && this.AppUser.Fwd != null)
            {
                this.AppUser.FwdBackup = new UserFwd();
                this.AppUser.FwdBackup.IsOn = this.AppUser.Fwd.IsOn;
                this.AppUser.FwdBackup.Number = this.AppUser.Fwd.Number;
                this.AppUser.FwdBackup.RingCount = this.AppUser.Fwd.RingCount;
                this.AppUser.FwdBackup.Status = this.AppUser.Fwd.Status;
                this.AppUser.FwdBackup.Type = this.AppUser.Fwd.Type;
            }

            if (this.AppUser != null && this.AppUser.FwdAll != null)
            {
                this.AppUser.FwdAllBackup = new UserFwdAll();
                this.AppUser.FwdAllBackup.IsOn = this.AppUser.FwdAll.IsOn;
                this.AppUser.FwdAllBackup.Number = this.AppUser.FwdAll.Number;
            }

            if (this.AppUser != null && this.AppUser.FwdNoAnswer != null)
            {
                this.AppUser.FwdNoAnswerBackup = new UserFwdNoAnswer();
                this.AppUser.FwdNoAnswerBackup.IsOn = this.AppUser.FwdNoAnswer.IsOn;
                this.AppUser.FwdNoAnswerBackup.Number = this.AppUser.FwdNoAnswer.Number;
                this.AppUser.FwdNoAnswerBackup.RingTime = this.AppUser.FwdNoAnswer.RingTime;
            }

            if (this.AppUser != null && this.AppUser.FwdOnBusy != null)
            {
                this.AppUser.FwdOnBusyBackup = new UserFwdOnBusy();
                this.AppUser.FwdOnBusyBackup.IsOn = this.AppUser.FwdOnBusy.IsOn;
                this.AppUser.FwdOnBusyBackup.Number = this.AppUser.FwdOnBusy.Number;
            }

            // An indeterminate toggle (IsChecked null) leaves the tooltip unchanged and the
            // backups as copied. For a PBX type without "NCP", FwdBackup.IsOn is set opposite to
            // the toggle: checked stores false, unchecked stores true.
            if (this.fwdBtn != null && this.fwdBtn.IsChecked.HasValue)
            {
                if (this.fwdBtn.IsChecked.Value)
                {
                    this.fwdBtn.ToolTip = I18N._("Forwarding - deactivate");
                    if (this.AppUser != null && this.AppUser.FwdBackup != null && !ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                    {
                        this.AppUser.FwdBackup.IsOn = false;
                    }
                }
                else
                {
                    this.fwdBtn.ToolTip = I18N._("Forwarding - activate");
                    if (this.AppUser != null && this.AppUser.FwdBackup != null && !ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                    {
                        this.AppUser.FwdBackup.IsOn = true;
                    }
                }
            }
        }



        private void dndBtn_CheckedChange(object sender, RoutedEventArgs e) 
        {
            // GetValueOrDefault treats null as false, but the else-branch needs an explicit false,
            // so an indeterminate toggle keeps its previous tooltip. dndBtn must be non-null,
            // which Loaded checks before the first call.
            if(this.dndBtn.IsChecked.GetValueOrDefault()) 
            {
                this.dndBtn.ToolTip = I18N._("Do not disturb - deactivate");
            } 
            else if(this.dndBtn.IsChecked == false) 
            {
                this.dndBtn.ToolTip = I18N._("Do not disturb - activate");
            }
        }
        
        #region events propagation

        /// <summary>
        /// The accessors are empty, so subscriptions are discarded and the event is never raised.
        /// </summary>
        public event EventHandler OnSettingsEvent
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Raised by CloseConferenceClick, which the close button and win_Deactivated both reach.
        /// </summary>
        public event EventHandler CloseConferenceEvent;

        public event EventHandler OkConferenceEvent;


        #endregion

        #region Methods
        public void LinkDialBoard(IWPFControl ctrl)
        {
            // Places the keypad view returned by ctrl into the keypad popup. The handle must be a
            // UIElement, or the cast fails.
            this.PART_KeypadStack.Child = (UIElement)ctrl.GetHandle();
        }

        /// <summary>
        /// Updates application state upon the user switching between tabs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PART_Tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selections in lists or combo boxes
            // inside the tabs also reach this handler. Comparing PART_Tab.SelectedIndex with
            // LastTabSelection lets those pass without effect. LastTabSelection starts null, so
            // the first tab change is always processed.
            if (this.LastTabSelection != this.PART_Tab.SelectedIndex)
            {
                // Leaving index 2 tells the linked history view to unload, and only when it is a
                // HistoryControl.
                if ( this.historyControl != null && this.historyControl is ActionTab.HistoryControl && this.LastTabSelection == 2)
                {
                    (this.historyControl as ActionTab.HistoryControl).HistoryControl_Unloaded(sender, null);
                }

                // The sender is normally the TabControl, so the selected TabItem is read from
                // SelectedItem.
                TabItem tab = sender as TabItem;
                if (tab == null)
                {
                    tab = (sender as TabControl).SelectedItem as TabItem;
                }

                // The single contacts view is cleared from one tab's Content before it is set on
                // the other. A WPF element cannot be the content of two places at once. The Book
                // tab also forces favorites off.
                if (this.contactsControl != null)
                {
                    if (tab == this.PART_Contacts)
                    {
                        if (this.PART_Book != null)
                        {
                            this.PART_Book.Content = null;
                        }

                        this.PART_Contacts.Content = this.contactsControl;
                        this.SaveSettings();
                        this.PART_FiltersBorder.Visibility = Visibility.Visible;
                    }
                    else if (tab == this.PART_Book)
                    {
                        if (this.PART_Contacts != null)
                        {
                            this.PART_Contacts.Content = null;
                        }

                        this.PART_Book.Content = this.contactsControl;
                        (this.contactsControl as ActionTab.ContactsControl).ShowFavorites = false;
                        this.SaveSettings();
                        this.PART_FiltersBorder.Visibility = Visibility.Visible;
                    }
                    else if (tab == this.PART_DialBoard)
                    {
                        this.SaveSettings();
                        // The dial-board and history tabs hide the contact filters, while the
                        // contacts and book tabs show them.
                        this.PART_FiltersBorder.Visibility = Visibility.Hidden;
                    }
                    else if (tab == this.PART_History)
                    {
                        this.SaveSettings();
                        this.PART_FiltersBorder.Visibility = Visibility.Hidden;
                    }
                }
                // Recording the index here makes later bubbling SelectionChanged events with the
                // same index do nothing.
                this.LastTabSelection = this.PART_Tab.SelectedIndex;
            }
        }

        /// <summary>
        /// Stores the selected tab index and InBook as the inverse of the favorites star. The star
        /// must not be indeterminate, because IsChecked.Value is read. The settings file is saved
        /// only when a user is assigned.
        /// </summary>
        private void SaveSettings()
        {
            Properties.GalroliaSettings.Default.ActionTab = this.PART_Tab.SelectedIndex;
            Properties.GalroliaSettings.Default.InBook = !PART_ShowContactsStar.IsChecked.Value;

            if (this.AppUser != null)
            {
                Properties.GalroliaSettings.Default.Save();
            }
        }

        /// <summary>
        /// Holds the index handled last by PART_Tab_SelectionChanged, and is null until the first
        /// tab change.
        /// </summary>
        private int? LastTabSelection = null;

        /// <summary>
        /// Must be called before any handler that casts contactsControl. The view first appears on
        /// the Contacts tab.
        /// </summary>
        public void LinkContacts(IWPFControl ctrl)
        {
            contactsControl = ctrl.GetHandle();
            this.PART_Contacts.Content = contactsControl;
        }

        public void LinkHistoryBoard(IWPFControl ctrl)
        {
            // The history view is shown in the History tab and also kept for the unload call in
            // PART_Tab_SelectionChanged.
            this.PART_History.Content = (UIElement)ctrl.GetHandle();
            historyControl = ctrl.GetHandle();
        }

        public void LinkBook(IWPFControl ctrl)
        {
            // This content is replaced as soon as the Contacts or Book tab is selected, because
            // PART_Tab_SelectionChanged clears or overwrites PART_Book.Content.
            this.PART_Book.Content = (UIElement)ctrl.GetHandle();
        }

        /// <summary>
        /// This and the next two Link methods accept their argument and do nothing with it.
        /// </summary>
        public void LinkConferences(IWPFControl ctrl)
        {
        }

        public void LinkBookControlPhone(IBookControlPhone ctrl)
        {
        }

        public void LinkForwardedTab(IWPFControl ctrl)
        {
        }
       
        public AppUser GetAppUser()
        {
            return AppUser;
        }
        
        public void SetAppUser(AppUser appUser)
        {
            // Goes through the AppUser property setter, so the PropertyChanged subscription and
            // the toggle bindings happen here too.
            AppUser = appUser;
        }

        public void SetExpandAllVisibility(Visibility visibility)
        {
            // Forwards to ExpandAllVisibility, which writes straight to the expand button.
            ExpandAllVisibility = visibility;
        }

        public void SetIsAnyNodeExpanded(bool value)
        {
            // Goes through the IsAnyNodeExpanded setter, so the button label and tooltip follow.
            IsAnyNodeExpanded = value;
        }

        public QualaZo.QualaZo_II.Tools.SpecialComboBox GetSearchBox()
        {
            // Exposes the search box itself, so callers can read or change the search text
            // directly.
            return PART_SearchBox;
        }

        public TabControl GetTabs()
        {
            return PART_Tab;
        }

        public TabItem GetTabHistory()
        {
            return PART_History;
        }

        public TabItem GetTabDialBoard()
        {
            return PART_DialBoard;
        }
        #endregion

        public void AppCurrentState(IBaseStateElement currentState)
        {
        }

        public bool IsHistoryVisible()
        {
            // Reports whether the History tab is selected, not whether the window is actually on
            // screen.
            return PART_History.IsSelected;
        }

        public void MarkHistoryFlash()
        {
        }

        /// <summary>
        /// Inicjalizuje komendy z zamkniętego kontekstu
        /// </summary>
        private void InitCommandsBridge()
        {
            // Commands executed by elements inside this control route up to these bindings.
            // ShowBook is served by the same handler as ShowBook(object, RoutedEventArgs).
            CommandBindings.Add(new CommandBinding(WPFCommands.CallContact, DoOnCallCommandExecuted));
            CommandBindings.Add(new CommandBinding(WPFCommands.ShowHistory, DoOnShowHistory));
            CommandBindings.Add(new CommandBinding(WPFCommands.SetService, DoOnSetService));
            CommandBindings.Add(new CommandBinding(WPFCommands.ShowBook, BookButton_Click));
        }

        /// <summary>
        /// Builds a template Contact for the requested service from AppUser's current settings and
        /// raises OnTurnOnService or OnTurnOffService with it. Nothing is raised unless both events
        /// have subscribers and a template was made. Any exception, such as a null AppUser or a
        /// null ring value, is swallowed, and then no event is raised either.
        /// </summary>
        public void SetService(bool isOn, EServices serviceName, bool showConfig)
        {
            try
            {
                Contact template = null;
                
                switch (serviceName)
                {
                    case EServices.Dnd:
                        template = new ContactDnd();
                        break;

                    // For a PBX type containing "NCP", the Fwd template is always configurable and
                    // an "off" request becomes "on". Unchecking forward there therefore raises
                    // OnTurnOnService with a configurable template instead of OnTurnOffService.
                    case EServices.Fwd:
                        if (this.AppUser.Fwd != null)
                        {
                            template = new ContactFwd
                            {
                                Number = this.AppUser.Fwd.Number,
                                RingCount = (int)this.AppUser.Fwd.RingCount.Value,
                                IsConfigurable = ProtocolCtip2.PBXType.ToUpper().Contains("NCP") ? true : showConfig,
                                Status = this.AppUser.Fwd.Status,
                                Type = this.AppUser.Fwd.Type
                            };

                            if (!isOn && ProtocolCtip2.PBXType.ToUpper().Contains("NCP"))
                            {
                                isOn = true;
                            }
                        }
                        break;

                    case EServices.FwdAll:
                        if (this.AppUser.FwdAll != null)
                        {
                            template = new ContactFwdAll
                            {
                                Number = this.AppUser.FwdAll.Number,
                                IsConfigurable = showConfig
                            };
                        }
                        break;

                    case EServices.FwdOnBusy:
                        if (this.AppUser.FwdOnBusy != null)
                        {
                            template = new ContactFwdOnBusy
                            {
                                Number = this.AppUser.FwdOnBusy.Number,
                                IsConfigurable = showConfig
                            };
                        }
                        break;

                    case EServices.FwdNoAnswer:
                        if (this.AppUser.FwdNoAnswer != null)
                        {
                            template = new ContactFwdNoAnswer
                            {
                                Number = this.AppUser.FwdNoAnswer.Number,
                                RingTime = (int)this.AppUser.FwdNoAnswer.RingTime.Value,
                                IsConfigurable = showConfig
                            };
                        }
                        break;
                }

                if (this.OnTurnOffService != null && this.OnTurnOnService != null && template != null)
                {
                    if (isOn)
                    {
                        // A forwarding template with an empty number is always marked configurable
                        // when turned on, so the subscriber is asked for the number.
                        if (template is ContactFwdService && (template as ContactFwdService).Number.IsEmpty())
                        {
                            (template as ContactFwdService).IsConfigurable = true;
                        }
                        this.OnTurnOnService(this, new DataEventArgs<Contact>(template));
                    }
                    else if (!isOn)
                    {
                        this.OnTurnOffService(this, new DataEventArgs<Contact>(template));
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// The command parameter's text must name an EServices member, otherwise nothing happens.
        /// The on/off state comes from the ToggleButton that raised the command, and setup is shown
        /// unless DoNotShowFwdSetup is set.
        /// </summary>
        private void DoOnSetService(object sender, ExecutedRoutedEventArgs e)
        {
            if (Enum.IsDefined(typeof(EServices), e.Parameter.ToString()))
            {
                SetService((e.OriginalSource as System.Windows.Controls.Primitives.ToggleButton).IsChecked.GetValueOrDefault() == true, 
                    (EServices)Enum.Parse(typeof(EServices), e.Parameter.ToString()),
                    !Properties.GalroliaSettings.Default.DoNotShowFwdSetup);
            }
        }

        public System.Windows.Controls.Control GetHandle()
        {
            // Returns this control, so it can be placed into a host container.
            return this as UserControl;
        }

        /// <summary>
        /// Empty accessors: subscriptions are discarded and the event is never raised.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility
        {
            add { }
            remove { }
        }

        public void RestoreState()
        {
            
        }

        public void LockState(bool block)
        {
            
        }

        private void DoOnShowHistory(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the web history page through Button_Click with fresh routed-event arguments.
            Button_Click(this, new RoutedEventArgs());
        }

        #region IServicesPanelControl Members
        /// <summary>
        /// The command parameter must be a Contact, and OnNumberSeleceted must have a subscriber.
        /// The number is sent only once per routed execution, because the command is marked
        /// handled.
        /// </summary>
        private void DoOnCallCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // blokada zbędnych połączeń
            if (!e.Handled)
            {
                this.OnNumberSeleceted(sender, new DataEventArgs<string>((e.Parameter as Contact).Number));
                e.Handled = true;
            }
        }

        private void BookButton_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.OnBookSelected != null)
            {
                // Reports the inverse of the DisplayCallWindow setting as the event data.
                this.OnBookSelected(sender, new DataEventArgs<bool>(!Properties.GalroliaSettings.Default.DisplayCallWindow));
            }
        }

        private void AddContactFromBookButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnContactFromBookSelected != null)
            {
                this.OnContactFromBookSelected(sender, new EventArgs());
            }
        }

        private void AddGroupFromBookButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnGroupFromBookSelected != null)
            {
                this.OnGroupFromBookSelected(sender, new EventArgs());
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the history page with the shell's default handler, at the configured address
            // and web port. The phone number and PIN are escaped with Uri.EscapeDataString and a
            // null setting becomes empty, so "12 34" is sent as "12%2034". Afterwards
            // OnHistoryVisibility(true) is raised.
            Process p = new Process();
            string address = Properties.GalroliaSettings.Default.IpAddress;
            string user = Uri.EscapeDataString(Properties.GalroliaSettings.Default.PhoneNumber ?? string.Empty);
            string pin = Uri.EscapeDataString(Properties.GalroliaSettings.Default.Pin ?? string.Empty);
            string webPort = Properties.GalroliaSettings.Default.WebPort.ToString();
            p.StartInfo.FileName = "http://" + address + ":" + webPort + "/webcti/history.php?unread=1&auth_login=" + user + "&auth_pass=" + pin;
            p.StartInfo.UseShellExecute = true;
            p.Start();

            if (this.OnHistoryVisibility != null)
            {
                this.OnHistoryVisibility(sender, new DataEventArgs<bool>(true));
            }
        }

        public void ServiceAdded(Contact cb)
        {
            
        }

        public void ServiceRemoved(Contact cb)
        {
        }

        #region event propagation
        /// <summary>
        /// SetService needs both this and OnTurnOnService to have subscribers before it raises
        /// either one.
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> OnTurnOffService;

        public event EventHandler<DataEventArgs<Contact>> OnTurnOnService;

        #endregion

        #endregion

        public event EventHandler<DataEventArgs<int>> OnFilterChange;

        /// <summary>
        /// Raised only for non-empty search text, by PART_SearchBox_TextChanged.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnSearchTextChange;

        public event EventHandler OnExpandGroups;

        public event EventHandler OnAddContact;

        public event EventHandler OnAddGroup;

        /// <summary>
        /// Raised by the red handset button only.
        /// </summary>
        public event EventHandler OnCallReject;

        /// <summary>
        /// Raised when Escape is held during a key press in this control.
        /// </summary>
        public event EventHandler OnHideAppRequest;

        public event EventHandler OnShowSettings;

        public event EventHandler OnGoToWeb;

        public event EventHandler OnKillWindow;

        public event EventHandler OnUpdate;

        public event EventHandler OnSendReportClick;

        public event EventHandler OnShowAboutWindow;

        /// <summary>
        /// Raised with true after the web history page has been opened.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnHistoryVisibility;

        /// <summary>
        /// Zdarzenie przekazujące wybrany numer
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnNumberSeleceted;

        public event EventHandler<DataEventArgs<bool>> OnBookSelected;

        public event EventHandler<DataEventArgs<bool>> OnLinesSelected;

        /// <summary>
        /// Carries "Text" or "Voice", depending on which conference entry was chosen.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnConfSelected;

        /// <summary>
        /// Raised by GreenConfClicked with a contact that was found or newly built.
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> AddContactToConference;

        public event EventHandler OnContactFromBookSelected;

        public event EventHandler OnGroupFromBookSelected;

        #region More
        /// <summary>
        /// Each "More" menu handler closes the popup first and then raises its own event. This one
        /// requests a text conference.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            PART_MorePopup.IsOpen = false;

            if (this.OnConfSelected != null)
            {
                this.OnConfSelected(sender, new DataEventArgs<string>("Text"));
            }
        }

        /// <summary>
        /// Asks the host to open the web interface.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            PART_MorePopup.IsOpen = false;

            if (this.OnGoToWeb != null)
            {
                this.OnGoToWeb(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the host to run an update.
        /// </summary>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            PART_MorePopup.IsOpen = false;
            if (this.OnUpdate != null)
            {
                this.OnUpdate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the host to show the settings.
        /// </summary>
        private void Button_Click_4(object sender, RoutedEventArgs e)
        {
            PART_MorePopup.IsOpen = false;

            if (this.OnShowSettings != null)
            {
                this.OnShowSettings(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the host to send a report.
        /// </summary>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            PART_MorePopup.IsOpen = false;
            if (this.OnSendReportClick != null)
            {
                this.OnSendReportClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the host to show the about window.
        /// </summary>
        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            PART_MorePopup.IsOpen = false;
            if (this.OnShowAboutWindow != null)
            {
                this.OnShowAboutWindow(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Asks the host to close the window. Unlike PART_Close_Click, the control does not close
        /// it itself.
        /// </summary>
        private void Button_Click_7(object sender, RoutedEventArgs e)
        {
            PART_MorePopup.IsOpen = false;
            if (this.OnKillWindow != null)
            {
                this.OnKillWindow(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Opens a help address with the shell's default handler. The address is passed through
        /// I18N._, so a translation can supply a different one.
        /// </summary>
        private void Button_Click_8(object sender, RoutedEventArgs e)
        {
            PART_MorePopup.IsOpen = false;
            new Process
            {
                StartInfo = {
                    FileName = I18N._("http://pubwiki.galrolia.com/index.php/PhoneCTI"),
                    UseShellExecute = true,
                }
            }.Start();
        }

        /// <summary>
        /// The menu header is compared with the translated "Text" and "Phone " strings, including
        /// the trailing space. A match raises OnConfSelected with "Text" or "Voice"; any other
        /// header does nothing.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;

            if (menuItem != null)
            {
                if(menuItem.Header.ToString() == I18N._("Text"))
                {
                    if (this.OnConfSelected != null)
                    {
                        this.OnConfSelected(sender, new DataEventArgs<string>("Text"));
                    }
                }
                if(menuItem.Header.ToString() == I18N._("Phone "))
                {
                    if (this.OnConfSelected != null)
                    {
                        this.OnConfSelected(sender, new DataEventArgs<string>("Voice"));
                    }
                }
            }
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            PART_SearchBox.Focus();
        }
        /// <summary>
        /// True detaches the main window's preview key handler, so typing no longer jumps to the
        /// search box. False attaches it again, and each call with false adds one more
        /// subscription.
        /// </summary>
        public void BlockKeyDown(bool p)
        {
            if (p)
            {
                (Application.Current.MainWindow as PhoneCTIWindow).PreviewKeyDown -= this.ActionTabControl_PreviewKeyDown;
            }
            else
            {
                (Application.Current.MainWindow as PhoneCTIWindow).PreviewKeyDown += this.ActionTabControl_PreviewKeyDown;
            }
        }

        /// <summary>
        /// Only opens the "More" popup. Closing happens in each menu handler or through the popup's
        /// own behaviour.
        /// </summary>
        private void Button_Click_9(object sender, RoutedEventArgs e)
        {
            if (!PART_MorePopup.IsOpen)
            {
                PART_MorePopup.IsOpen = true;
            }
        }

        private void PART_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes the main window directly, without raising any event.
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// Toggles the keypad popup open or closed on each click.
        /// </summary>
        private void PART_KeypadButton_Click(object sender, RoutedEventArgs e)
        {
            if (!PART_KeypadPopup.IsOpen)
            {
                PART_KeypadPopup.IsOpen = true;
            }
            else
            {
                PART_KeypadPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes the keypad and also unchecks the keypad toggle button, so the button shows the
        /// popup as closed.
        /// </summary>
        private void Button_Click_10(object sender, RoutedEventArgs e)
        {
            if (PART_KeypadPopup.IsOpen)
            {
                PART_KeypadPopup.IsOpen = false;
                this.PART_KeypadButton.IsChecked = false;
            }
        }

        private void MainWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool visibility = true;
            // Acts only when the new IsVisible value is false. The open keypad popup is then
            // closed, so it does not stay on screen after the main window is hidden.
            if(e.NewValue is bool && bool.TryParse((e.NewValue).ToString(), out visibility) && !visibility)
            {
                if (this.PART_KeypadPopup.IsOpen)
                {
                    this.PART_KeypadPopup.IsOpen = false;
                }
            }
        }

        /// <summary>
        /// Resets the comment column to 1.5/5 of the grid width while the search box is unfocused
        /// and empty. For a resize to 600 pixels that is 600 / 5 * 1.5 = 180. When e is null, the
        /// grid's current ActualWidth is used instead of the new size.
        /// </summary>
        private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!this.PART_SearchBox.IsFocused && String.IsNullOrEmpty(this.PART_SearchBox.Text))
            {
                double width = 0;
                if (e != null)
                {
                    width = e.NewSize.Width;
                }
                else
                {
                    width = this.MainGrid.ActualWidth;
                }
                this.CommentWidth5 = width / 5 * 1.5;
            }
        }
    }
}
