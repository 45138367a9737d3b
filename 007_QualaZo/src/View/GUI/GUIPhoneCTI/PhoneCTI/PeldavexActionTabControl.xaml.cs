/*
 * Builds the action area of a CTI phone view: a search box for numbers, tabs for contacts, phone
 * book, dial board and history, call buttons, and do-not-disturb and forwarding toggles. It turns
 * user input into events that outside code subscribes to. Other code plugs tab content in through
 * the Link methods and hands over an AppUser; that user's property changes drive the call buttons,
 * and its Dnd and forwarding state are two-way bound to the toggles once both the user and the
 * templated buttons exist. Tab choice and book mode are written to GalroliaSettings, and WPF
 * commands route requests from child controls into the same events.
 */
using Galrolia.Localization;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Main;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Services;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using WindowsInput;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    public partial class PeldavexActionTabControl : UserControl, IActionTabControl, IServicesPanelControl, IWPFControl, IUIControl
    {
        /// <summary>
        /// The one contacts view, set by LinkContacts; tab switching moves this same instance
        /// between the Contacts and Book tabs.
        /// </summary>
        private Control contactsControl;
        /// <summary>
        /// Found by name in the visual tree on Loaded, so it stays null until then and the AppUser
        /// setter skips binding it.
        /// </summary>
        private ToggleButton dndBtn;
        private ToggleButton fwdBtn;
        /// <summary>
        /// History drop-down found on Loaded; closing it copies the chosen entry into the search
        /// box.
        /// </summary>
        private ComboBox SearchStringCombo;
        /// <summary>
        /// Set from the static OnFullSynchronizing event with the flag the protocol reports.
        /// </summary>
        private bool FullSyncInProgress = false;
        /// <summary>
        /// Index handled by the last tab change; null until the first one, so that first change is
        /// always processed.
        /// </summary>
        private int? LastTabSelection = null;



        public Visibility ExpandAllVisibility
        {
            // Reads and writes the expand/collapse button's visibility directly, with no
            // dependency property behind it.
            get { return this.PART_ExpandAllBtn.Visibility; }
            set { this.PART_ExpandAllBtn.Visibility = value; }
        }

        public event EventHandler<DataEventArgs<Visibility>> OnExpandAllVisibilityChanged
        {
            add
            {
                // Forwarding happens only if the contacts view is already a ContactsControl when a
                // handler is added, so LinkContacts must run before subscribing or the handler is
                // silently dropped.
                if (this.contactsControl is ContactsControl)
                {
                    (this.contactsControl as ContactsControl).OnExpandAllVisibilitChangedEvent += value;
                }
            }
            remove
            {
                // Mirrors add: removal reaches the contacts view only when one is linked.
                if (this.contactsControl is ContactsControl)
                {
                    (this.contactsControl as ContactsControl).OnExpandAllVisibilitChangedEvent -= value;
                }

            }
        }

        /// <summary>
        /// Holds the history count; the AppUser change handler copies it from the user when the
        /// user's value is non-negative.
        /// </summary>
        public static DependencyProperty HistoryNumberProperty =
            DependencyProperty.Register("HistoryNumber", typeof(int), typeof(PeldavexActionTabControl));


        public int HistoryNumber
        {
            get { return (int)GetValue(HistoryNumberProperty); }
            set { SetValue(HistoryNumberProperty, value); }
        }

        public bool IsGreenHandsetEnabled
        {
            get { return this.PART_GreenHandsetBtn.IsEnabled; }
            set
            {

                // The green handset, the call menu item and the SMS menu item are always enabled
                // or disabled together.
                this.PART_GreenHandsetBtn.IsEnabled = value;
                this.PART_CallItem.IsEnabled = value;
                this.PART_SendSmsItem.IsEnabled = value;
            }
        }

        public static DependencyProperty IsAnyNodeExpandedProperty =
            DependencyProperty.Register("IsAnyNodeExpanded", typeof(bool), typeof(ActionTabControl),
            new PropertyMetadata(true));



        /// <summary>
        /// Indicates if there is any group with node expanded
        /// </summary>
        public bool IsAnyNodeExpanded
        {
            get { return (bool)GetValue(IsAnyNodeExpandedProperty); }
            set
            {
                SetValue(IsAnyNodeExpandedProperty, value);
                // The label and tooltip describe the action the button will perform, so an
                // expanded state offers collapsing and vice versa.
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

        public static DependencyProperty AppUserProperty =
            DependencyProperty.Register("AppUser", typeof(AppUser), typeof(PeldavexActionTabControl), new PropertyMetadata(null));

        public AppUser AppUser
        {
            get
            {
                return this.GetValue(AppUserProperty) as AppUser;
            }
            set
            {
                // Each non-null user gets this control's change handler, which keeps the call
                // buttons and HistoryNumber in step with the user.
                if (value != null)
                {
                    value.PropertyChanged += AppUser_PropertyChanged;
                }
                this.SetValue(AppUserProperty, value);
                if (value != null)
                {
                    // The buttons exist only after Loaded; if the user is set earlier,
                    // BindServiceButtons in the Loaded handler makes the same bindings, so either
                    // order ends with both toggles bound.
                    if (dndBtn != null && fwdBtn != null)
                    {
                        Binding b = new Binding("Dnd");
                        b.Source = this.AppUser;
                        // Two-way, so clicking the toggle writes Dnd back to the user, and a
                        // change on the user updates the toggle.
                        b.Mode = BindingMode.TwoWay;

                        dndBtn.SetBinding(ToggleButton.IsCheckedProperty, b);


                        b = new Binding("Fwd.IsOn");
                        b.Source = this.AppUser;
                        b.Mode = BindingMode.TwoWay;
                        fwdBtn.SetBinding(ToggleButton.IsCheckedProperty, b);
                    }
                }
            }

        }

        public PeldavexActionTabControl()
        {
            // Command bindings go on right after the XAML parts exist so commands raised by child
            // controls already find their handlers.
            InitializeComponent();
            InitCommandsBridge();

            this.Loaded += this.ActionTabControl_Loaded;
            // The XAML binds to this control's own properties, such as HistoryNumber and AppUser.
            this.DataContext = this;
            this.KeyDown += ActionTabControl_KeyDown;
            this.PART_DialBoard.KeyDown += PART_DialBoard_KeyDown;
            this.PART_SearchBox.GotFocus += PART_SearchBox_GotFocus;
            this.PART_SearchBox.TextChanged += this.PART_SearchBox_TextChanged;
            // Intercepts pastes into the search box so a pasted phone number can be cleaned before
            // it lands there.
            DataObject.AddPastingHandler(PART_SearchBox, OnPaste);
            this.PART_ShowContactsStar.Checked += PART_ShowContactsStar_Checked;
            this.PART_ShowContactsStar.Unchecked += PART_ShowContactsStar_Unchecked;
            ProtocolCtip2.OnFullSynchronizing += ProtocolCtip2_OnFullSynchronizing;
            // The lines menu shows only when the application-wide LINES_ENABLED flag is set.
            Part_LinesMenu.Visibility = (App.LINES_ENABLED) ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// Runs only when WatchClipboard is on; otherwise the paste goes through unchanged.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (GalroliaSettings.Default.WatchClipboard == true)
            {
                string rett = string.Empty;

                // The second argument also accepts data that can be converted to text.
                if (e.SourceDataObject.GetDataPresent(DataFormats.Text, true))
                {
                    rett = e.SourceDataObject.GetData(DataFormats.Text) as string;

                    rett = rett.Trim();
                    // Strips whitespace, hyphens and parentheses; for example " (12) 345-678 "
                    // becomes "12345678".
                    string[] s = new string[] { @"\s+", @"\-", @"\(", @"\)" };
                    foreach (string t in s)
                    {
                        rett = System.Text.RegularExpressions.Regex.Replace(rett, t, string.Empty);

                    }

                    // Only a cleaned string that passes IsPhoneNumber replaces the search text;
                    // anything else is pasted as-is.
                    if (!string.IsNullOrEmpty(rett) && (rett.IsPhoneNumber() == true))
                    {

                        this.PART_SearchBox.Text = rett;
                        // Cancels the normal paste, so the raw text is not inserted on top of the
                        // cleaned number.
                        e.CancelCommand();

                    }
                }
            }
        }

        void PART_SearchBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        void ProtocolCtip2_OnFullSynchronizing(object sender, DataEventArgs<bool> e)
        {
            this.FullSyncInProgress = e.Data;
        }

        /// <summary>
        /// Unchecking the star switches from the favorites view to the book view and records InBook
        /// as true through SaveSettings.
        /// </summary>
        void PART_ShowContactsStar_Unchecked(object sender, RoutedEventArgs e)
        {
            (this.contactsControl as ContactsControl).ShowFavorites = false;
            this.ContactsStack.Visibility = Visibility.Collapsed;
            this.BookStack.Visibility = Visibility.Visible;
            SaveSettings();
        }

        /// <summary>
        /// Checking the star shows favorites in the contacts view, brings up the contacts stack and
        /// records InBook as false.
        /// </summary>
        void PART_ShowContactsStar_Checked(object sender, RoutedEventArgs e)
        {
            (this.contactsControl as ContactsControl).ShowFavorites = true;
            this.ContactsStack.Visibility = Visibility.Visible;
            this.BookStack.Visibility = Visibility.Collapsed;
            SaveSettings();
        }

        void PART_SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The user's State string is parsed into ESubscriberState; a missing user or an
                // unknown state throws, and the empty catch then leaves the handset's enabled
                // state unchanged.
                ESubscriberState state = (ESubscriberState)Enum.Parse(typeof(ESubscriberState?).GetUnderlyingTypeIfNullable(), this.AppUser.State);
                // Calling or texting is offered only when there is text to dial and the subscriber
                // is FREE or SLEEP; every other state disables the green handset and both menu
                // items.
                if (this.PART_SearchBox.Text.Length > 0 && (state == ESubscriberState.FREE || state == ESubscriberState.SLEEP))
                {

                    this.IsGreenHandsetEnabled = true;
                }
                else
                {
                    this.IsGreenHandsetEnabled = false;
                }

            }
            catch
            {

            }


            // The search text is forwarded to subscribers on every change, whether or not the
            // state check above succeeded.
            if (this.PART_SearchBox != null && this.OnSearchTextChange != null)
            {
                this.OnSearchTextChange(this, new DataEventArgs<string>(this.PART_SearchBox.Text));
            }
        }

        void ActionTabControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Uses the live keyboard state rather than e.Key, so keys held together with the
            // pressed key also count.
            if (Keyboard.IsKeyDown(Key.Escape))
            {
                // Escape on an empty search box asks for the app to be hidden; on a non-empty box
                // it only clears the text.
                if (string.IsNullOrEmpty(this.PART_SearchBox.Text))
                {
                    if (this.OnHideAppRequest != null)
                    {
                        this.OnHideAppRequest(sender, e);
                    }
                }
                PART_SearchBox.Clear();
            }

            // Ctrl with 1 to 4 picks a tab; holding left Alt disables these shortcuts. Ctrl+1 goes
            // through ShowContacts, while 2, 3 and 4 set the tab index directly.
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
                if (Keyboard.IsKeyDown(Key.D3))
                {
                    this.PART_Tab.SelectedIndex = 3;
                }
                if (Keyboard.IsKeyDown(Key.D4))
                {
                    this.PART_Tab.SelectedIndex = 4;
                }

            }

            // Runs after every key press, so the current tab and book mode are always written to
            // the settings.
            SaveSettings();

        }

        /// <summary>
        /// A second request while tab 0 is already selected unchecks the star, which switches from
        /// favorites to the book view through the Unchecked handler. Unchecking a star that is
        /// already unchecked raises no event.
        /// </summary>
        public void ShowContacts()
        {
            if (PART_Tab.SelectedIndex == 0) this.PART_ShowContactsStar.IsChecked = false;
            PART_Tab.SelectedIndex = 0;
        }

        /// <summary>
        /// With a modifier, InputSimulator presses it, sends the primary key and releases the
        /// modifier. Both shown callers pass a modifier.
        /// </summary>
        private void PressKey(VirtualKeyCode primaryKey, VirtualKeyCode? secondaryKey)
        {
            if (secondaryKey != null)
            {
                InputSimulator.SimulateModifiedKeyStroke(secondaryKey.Value, primaryKey);
            }

            else
            {
                InputSimulator.SimulateKeyDown(primaryKey);
            }
        }

        private void GreenHandsetClicked(object sender, RoutedEventArgs e)
        {
            // Focus goes first so the simulated keystroke is delivered to the search box.
            this.PART_SearchBox.Focus();
            // Sends Return with Up as the modifier key to the focused search box.
            PressKey(VirtualKeyCode.RETURN, VirtualKeyCode.UP);
            e.Handled = true;
        }

        private void PART_SendSmsItem_Click(object sender, RoutedEventArgs e)
        {
            this.PART_SearchBox.Focus();
            // Sends Ctrl+Return to the focused search box for the SMS action.
            PressKey(VirtualKeyCode.RETURN, VirtualKeyCode.LCONTROL);
            e.Handled = true;
        }

        private void PART_AddItem_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAddContact != null)
            {
                this.OnAddContact(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Subscriptions are accepted and discarded; this control never raises the event.
        /// </summary>
        public event EventHandler OnSettingsEvent
        {
            add { }
            remove { }
        }

        private void RedHandsetClicked(object sender, RoutedEventArgs e)
        {
            if (this.OnCallReject != null)
            {
                this.OnCallReject(this, new EventArgs());
            }
        }

        private void PART_DialBoard_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key typed on the dial board moves focus to the search box, so the typing
            // continues there.
            this.PART_SearchBox.Focus();
        }

        public void LinkDialBoard(IWPFControl ctrl)
        {
            // The dial board tab shows whatever control the caller's handle returns.
            this.PART_DialBoard.Content = ctrl.GetHandle();
        }

        private void ActionTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            ProtocolCtip2.OnHistoryNumber += ProtocolCtip2_OnHistoryNumber;

            // InBook is set to true before it is read below, so on load the star is always
            // unchecked and the book stack shown.
            GalroliaSettings.Default.InBook = true;

            // A negative saved tab index means none was stored, and tab 0 is used.
            if (GalroliaSettings.Default.ActionTab >= 0)
            {
                PART_Tab.SelectedIndex = GalroliaSettings.Default.ActionTab;
                PART_ShowContactsStar.IsChecked = !GalroliaSettings.Default.InBook;
                if (GalroliaSettings.Default.InBook)
                {
                    this.ContactsStack.Visibility = Visibility.Collapsed;
                    this.BookStack.Visibility = Visibility.Visible;
                }
            }
            else
            {
                PART_Tab.SelectedIndex = 0;
                PART_ShowContactsStar.IsChecked = false;
                this.ContactsStack.Visibility = Visibility.Collapsed;
                this.BookStack.Visibility = Visibility.Visible;
            }

            // Settings are persisted only once a user is known, which is the same rule
            // SaveSettings follows.
            if (this.AppUser != null)
            {
                GalroliaSettings.Default.Save();
            }

            // The service toggles live inside a template, so they are located by name after load
            // rather than through fields.
            dndBtn = this.FindVisualChildByName<ToggleButton>("PART_DndBtn");
            if (dndBtn != null)
            {
                dndBtn.Checked += new RoutedEventHandler(dndBtn_CheckedChange);
                dndBtn.Unchecked += new RoutedEventHandler(dndBtn_CheckedChange);
                // Called once directly so the tooltip matches the initial checked state before any
                // user click.
                dndBtn_CheckedChange(sender, e);

            }

            fwdBtn = this.FindVisualChildByName<ToggleButton>("PART_FwdBtn");
            if (fwdBtn != null)
            {
                fwdBtn.Checked += new RoutedEventHandler(fwdBtn_CheckedChange);
                fwdBtn.Unchecked += new RoutedEventHandler(fwdBtn_CheckedChange);
                fwdBtn_CheckedChange(sender, e);
            }

            // Covers the case where the AppUser was set before the toggles were found.
            BindServiceButtons();

            if (GalroliaSettings.Default.FilterTab >= 0)
            {
                PART_FilterBox.SelectedIndex = GalroliaSettings.Default.FilterTab;

            }
            else
            {

                // With no saved filter, the fourth filter entry (index 3) is selected.
                PART_FilterBox.SelectedIndex = 3;
            }


            ProtocolCtip2.OnSynchronizing += ProtocolCtip2_OnSynchronizing;

            this.SearchStringCombo = this.FindVisualChildByName<ComboBox>("ComboSearchString");
            if (this.SearchStringCombo != null)
            {
                this.SearchStringCombo.DropDownClosed += SearchStringCombo_DropDownClosed;
            }


            PART_FilterBox.DropDownOpened += PART_FilterBox_DropDownOpenedClosed;
            PART_FilterBox.DropDownClosed += PART_FilterBox_DropDownOpenedClosed;


        }

        void PART_FilterBox_DropDownOpenedClosed(object sender, EventArgs e)
        {
        }

        private void BindServiceButtons()
        {
            // Needs all three parts; whichever of the AppUser setter or the Loaded handler runs
            // last makes the bindings.
            if (this.AppUser != null && dndBtn != null && fwdBtn != null)
            {
                Binding b = new Binding("Dnd");
                b.Source = this.AppUser;
                b.Mode = BindingMode.TwoWay;
                dndBtn.SetBinding(ToggleButton.IsCheckedProperty, b);

                b = new Binding("Fwd.IsOn");
                b.Source = this.AppUser;
                b.Mode = BindingMode.TwoWay;
                fwdBtn.SetBinding(ToggleButton.IsCheckedProperty, b);
            }
        }





        void AppUser_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Style lookup throws if a resource is missing; the null checks below cover only a
            // resource of the wrong type.
            Style greenStyle = this.FindResource("GreenDropDownButtonStyle") as Style;
            Style redStyle = this.FindResource("RedDropDownButtonStyle") as Style;

            // Three outcomes: no call and some search text shows an enabled green handset; an
            // active call shows the red handset and "End Call"; no call and an empty box shows a
            // disabled green handset.
            if (e.PropertyName == "HasAnyCall" || e.PropertyName == "IsCallPossible")
            {

                if (!this.AppUser.HasAnyCall && this.PART_SearchBox.Text.Length > 0)
                {
                    this.IsGreenHandsetEnabled = true;
                    this.PART_GreenHandsetBtn.Visibility = Visibility.Visible;
                    this.PART_RedHandsetBtn.Visibility = Visibility.Collapsed;
                    this.PART_CallItem.Header = I18N._("Make Call");
                    if (greenStyle != null && redStyle != null)
                    {
                        this.AddAdditionalFuncBtn.Style = greenStyle;
                    }
                }
                else if (this.AppUser.HasAnyCall)
                {
                    this.IsGreenHandsetEnabled = false;
                    this.PART_RedHandsetBtn.Visibility = Visibility.Visible;
                    this.PART_GreenHandsetBtn.Visibility = Visibility.Collapsed;
                    this.PART_CallItem.Header = I18N._("End Call");
                    if (greenStyle != null && redStyle != null)
                    {
                        this.AddAdditionalFuncBtn.Style = redStyle;
                    }
                }
                else
                {
                    this.IsGreenHandsetEnabled = false;
                    this.PART_GreenHandsetBtn.Visibility = Visibility.Visible;
                    this.PART_RedHandsetBtn.Visibility = Visibility.Collapsed;
                    this.PART_CallItem.Header = I18N._("Make Call");
                    if (greenStyle != null && redStyle != null)
                    {
                        this.AddAdditionalFuncBtn.Style = greenStyle;
                    }

                }
            }
            else if (e.PropertyName == "HistoryNumber")
            {

                // Negative history counts from the user are ignored, and the last shown value
                // stays.
                if (this.AppUser.HistoryNumber >= 0)
                {
                    this.HistoryNumber = this.AppUser.HistoryNumber;
                }



            }

        }


        void SearchStringCombo_DropDownClosed(object sender, EventArgs e)
        {
            // The chosen history entry replaces the search text; a non-string or missing selection
            // keeps the typed text.
            this.PART_SearchBox.Text = (sender as ComboBox).SelectedItem as string ?? this.PART_SearchBox.Text;


        }

        void ProtocolCtip2_OnSynchronizing(object sender, DataEventArgs<bool> e)
        {

        }

        private void ExpandGroups(object sender, RoutedEventArgs e)
        {
            if (this.OnExpandGroups != null)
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

        public void ShowBook(object sender, RoutedEventArgs e)
        {
            // Shares the book command's handler, passing no command arguments.
            BookButton_Click(sender, null);
        }

        public void ShowLines(object sender, RoutedEventArgs e)
        {
            if (this.OnLinesSelected != null)
            {
                // Always reports true to lines subscribers.
                this.OnLinesSelected(sender, new DataEventArgs<bool>(true));
            }
        }

        private void AddGroup(object sender, RoutedEventArgs e)
        {
            if (this.OnAddGroup != null)
            {
                this.OnAddGroup(this, EventArgs.Empty);
            }
        }

        private void FilterSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.OnFilterChange != null)
            {
                // Subscribers receive the filter's index, not the item itself.
                this.OnFilterChange(this, new DataEventArgs<int>(this.PART_FilterBox.SelectedIndex));
            }
        }

        void ProtocolCtip2_OnHistoryNumber(object sender, DataEventArgs<int?> e)
        {
        }

        private void fwdBtn_CheckedChange(object sender, RoutedEventArgs e)
        {
            // IsChecked can be null for a three-state toggle; in that case the tooltip is left as
            // it is.
            if (this.fwdBtn.IsChecked == true)
            {
                this.fwdBtn.ToolTip = I18N._("Forwarding - deactivate");
            }
            else if (this.fwdBtn.IsChecked == false)
            {
                this.fwdBtn.ToolTip = I18N._("Forwarding - activate");
            }
        }

        private void dndBtn_CheckedChange(object sender, RoutedEventArgs e)
        {
            if (this.dndBtn.IsChecked == true)
            {
                this.dndBtn.ToolTip = I18N._("Do not disturb - deactivate");
            }
            else if (this.dndBtn.IsChecked == false)
            {
                this.dndBtn.ToolTip = I18N._("Do not disturb - activate");
            }
        }







        private void PART_Tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {



            // SelectionChanged is a bubbling routed event, so it can also arrive from selectors
            // inside the tabs; comparing with LastTabSelection skips events that leave the tab
            // index unchanged.
            if (LastTabSelection != this.PART_Tab.SelectedIndex || LastTabSelection == null)
            {
                // The sender may be a TabItem or the TabControl itself; in the second case the
                // selected item is used.
                TabItem ti = sender as TabItem;
                if (ti == null)
                    ti = (sender as TabControl).SelectedItem as TabItem;

                // In the Peldavex style, opening the Contacts tab clears any search text.
                if (GalroliaSettings.Default.IsPeldavexStyle && ti == this.PART_Contacts) this.PART_SearchBox.Text = string.Empty;

                // Tab-specific handling runs only after LinkContacts; without it the index is
                // still recorded below.
                if (this.contactsControl != null)
                {
                    if (ti == this.PART_Contacts)
                    {
                        if (this.PART_Book != null)
                        {
                            // A WPF element can have only one parent, so the shared contacts view
                            // is detached from the other tab before it is placed in this one.
                            this.PART_Book.Content = null;
                        }
                        this.PART_Contacts.Content = contactsControl;
                        SaveSettings();
                        this.PART_FiltersBorder.Visibility = Visibility.Visible;
                    }
                    else if (ti == this.PART_Book)

                    {
                        if (this.PART_Contacts != null)
                        {
                            this.PART_Contacts.Content = null;
                        }
                        this.PART_Book.Content = contactsControl;
                        (this.contactsControl as ContactsControl).ShowFavorites = false;
                        SaveSettings();
                        this.PART_FiltersBorder.Visibility = Visibility.Visible;

                    }
                    else if (ti == this.PART_DialBoard)
                    {
                        SaveSettings();
                        // The dial board and history tabs hide the filter bar; the contacts and
                        // book tabs show it.
                        this.PART_FiltersBorder.Visibility = Visibility.Collapsed;
                    }
                    else if (ti == this.PART_History)
                    {
                        SaveSettings();
                        this.PART_FiltersBorder.Visibility = Visibility.Collapsed;
                    }

                }

                LastTabSelection = this.PART_Tab.SelectedIndex;
            }


        }

        private void SaveSettings()
        {
            GalroliaSettings.Default.ActionTab = PART_Tab.SelectedIndex;
            // InBook is stored as the inverse of the favorites star; a null IsChecked would throw
            // here.
            GalroliaSettings.Default.InBook = !(PART_ShowContactsStar.IsChecked).Value;
            // Values are kept in memory until a user exists; only then are they saved to storage.
            if (this.AppUser != null)
            {
                GalroliaSettings.Default.Save();
            }
        }


        public void LinkContacts(IWPFControl ctrl)
        {


            this.contactsControl = ctrl.GetHandle();
            // The contacts view starts on the Contacts tab; tab changes later move it as needed.
            this.PART_Contacts.Content = contactsControl;

        }

        public void LinkHistoryBoard(IWPFControl ctrl)
        {
            this.PART_History.Content = ctrl.GetHandle();
        }

        public void LinkBook(IWPFControl ctrl)
        {
            this.PART_Book.Content = ctrl.GetHandle();
        }

        public void LinkConferences(IWPFControl ctrl)
        {
        }

        public void LinkBookControlPhone(IBookControlPhone ctrl)
        {
            // The phone-book tab holds the control object itself, not a handle from it.
            this.PART_PhoneBook.Content = ctrl;
        }

        public void LinkForwardedTab(IWPFControl ctrl)
        {
        }







        public AppUser GetAppUser()
        {
            return this.AppUser;
        }

        public void SetAppUser(AppUser appUser)
        {
            // Goes through the property setter, so the user's change handler and the toggle
            // bindings are applied too.
            this.AppUser = appUser;
        }

        public void SetExpandAllVisibility(Visibility visibility)
        {
            this.ExpandAllVisibility = visibility;
        }

        public void SetIsAnyNodeExpanded(bool value)
        {
            this.IsAnyNodeExpanded = value;
        }

        public SpecialComboBox GetSearchBox()
        {
            return this.PART_SearchBox;
        }

        public TabControl GetTabs()
        {
            return this.PART_Tab;
        }

        public TabItem GetTabHistory()
        {
            return this.PART_History;
        }

        public TabItem GetTabDialBoard()
        {
            return this.PART_DialBoard;

        }

        public void AppCurrentState(IBaseStateElement currentState)
        {
        }




        public bool IsHistoryVisible()
        {
            return this.PART_History.IsSelected;
        }

        public void MarkHistoryFlash()
        {

        }

        #region WPF_Commands

        private void InitCommandsBridge()
        {

            // Bindings on this control catch commands routed up from any child, such as contact
            // rows, the history button, the service toggles or the book button.
            this.CommandBindings.Add(new CommandBinding(WPFCommands.CallContact, DoOnCallCommandExecuted)); 
            this.CommandBindings.Add(new CommandBinding(WPFCommands.ShowHistory, DoOnShowHistory));
            this.CommandBindings.Add(new CommandBinding(WPFCommands.SetService, DoOnSetService));
             this.CommandBindings.Add(new CommandBinding(WPFCommands.ShowBook, this.BookButton_Click));
        }



        #endregion



        #region Services
        /// <summary>
        /// Builds a service contact from the user's current settings and raises the on or off event
        /// with it. For forwarding kinds, a missing setting on the user leaves service null, and
        /// then nothing is raised.
        /// </summary>
        public void SetService(bool isOn, EServices serviceName, bool showConfig)
        {
            Contact service = null;
            switch (serviceName)
            {
                case EServices.Dnd: service = new ContactDnd(); break;
                case EServices.Fwd:
                    if (this.AppUser.Fwd != null)
                    {
                        // RingCount and RingTime must hold values here; a missing value throws.
                        service = new ContactFwd() { Number = this.AppUser.Fwd.Number, RingCount = (int)this.AppUser.Fwd.RingCount.Value, Status = this.AppUser.Fwd.Status, Type = this.AppUser.Fwd.Type, IsConfigurable = showConfig };
                    }
                    break;
                case EServices.FwdAll:
                    if (this.AppUser.FwdAll != null)
                    {
                        service = new ContactFwdAll() { Number = this.AppUser.FwdAll.Number, IsConfigurable = showConfig };
                    }
                    break;
                case EServices.FwdNoAnswer:
                    if (this.AppUser.FwdNoAnswer != null)
                    {
                        service = new ContactFwdNoAnswer() { Number = this.AppUser.FwdNoAnswer.Number, RingTime = (int)this.AppUser.FwdNoAnswer.RingTime.Value, IsConfigurable = showConfig };
                    }
                    break;
                case EServices.FwdOnBusy:
                    if (this.AppUser.FwdOnBusy != null)
                    {
                        service = new ContactFwdOnBusy() { Number = this.AppUser.FwdOnBusy.Number, IsConfigurable = showConfig };
                    }
                    break;

            }




            // Nothing is raised unless both service events have subscribers.
            if (OnTurnOffService != null && OnTurnOnService != null && service != null)
            {
                if (isOn)
                {
                    // Turning on forwarding without a number forces the contact to be
                    // configurable, so a number can be entered.
                    if (service is ContactFwd && (service as ContactFwd).Number.IsEmpty())
                    {
                        (service as ContactFwd).IsConfigurable = true;
                    }
                    this.OnTurnOnService(this, new DataEventArgs<Contact>(service));

                }
                else if (!isOn)
                {
                    this.OnTurnOffService(this, new DataEventArgs<Contact>(service));
                }


            }

        }


        void DoOnSetService(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter must be the name of an EServices member; other values are
            // ignored.
            if (Enum.IsDefined(typeof(EServices), e.Parameter.ToString()))
            {
                // The on/off state comes from the toggle that raised the command; configuration is
                // offered unless DoNotShowFwdSetup is set.
                this.SetService((e.OriginalSource as ToggleButton).IsChecked == true, (EServices)Enum.Parse(typeof(EServices), e.Parameter.ToString()), !GalroliaSettings.Default.DoNotShowFwdSetup);
            }
        }

        #endregion






        #region Commands

        public Control GetHandle()
        {
            return this;
        }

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

        void DoOnShowHistory(object sender, ExecutedRoutedEventArgs e)
        {
            this.Button_Click(this, new RoutedEventArgs());

        }

        void DoOnCallCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Marking the command handled stops an already-handled call command from being
            // processed again.
            if (!e.Handled)
            {
                // The parameter must be a Contact; its number is passed on as the number to call.
                this.OnNumberSeleceted(sender, new DataEventArgs<string>((e.Parameter as SeldaRix.Data.Contact).Number));
                e.Handled = true;
            }

        }
        /// <summary>
        /// click book
        /// </summary>
        private void BookButton_Click(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.OnBookSelected != null)
            {
                // Subscribers receive the inverse of the DisplayCallWindow setting.
                this.OnBookSelected(sender, new DataEventArgs<bool>(!GalroliaSettings.Default.DisplayCallWindow));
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


        /// <summary>
        /// Opens the history page of the web server named in the settings through the shell's
        /// default handler, then tells subscribers that history is visible.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            string srv = GalroliaSettings.Default.IpAddress;
            string login = GalroliaSettings.Default.PhoneNumber;
            string haslo = GalroliaSettings.Default.Pin;
            string port = GalroliaSettings.Default.WebPort.ToString();

            // The login and PIN are URL-escaped and sent as query parameters; a null value becomes
            // an empty string.
            process.StartInfo.FileName = "http://" + srv +
                    ":" + port + "/webcti/history.php?unread=1" + "&auth_login=" + Uri.EscapeDataString(login ?? string.Empty) + "&auth_pass=" + Uri.EscapeDataString(haslo ?? string.Empty);
            process.StartInfo.UseShellExecute = true;
            process.Start();
            if (this.OnHistoryVisibility != null)
            {
                this.OnHistoryVisibility(sender, new DataEventArgs<bool>(true));
            }

        }
        #endregion

        #region IServicesPanelControl Members
        public void ServiceAdded(Contact cb)
        {

        }

        public void ServiceRemoved(Contact cb)
        {
        }

        /// <summary>
        /// Raised by SetService with the service contact to be turned off.
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> OnTurnOffService;
        /// <summary>
        /// Raised by SetService with the service contact to be turned on; forwarding without a
        /// number arrives marked as configurable.
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> OnTurnOnService;

        #endregion




        public event EventHandler<DataEventArgs<int>> OnFilterChange;
        /// <summary>
        /// Raised on every search text change with the current text.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnSearchTextChange;
        public event EventHandler OnExpandGroups;
        public event EventHandler OnAddContact;
        public event EventHandler OnAddGroup;

        public event EventHandler OnCallReject;

        public event EventHandler OnHideAppRequest;

        public event EventHandler<DataEventArgs<bool>> OnHistoryVisibility;

        /// <summary>
        /// Raised by the call command with the chosen contact's number.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnNumberSeleceted;

        /// <summary>
        /// The flag carries the inverse of DisplayCallWindow.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnBookSelected;

        public event EventHandler<DataEventArgs<bool>> OnLinesSelected;

        public event EventHandler OnContactFromBookSelected;

        public event EventHandler OnGroupFromBookSelected;

        public event EventHandler<DataEventArgs<string>> OnConfSelected;

        public event EventHandler<DataEventArgs<Contact>> AddContactToConference;

        public event EventHandler CloseConferenceEvent;

        public event EventHandler OkConferenceEvent;

        public event EventHandler OnShowSettings;

        public event EventHandler OnGoToWeb;

        public event EventHandler OnKillWindow;

        public event EventHandler OnUpdate;

        public event EventHandler OnSendReportClick;

        public event EventHandler OnShowAboutWindow;






        public void BlockKeyDown(bool p)
        {
        }
    }
}
