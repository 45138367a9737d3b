/*
 * Manages the tabs of a call/chat window, where each tab is a CallWindowItem for a message, SMS or
 * history request. The two Add overloads queue their work on the dispatcher, wire each new item's
 * events and append it to ObjectsCollection. They also set AddedItem, which
 * PART_MainTabControl_SelectionChanged later selects and clears. Selection changes in the main and
 * function tab controls show or hide the hosted editors and browser and move focus to the message
 * text box or a date picker, mostly through actions deferred to idle priorities. Activation,
 * clicks and window state changes stop taskbar flashing and send read notices, while splitter and
 * column sizes are kept in GalroliaSettings.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Galrolia.Localization;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.CallsState;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.Tools.UI;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using System.ComponentModel;
using SeldaRix.Data.History;
using System.Windows.Media.TextFormatting;
using System.Drawing;
using System.Diagnostics;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using System.Reflection;
using QualaZo.Properties;
using ComboBox = System.Windows.Controls.ComboBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataFormats = System.Windows.Forms.DataFormats;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using TabControl = System.Windows.Controls.TabControl;
using TabItem = System.Windows.Controls.TabItem;
using System.Runtime.InteropServices;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Interaction logic for CallWindow.xaml
    /// </summary>
    public partial class CallWindow : SpecialWindow, ICallControl, IWPFControl, IUIControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Caps the text at the selected item's MaxContentLength. Writing Text raises TextChanged
        /// again, but on that pass the length is in range, so it stops there. For example, with a
        /// limit of 160, pasting 170 characters keeps the first 160. With no selected item there is
        /// no limit.
        /// </summary>
        private void ContentChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null && SelectedCallWindowItem != null && tb.Text.Length > SelectedCallWindowItem.MaxContentLength)
                tb.Text = tb.Text.Substring(0, SelectedCallWindowItem.MaxContentLength);
        }

        private void SetMessageTextBoxFocus(TabControl tabControl)
        {
            // Deferred to ApplicationIdle so the selected tab's content exists and is laid out
            // before focus is moved. Only the first visible TextBox in the WrapPanel gets
            // focus. If the selected item is neither a Message nor an Sms item, nothing is
            // focused.
            Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                            if (tabControl != null)
                                            {
                                                var tabItem = tabControl.SelectedItem as TabItem;
                                                if (tabItem != null)
                                                {
                                                    var wrapPanel = tabItem.Content as WrapPanel;
                                                    if (wrapPanel != null)
                                                    {
                                                        UIElementCollection childrenCollection = wrapPanel.Children;
                                                        foreach (object obj in childrenCollection)
                                                        {
                                                            // The item type is read when the deferred action
                                                            // runs, not when it was queued, so a selection
                                                            // change in between decides whether a text box gets
                                                            // focus.
                                                            if (SelectedCallWindowItem != null)
                                                            if (SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message || SelectedCallWindowItem.ReqType == EMsgWndRequestType.Sms)
                                                            {
                                                                var textBox = obj as TextBox;
                                                                if (textBox != null)
                                                                {
                                                                    if (textBox.IsVisible)
                                                                    {
                                                                        // This sets logical focus inside the window's focus
                                                                        // scope; it takes effect as keyboard focus once the
                                                                        // window is active.
                                                                        FocusManager.SetFocusedElement(this, textBox);
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                       }), DispatcherPriority.ApplicationIdle);
        }

        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string textName = (sender as TextBox).Name;
            object contentTag = (sender as TextBox).Tag;
            IInputElement focusedElement = FocusManager.GetFocusedElement(this);
        }
        private void SetDatePickerFocus(TabControl tabControl)
        {
            // Every date picker in the panel is given focus in turn, so the last GalroliaDatePicker
            // in the StackPanel ends up focused.
            var tabItem = tabControl != null ? tabControl.SelectedItem as TabItem : null;
            if (tabItem != null)
            {
                var stackPanel = tabItem.Content as StackPanel;
                if (stackPanel != null)
                {
                    UIElementCollection childrenCollection = stackPanel.Children;
                    foreach (object obj in childrenCollection)
                    {
                        // Only direct children of the StackPanel are checked, so a date picker
                        // nested in another panel is not found.
                        var datePicker = obj as PrivaTia.WPF.GalroliaDatePicker;
                        if (datePicker != null)
                        {
                            FocusManager.SetFocusedElement(this, datePicker);
                        }
                    }
                }
            }
        }

        private void PART_PhonesCombo_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Switching a communicator tab defers focus to that tab's first visible message text box.
        /// </summary>
        private void PART_Communicator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            SetMessageTextBoxFocus(tabControl);
        }

        /// <summary>
        /// A message control gaining focus is treated like window activation: flashing stops and
        /// focus is placed on the message box again.
        /// </summary>
        private void MessageGotFocus(object sender, RoutedEventArgs e)
        {
            CallWindow_Activated(sender, e);
        }

        private void PART_FuncTabControl_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the message log, then works only when an item is selected. It settles the
        /// pending message type and repairs an empty selection. It queues visibility updates for
        /// the SMS editor, the message editor and the web host, and finally moves focus according
        /// to the item's type.
        /// </summary>
        private void PART_FuncTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            TabItem tabItem = tabControl != null ? tabControl.SelectedItem as TabItem : null;
            RefreshMessageLog();
            if(SelectedCallWindowItem != null)
            {
            // LastMessageType holds the type of a newer message that arrived for a different tab
            // (see addedItem_OnNewMessage). Once the user is on a tab of that type, the mark is
            // cleared.
            if (SelectedCallWindowItem.ReqType == SelectedCallWindowItem.LastMessageType)
                SelectedCallWindowItem.LastMessageType = null;
                // With nothing selected, the index is taken from the numeric value of ReqType, so
                // the tab order must match the enum order. For example, a ReqType with value 1
                // selects the second tab.
                if (tabItem == null && tabControl != null)
            {
                    if (SelectedCallWindowItem != null)
                        tabControl.SelectedIndex = (int)SelectedCallWindowItem.ReqType;
                }

                // The SMS editor is shown only while the selected item is an Sms request and is
                // hidden for any other type. Running at ContextIdle lets layout for the new tab
                // finish first.
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    if (SelectedCallWindowItem != null && SelectedCallWindowItem.ReqType == EMsgWndRequestType.Sms && PART_CustomRTFSMS != null)
                    {
                        if (PART_crtfsms != null && !PART_crtfsms.IsVisible)
                        {
                            // Each time the hidden SMS editor is shown, the grid grows by 20
                            // units, for example from 200 to 220. The message editor instead
                            // restores the saved splitter height.
                            GridHeight = new GridLength(GridHeight.Value + 20);
                            PART_crtfsms.Show();
                            PART_crtfsms.OnSizeLocationChanged();
                            // A second size and location update is queued at Send priority, so it
                            // runs ahead of other pending work once this action returns and picks
                            // up the layout after Show.
                            Dispatcher.BeginInvoke(DispatcherPriority.Send,
                                                   new Action(() =>
                                                             {
                                                                 PART_crtfsms.OnSizeLocationChanged();
                                                             }));
                        }
                    }
                    else
                    {
                        if (PART_CustomRTFSMS != null && PART_crtfsms != null)
                        {
                            PART_crtfsms.Hide();
                        }
                    }
                }));
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    if (SelectedCallWindowItem != null && SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message && PART_CustomRTF != null)
                    {
                        if (PART_crtf != null && !PART_crtf.IsVisible)
                        {
                            // The height comes from the saved splitter location that
                            // OnGridSplitterDrop writes, so the message editor reopens at the size
                            // the user last dragged it to.
                            GridHeight = new GridLength(GalroliaSettings.Default.CallWindowSplitterLocation.Value);
                            PART_crtf.Show();
                            PART_crtf.OnSizeLocationChanged();
                            Dispatcher.BeginInvoke(DispatcherPriority.Send,
                                                   new Action(() =>
                                                              {
                                                                  PART_crtf.OnSizeLocationChanged();
                                                              }));
                        }
                    }
                    else
                    {
                        if (PART_CustomRTF != null && PART_crtf != null)
                        {
                            PART_crtf.Hide();
                        }
                    }
                }));
                // While processing is disabled, the dispatcher cannot run queued work; BeginInvoke
                // only queues here, so the action runs later at DataBind priority.
                using (Dispatcher.DisableProcessing())
                {
                    Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                    {
                        // The browser hosts are shown only while the window is visible and its
                        // opacity is above zero, so a hidden or fully transparent window does not
                        // bring them up.
                        if (PART_wbo != null && !PART_wbo.IsVisible && this.Opacity > 0 && IsVisible)
                        {
                            PART_wbo.Show();
                        }
                        if (PART_WebBrowser != null && !PART_WebBrowser.Visible && this.Opacity > 0 && IsVisible)
                        {
                            PART_WebBrowser.Show();
                        }
                    }));
                }
                // Focus goes to the message text box for Message and Sms items and to the date
                // picker for History items; other types get no focus change.
                if (tabControl != null)
                {
                    if (SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message || SelectedCallWindowItem.ReqType == EMsgWndRequestType.Sms)
                    {
                        SetMessageTextBoxFocus(tabControl);
                    }
                    else if (SelectedCallWindowItem.ReqType == EMsgWndRequestType.History)
                    {
                        SetDatePickerFocus(tabControl);
                    }
                }
            }
        }


        /// <summary>
        /// Event handler for GridSplitter drag completed event.
        /// Saves Splitter height to settings.
        /// </summary>
        public void OnGridSplitterDrop(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The value saved here is read back in CallWindow_Loaded and whenever the message
            // editor is shown again.
            GalroliaSettings.Default.CallWindowSplitterLocation = new GridLength(GridHeight.Value);
            GalroliaSettings.Default.Save();
        }

        /// <summary>
        /// A middle click anywhere on the main tab control closes the currently selected tab, not
        /// necessarily the one under the pointer.
        /// </summary>
        private void PART_MainTabControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle)
            {
                CloseTab(SelectedCallWindowItem);
            }
        }

        private void PART_SmsContent_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Adapts the DependencyPropertyChanged form of the event to the routed-event handler below
        /// by passing new empty args.
        /// </summary>
        private void ColumnSplitterLoaded(object sender, DependencyPropertyChangedEventArgs e)
        {
            ColumnSplitterLoaded(sender, new RoutedEventArgs());
        }

        /// <summary>
        /// Only conference items get a visible message column. It uses the saved width when that is
        /// above -1000, otherwise 180; for example, a saved 250 gives 250 and a saved -1000 gives
        /// 180. Every other item collapses the column to width 0.
        /// </summary>
        private void ColumnSplitterLoaded(object sender, RoutedEventArgs e)
        {
            var col = sender as ColumnDefinition;

            if (col != null && SelectedCallWindowItem != null && SelectedCallWindowItem.IsConference)
            {
                if (GalroliaSettings.Default.MessageColumnWidth > -1000)
                    col.Width = new GridLength(GalroliaSettings.Default.MessageColumnWidth);
                else
                    col.Width = new GridLength(180);
            }
            else
            {
                col.Width = new GridLength(0);
            }
        }

        /// <summary>
        /// Saves the column width for conference items only, and only when it is wider than 180.
        /// The value is truncated to an int, so 240.7 is stored as 240, while 180 or narrower
        /// leaves the saved value unchanged.
        /// </summary>
        private void ColumnSplitterUnLoaded(object sender, RoutedEventArgs e)
        {
            var col = sender as ColumnDefinition;

            if (col != null)
                if (SelectedCallWindowItem != null)
                    if (SelectedCallWindowItem.IsConference)
                    {
                        if ((int) col.Width.Value > 180)
                        {
                            GalroliaSettings.Default.MessageColumnWidth = (int) col.Width.Value;
                            GalroliaSettings.Default.Save();
                        }
                    }
        }

        /// <summary>
        /// Event to be called when user requests to edit details of selected contact.
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> OnEditContact;

        /// <summary>
        /// Event to be called when user requests to create conference.
        /// </summary>
        public event EventHandler<DataEventArgs<Contact>> OnMakeConference;

        /// <summary>
        /// Wires the window-level handlers once the window has loaded, reads the Enter-to-send and
        /// splitter settings, and hooks the main tab control's selection and collection changes.
        /// </summary>
        private void CallWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The same handler is attached to both PreviewKeyDown and KeyDown. Ctrl+Enter sets
            // Handled in the preview pass, which stops the bubbling KeyDown from reaching it a
            // second time.
            KeyDown += CallWindow_KeyDown;
            PreviewKeyDown += CallWindow_KeyDown;

            PART_MainTabControl.MouseDown += PART_MainTabControl_MouseDown;
            SizeChanged += CallWindow_SizeChanged;

            UseEnterToSend = GalroliaSettings.Default.UseEnterToSend;

            Activated += CallWindow_Activated;
            Deactivated += CallWindow_Deactivated;
            // A plain mouse down on the window is handled like activation, so focus returns to the
            // message box and flashing stops.
            MouseDown += CallWindow_PreviewMouseDown;
            StateChanged += CallWindow_StateChanged;
            GridHeight = GalroliaSettings.Default.CallWindowSplitterLocation;
            // The splitter may take at most half the window height, for example 300 for a 600-high
            // window. CallWindow_SizeChanged keeps this current.
            SplitterMaxSize = Height / 2;

            PART_MainTabControl.SelectionChanged += PART_MainTabControl_SelectionChanged;
			// The default view of the tab items reports removals, moves, replaces and resets, and
			// view_CollectionChanged turns these into a fresh selection pass.
			ICollectionView view = CollectionViewSource.GetDefaultView(PART_MainTabControl.Items);
			view.CollectionChanged += view_CollectionChanged;
    PART_MainTabControl.Loaded += PART_MainTabControl_Loaded;
			
			PART_InformationPopup.Closed += PART_InformationPopup_Closed;
        }


        private void view_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Additions are skipped here because the Add methods drive selection themselves
            // through AddedItem. After a removal or reset, the selection handler runs with null
            // args so the editors match whichever tab is now selected.
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                PART_MainTabControl_SelectionChanged(sender, null);
            }
        }

		/// <summary>
		/// When the information popup closes, the toggle button it was placed on is unchecked, so
		/// the button state follows the popup.
		/// </summary>
		private void PART_InformationPopup_Closed(object sender, EventArgs e)
		{
			if (PART_InformationPopup.PlacementTarget != null)
			{
				if (PART_InformationPopup.PlacementTarget is System.Windows.Controls.Primitives.ToggleButton)
				{
					(PART_InformationPopup.PlacementTarget as System.Windows.Controls.Primitives.ToggleButton).IsChecked = false;
				}
			}
		}

        private void CallWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CallWindow_Activated(sender, e);
        }

        private void PART_MainTabControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
		
        /// <summary>
        /// Deferred to ContextIdle so the tab control has finished its own selection change. If
        /// AddedItem was set by an Add call and is not yet selected, it is selected; every branch
        /// leaves AddedItem null. For a selected Message item, the rich-text editor is then loaded
        /// with MessageContent and the message box is focused.
        /// </summary>
        private void PART_MainTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new System.Action(() =>
			{
				try
				{
					if (AddedItem != null)
					{
						if (AddedItem != SelectedCallWindowItem)
						{
							// Setting SelectedItem raises SelectionChanged again. On that pass
							// AddedItem is already null, so the handler does not keep reselecting.
							PART_MainTabControl.SelectedItem = AddedItem;
							AddedItem = null;
						}
						else
						{
							AddedItem = null;
						}
					}
					else
					{
						AddedItem = null;
					}
					if (PART_CustomRTF != null)
						if (SelectedCallWindowItem != null)
							if (SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message)
							{
								if (PART_CustomRTF != null)
									if(SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message)
									PART_CustomRTF.Text = SelectedCallWindowItem.MessageContent;
								if (PART_CustomRTFSMS != null)
									if (SelectedCallWindowItem != null)
										if (SelectedCallWindowItem.ReqType == EMsgWndRequestType.Sms)
											PART_CustomRTFSMS.Text = SelectedCallWindowItem.SmsContent;
								var tabControl = VisualChild.FindVisualChildByName<TabControl>(PART_MainTabControl, "PART_FuncTabControl");
								if (tabControl != null)
								{
									SetMessageTextBoxFocus(tabControl);
								}
							}
				}
				catch
				{
					return;
				}
			}));
        }

        /// <summary>
        /// Any change of window state, such as restoring from minimised, stops taskbar flashing and
        /// clears the unread mark.
        /// </summary>
        private void CallWindow_StateChanged(object sender, EventArgs e)
        {
            StopFlashingInTaskbar();
        }

        private void CallWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the splitter limit at half the new window height.
            SplitterMaxSize = Height / 2;
        }

        /// <summary>
        /// Raises OnSendReadNotify for the selected item together with the force flag. Nothing is
        /// raised without a subscriber or without a selected item. Item send notifications pass
        /// true; stopping the flash passes false.
        /// </summary>
        public void SendChatReadNotify(bool force)
        {
            if (OnSendReadNotify != null)
            {
                if (SelectedCallWindowItem != null)
                {
                    OnSendReadNotify(this, new DataEventMultiArgs<CallWindowItem, bool>(SelectedCallWindowItem, force));
                }
            }
        }

        /// <summary>
        /// Losing activation only reports false through OnWindowActiveChanged; flashing and unread
        /// state are left as they are.
        /// </summary>
        private void CallWindow_Deactivated(object sender, EventArgs e)
        {
            if (OnWindowActiveChanged != null)
                OnWindowActiveChanged(this, new DataEventArgs<bool>(false));
        }

        /// <summary>
        /// Only while the taskbar is flashing: a read notice is sent without force, flashing stops
        /// at ContextIdle, and OnWindowActiveChanged is raised with true. Plain deactivation raises it with
        /// false. The unread mark of the selected item is cleared in every case.
        /// </summary>
        private void StopFlashingInTaskbar()
        {
            if (NoticeMeLib.FlashWindow.Flashes)
            {
                SendChatReadNotify(false);
                Dispatcher.BeginInvoke(new System.Action(() => NoticeMeLib.FlashWindow.Stop(this)), DispatcherPriority.ContextIdle);
                if (OnWindowActiveChanged != null)
                    OnWindowActiveChanged(this, new DataEventArgs<bool>(true));
            }
            if (SelectedCallWindowItem != null)
            SelectedCallWindowItem.HasUnreadMsg = false;
        }


        /// <summary>
        /// Activated event handler.
        /// Stops flashing and focuses the message box of the selected tab.
        /// </summary>
        private void CallWindow_Activated(object sender, EventArgs e)
        {
            StopFlash();
            var tabControl = VisualChild.FindVisualChildByName<TabControl>(PART_MainTabControl, "PART_FuncTabControl");
            if (tabControl != null)
            {
                SetMessageTextBoxFocus(tabControl);
            }
        }
        /// <summary>
        /// Sets the visibility of the Upring control from the PBX type: any PBXType that contains
        /// "NCP" in upper case, for example "ncp-a", collapses it; every other type shows it. It
        /// then stops the taskbar flashing.
        /// </summary>
        private void StopFlash()
        {
            IsUpringVisible = ProtocolCtip2.PBXType.ToUpper().Contains("NCP")
                                  ? Visibility.Collapsed
                                  : Visibility.Visible;
			StopFlashingInTaskbar();
        }


        /// <summary>
        /// Ctrl alone, with no Shift or Alt held, plus Enter sends the selected item, but only when
        /// its SMS or message content is not empty. Enter is read from the keyboard state, so the
        /// send fires on whichever key event arrives while both keys are down. A Message tab with a
        /// visible editor sends regardless of SMS access; any other case needs SMSAccess other than
        /// None. Escape closes the window when Ctrl is not held on its own.
        /// </summary>
        private void CallWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) &&
                    (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift) &&
                        !Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt) ) )
            {
                if (SelectedCallWindowItem != null)
                if (Keyboard.IsKeyDown(Key.Enter) && (!SelectedCallWindowItem.SmsContent.IsEmpty() || !SelectedCallWindowItem.MessageContent.IsEmpty()))
                {
                    if (AppUser != null)
                        if (PART_CustomRTF != null && PART_CustomRTF.Visible &&
                            SelectedCallWindowItem.ReqType == EMsgWndRequestType.Message)
                        {
                            SendSMS(SelectedCallWindowItem);
                            e.Handled = true;
                        }
                        else if (AppUser.SMSAccess != ESMSAccess.None)
                        {
                            SendSMS(SelectedCallWindowItem);
                            e.Handled = true;
                        }
                }
            }
            else
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            }
        }

        #region Identification Tag

        /// <summary>
        /// RouteState, CallState and ConfName wrap dependency properties, so bindings and styles
        /// can set them. The Add methods fill ConfName from the first item that carries a
        /// conference name.
        /// </summary>
        public RouteState RouteState
        {
            get { return (RouteState)GetValue(RouteStateProperty); }
            set { SetValue(RouteStateProperty, value); }
        }

        public CallState CallState
        {
            get { return (CallState)GetValue(CallStateProperty); }
            set { SetValue(CallStateProperty, value); }
        }

        public string ConfName
        {
            get { return (string)GetValue(ConfNameProperty); }
            set { SetValue(ConfNameProperty, value); }
        }

        #endregion


        #region Contact

        /// <summary>
        /// Returns null when no tab is selected or when the selected item does not hold a Contact.
        /// </summary>
        public Contact SelectedContact { get
        {
            return SelectedCallWindowItem != null
                       ? SelectedCallWindowItem.Item as Contact
                       : null;
        } }

        #endregion
        #region UseEnterToSend

        /// <summary>
        /// Starts from GalroliaSettings in CallWindow_Loaded and is a dependency property, so
        /// bindings can observe it.
        /// </summary>
        public bool UseEnterToSend
        {
            get { return (bool)GetValue(UseEnterToSendProperty); }
            set { SetValue(UseEnterToSendProperty, value); }
        }

        #endregion

        /// <summary>
        /// Stays null until one of the Add methods first creates it. The single-object Add assigns
        /// it as the main tab control's DataContext.
        /// </summary>
        public ObservableCollection<CallWindowItem> ObjectsCollection
        {
            get { return objectsCollectionValue; }
            private set { objectsCollectionValue = value; }
        }
        #region ICallControl Members

        /// <summary>
        /// Queued at DataBind priority and runs only when AppUser is set. A user without SMS access
        /// gets the window shown and closed straight away; any other user gets it shown.
        /// CheckSMSAccess then updates the SMS editor.
        /// </summary>
        public void ShowWindow(bool dialogMode)
        {
            using (Dispatcher.DisableProcessing())
            {
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (AppUser != null)
                    {
                        if (AppUser.SMSAccess == ESMSAccess.None)
                        {
                            Show();
                            Close();
                        }
                        else
                        {
                            Show();
                        }
                        CheckSMSAccess();
                    }
                }), DispatcherPriority.DataBind, null);
            }
        }
        /// <summary>
        /// Runs at ContextIdle and needs a user, the SMS editor and a selected item. Without Full
        /// access, the SMS editor is disabled and SmsContent is replaced with a notice. With Full
        /// access, the major and minor parts of PBXSerialNumber are compared with 6.21: on an older
        /// PBX, a selected SMS number shorter than 7 characters also disables the editor. For
        /// example, "6.20" with "12345" disables it, while "6.21" enables it.
        /// </summary>
        private void CheckSMSAccess()
        {
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (AppUser != null)
                    if (PART_crtfsms != null)
                         if (SelectedCallWindowItem != null)
                             if (PART_CustomRTFSMS != null)
                             {
                                 if (AppUser.SMSAccess != ESMSAccess.Full)
                                 {
                                     PART_crtfsms.IsEnabled = false;
                                     SelectedCallWindowItem.SmsContent = I18N._("You do not have sufficient access to send SMS");
                                 }
                                 else
                                 {
                                     var version = ProtocolCtip2.PBXSerialNumber.Split('.');
                                     if (version != null && (Convert.ToInt32(version[0]) < 6 || (Convert.ToInt32(version[0]) == 6 && Convert.ToInt32(version[1]) < 21)) &&
                                         SelectedCallWindowItem.SelectedSmsPhone != null && SelectedCallWindowItem.SelectedSmsPhone.Number.Length < 7)
                                     {
                                         PART_crtfsms.IsEnabled = false;
                                         SelectedCallWindowItem.SmsContent = I18N._("Sending SMS to numbers with less than 7 digits is forbidden.");
                                     }
                                     else
                                     {
                                         PART_crtfsms.IsEnabled = true;
                                         // When the editor is enabled again, a notice left by an
                                         // earlier check is cleared, so it is not kept as message
                                         // text. Any other content is kept.
                                         if (SelectedCallWindowItem.SmsContent == I18N._("You do not have sufficient access to send SMS") || SelectedCallWindowItem.SmsContent == I18N._("Sending SMS to numbers with less than 7 digits is forbidden."))
                                             SelectedCallWindowItem.SmsContent = string.Empty;
                                     }
                                 }
                                 // Reruns the main selection logic so the editors reflect the new
                                 // content and enabled state.
                                 PART_MainTabControl_SelectionChanged(this, null);
                             }


            }), DispatcherPriority.ContextIdle, null);

        }
        /// <summary>
        /// Queued at Loaded priority. Call-history entries with a non-empty ConferenceID are
        /// ignored. The object's id is read by reflection from an "Id" or "ID" property and cast to
        /// int; objects with neither property are never added. A further queued action looks for an
        /// item with the same id and ReqType. If none exists, it wires and adds a new item and
        /// places the caret; if one exists, only the caret placement runs.
        /// </summary>
        public void Add(object obj, EMsgWndRequestType reqType, object phone, bool isSelected, DateTime? date, string messageid)
        {
            // existItem is captured by the nested lambdas, so the search result carries over into
            // the step that decides whether to add.
            CallWindowItem existItem = null;
                using (Dispatcher.DisableProcessing())
                {
                    Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        var o = obj as CallHistory;
                        if (o != null)
                            if (o.ConferenceID != null)
                                if (string.IsNullOrEmpty(o.ConferenceID) == false)
                                    return;
                        var item = new CallWindowItem(obj, reqType, phone, date);
                        // Message and Sms items share the tab object that Tab.IsTabPresent returns
                        // for their type, and its contact number is reformatted before the item
                        // takes it.
                        if (reqType == EMsgWndRequestType.Sms || reqType == EMsgWndRequestType.Message)
                        {
                            var smsi = Tab.IsTabPresent(reqType);
                                smsi.ContactNumber = smsi.ContactNumber.FormatPhone(true,true);
                            item.Tab = smsi;
                        }

                        var objType = obj.GetType();
                        PropertyInfo id = objType.GetProperty("Id");
                        if (id == null) id = objType.GetProperty("ID");

                        if (id != null)
                        {
                            if (ObjectsCollection == null)
                                ObjectsCollection = new ObservableCollection<CallWindowItem>();
                            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new System.Action(() =>
                            {
                                PART_MainTabControl.DataContext = ObjectsCollection;
                                int idval = (int)id.GetValue(obj, null);
                                    if (ObjectsCollection.Count > 0)
                                    {
										for (int i = 0; i < ObjectsCollection.Count; i++)
										{
											if (ObjectsCollection[i] != null)
											{
												if (ObjectsCollection[i].ID == idval && ObjectsCollection[i].ReqType == reqType)
												{
													existItem = ObjectsCollection[i];
													break;
												}
											}
											else
											{
												QualaZo.QualaZo_II.log4net.CLogger.WriteLog(QualaZo.QualaZo_II.log4net.ELogLevel.ERROR, "COLLECTION ITEM == NULL");
											}
                                        }
                                    }
                                bool added = false;
                                if (existItem == null)
                                {
                                    if (reqType == EMsgWndRequestType.Message ||
                                        reqType == EMsgWndRequestType.Sms)
                                    {
                                        // Message and Sms items follow their contact's property
                                        // and collection changes, so new log entries and edits
                                        // reach the window. History items follow their CallHistory
                                        // instead.
                                        var sms_i = item.Item as Contact;
                                        if (sms_i != null)
                                        {
                                            sms_i.PropertyChanged += sms_i_PropertyChanged;
                                            sms_i.CollectionChanged += smsCollectionChanged;
                                        }
                                    }
                                    if (reqType == EMsgWndRequestType.History)
                                    {
                                        var callHistory = item.Item as CallHistory;
                                        if (callHistory != null)
                                            callHistory.PropertyChanged += callHistory_PropertyChanged;
                                    }
                                    item.OnButtonCloseClick += addedItem_OnButtonCloseClick;
                                    item.OnSendNotify += addedItem_OnSendNotify;
                                    item.OnEditNotify += addedItem_OnEditNotify;
                                    item.OnNewMessage += addedItem_OnNewMessage;
                                    item.OnAddConfNotify += addedItem_OnAddConfNotify;
                                    // A conference hang-up and an explicit update request both go
                                    // to item_OnUpadateItems.
                                    item.OnHangupConf += item_OnUpadateItems;
                                    item.OnUpadateItems += item_OnUpadateItems;
                                    item.OnLoadClicked += addedItem_OnLoadClicked;
                                    // An Sms item starts with empty content and is added at once.
                                    // AddedItem makes the selection handler switch to it, and the
                                    // lower-case addedItem field also keeps it.
                                    if (reqType == EMsgWndRequestType.Sms)
                                    {
                                        item.SmsContent = "";
                                        ObjectsCollection.Add(item);
                                        AddedItem = item;
                                        added = true;
                                        item.PropertyChanged +=item_PropertyChanged;
                                        addedItem = item;
                                        item.PropertyChanged += ContactPropertyChanged;
                                        // Selects the phone whose Number equals the item's contact
                                        // number, using the last match in the list. For example,
                                        // with PhoneNumbers [x, y] where only y matches, the index
                                        // is 1.
                                        addedItem.SelectedSmsPhoneIndex =
                                            addedItem.PhoneNumbers.LastIndexOf(
                                                addedItem.PhoneNumbers.Last(
                                                    x => x.Number == item.ContactNumber));
                                    }
                                    else if (reqType == EMsgWndRequestType.Message)
                                    {
                                        item.MessageContent = "";
                                        ObjectsCollection.Add(item);
                                        AddedItem = item;
                                        added = true;
                                        item.PropertyChanged +=item_PropertyChanged;
                                    }

                                    // The window's ConfName is taken from the first added item
                                    // that has one and is not replaced afterwards.
                                    if (string.IsNullOrEmpty(ConfName) && !string.IsNullOrEmpty(item.ConfName))
                                        ConfName = item.ConfName;

                                    // Items of any other type are added here. Unless the
                                    // environment is ending, selection and the message log are
                                    // refreshed straight away, because the collection view ignores
                                    // additions.
                                    if (!added)
                                    {
                                        ObjectsCollection.Add(item);
                                        AddedItem = item;
                                        if (UIInvokes.EnvironmentEnd == false)
                                        {
                                            PART_MainTabControl_SelectionChanged(
                                                PART_MainTabControl, null);
                                            RefreshMessageLog();
                                        }
                                    }
                                    
                                    // The function tab control is searched for by name in the
                                    // visual tree; if the template has not produced it yet, no
                                    // focus is set.
                                    var tabControl = VisualChild.FindVisualChildByName<TabControl>(PART_MainTabControl, "PART_FuncTabControl");
                                    if (tabControl != null)
                                    {
                                        if (reqType == EMsgWndRequestType.Message || reqType == EMsgWndRequestType.Sms)
                                        {
                                            SetMessageTextBoxFocus(tabControl);

                                        }
                                        else if (reqType == EMsgWndRequestType.History)
                                        {
                                            SetDatePickerFocus(tabControl);
                                        }
                                    }
                                }
                                using (Dispatcher.DisableProcessing())
                                {
                                    try
                                    {
                                    // Runs at ApplicationIdle so the editors already hold the
                                    // bound text. The caret goes one character before the end of
                                    // the editor that matches the request type.
                                    Dispatcher.BeginInvoke(new UIInvokes.Invoker(() =>
                                    {
                                            if (PART_CustomRTFSMS != null)
                                    {
                                        if (reqType == EMsgWndRequestType.Sms) 
                                                    PART_CustomRTFSMS.SelectionStart = PART_CustomRTFSMS.Text.Length - 1;
                                    }
                                            if (PART_CustomRTF != null)
                                    {
                                        if (reqType == EMsgWndRequestType.Message)
                                                    PART_CustomRTF.SelectionStart = PART_CustomRTF.Text.Length - 1;
                                    }
                                            if (reqType == EMsgWndRequestType.Sms && PART_CustomRTFSMS != null)
                                                PART_CustomRTFSMS.SelectionStart = PART_CustomRTFSMS.Text.Length - 1;
                                        if (reqType == EMsgWndRequestType.Message)
                                    {
                                                if(PART_CustomRTFSMS != null)
                                                PART_CustomRTFSMS.SelectionStart = PART_CustomRTF.Text.Length - 1;
                                            }
                                            YAxis = 1;
                                        }), DispatcherPriority.ApplicationIdle);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }), System.Windows.Threading.DispatcherPriority.Loaded);
                        }
                    }), DispatcherPriority.Loaded);
                }
        }

        /// <summary>
        /// The item's own send notification forces a read notice, unlike the unforced one sent when
        /// flashing stops.
        /// </summary>
        private void addedItem_OnSendNotify(object sender, EventArgs e)
        {
                SendChatReadNotify(true);
        }

        /// <summary>
        /// Queued at Background priority. For each non-null contact, existing conference items are
        /// searched, and a match on ConfID, ConferenceKey, ConferenceID, or on ID plus the same
        /// ReqType means the contact already has a tab. A conference item with the same ID but a
        /// different type only marks alreadyExist. Unmatched contacts get a new wired item; for
        /// already existing Message or Sms contacts, the last message, contact and header of the
        /// matching items are updated.
        /// </summary>
        public void Add(ObservableCollection<ContactsListItem> contacts, EMsgWndRequestType reqType, bool isSelected, string confID, string name = "")
        {
            using (Dispatcher.DisableProcessing())
            {
                Dispatcher.BeginInvoke(new System.Action(() =>
                    {
						foreach (ContactsListItem cli in contacts)
						{
							if (cli != null)
							{
								bool isExist = false;
								bool alreadyExist = false;
								if (ObjectsCollection != null)
								if (ObjectsCollection.Count > 0)
								foreach (CallWindowItem win in ObjectsCollection)
								{
									// Only conference items take part in this search; plain items
									// are checked later by ID and type before adding.
									if (win != null)
									if (win.IsConference)
									{
										if (string.IsNullOrEmpty(win.ConfID) == false)
											if (win.ConfID == cli.ConferenceID)
											{
												isExist = true;
												break;
											}
										if (string.IsNullOrEmpty(win.ConferenceKey) == false)
											if (win.ConferenceKey == cli.ConferenceKey)
											{
												isExist = true;
												break;
											}
										if (string.IsNullOrEmpty(win.ConferenceID) == false)
											if (win.ConferenceID == cli.ConferenceID)
											{
												isExist = true;
												break;
											}
										// Casts the contact's ID to int to compare with the item
										// ID. The same ID with another request type does not count
										// as existing, but it enables the update branch below.
										if (win.ID == (int)cli.ID)
										{
											if (win.ReqType == reqType)
											{
												isExist = true;
												break;
											}
											alreadyExist = true;
										}
									}
								}
								if (isExist == false)
								{
									var win = new CallWindowItem(cli.Contact, reqType, isSelected, confID, name);
									if (ObjectsCollection == null)
										ObjectsCollection = new ObservableCollection<CallWindowItem>();
									AddedItem = win;
									win.OnButtonCloseClick += addedItem_OnButtonCloseClick;
									win.OnEditNotify += addedItem_OnEditNotify;
									win.OnAddConfNotify += addedItem_OnAddConfNotify;
									win.OnHangupConf += item_OnUpadateItems;
									win.OnUpadateItems += item_OnUpadateItems;
									win.OnNewMessage += addedItem_OnNewMessage;
									win.PropertyChanged += item_PropertyChanged;
									win.LstMessage = cli.LastMessage;
									Tab.IsTabPresent(EMsgWndRequestType.Message);
									// The new item takes the tab object returned for Sms.
									win.Tab = Tab.IsTabPresent(EMsgWndRequestType.Sms);
									if(win.ContactNumber != null)
									win.ContactNumber = win.ContactNumber.FormatPhone(true, true);
									// win1 stays set only when no item of any kind shares both
									// ReqType and ID with the new one. Otherwise it is cleared and
									// nothing is added.
									CallWindowItem win1 = win;
									if (ObjectsCollection.Count == 0)
									{
										ObjectsCollection.Add(win);
									}
									else
									{
										foreach (CallWindowItem item in ObjectsCollection)
										{
											if (win != null)
											if (win.ReqType == item.ReqType)
											{
												if (win.ID == item.ID)
												{
													win1 = null;
													break;
												}
											}
										}
										if (win1 != null)
											ObjectsCollection.Add(win1);
									}
									if (win1 != null)
										if (win1 == win)
										{
											// For a "Missed Calls" request, the newly added item,
											// which is last in the collection, loads its history
											// immediately.
											if (name == "Missed Calls")
											{
												var item = ObjectsCollection.Last();
												item.LoadHistory();
											}
										}


									win.OnLoadClicked += addedItem_OnLoadClicked;
									// When the new item is the only one, the selection handler
									// runs so its editors are set up. Later items rely on
									// AddedItem.
									if (ObjectsCollection.Count == 1 && UIInvokes.EnvironmentEnd == false)
										PART_MainTabControl_SelectionChanged(PART_MainTabControl, null);
								}
								else if (alreadyExist == true)
									foreach (CallWindowItem win in ObjectsCollection)
									{
										if (reqType == EMsgWndRequestType.Message || reqType == EMsgWndRequestType.Sms)
										{
											if (win != null)
											{
												var o = win.Item as ContactsListItem;
												if (o != null)
												if (o.ContactNumber != null && win.ID == (int) cli.ID)
												{
													win.LstMessage = cli.LastMessage;
													// The currently selected tab is skipped when it has
													// the same formatted number and ID, so the
													// conversation the user has open is not replaced.
													if (SelectedCallWindowItem != null &&
														string.IsNullOrEmpty(SelectedCallWindowItem.ContactNumber) == false &&
														o.ContactNumber.FormatPhone(true, true) ==
														SelectedCallWindowItem.ContactNumber.FormatPhone(true, true) &&
														win.ID == SelectedCallWindowItem.ID)
													{
														continue;
													}
													else
													{
														win.Item = cli.Contact;
														if (win.Tab.ContactNumber != null)
														{
															if (o.ContactNumber == win.Tab.ContactNumber)
															{
																win.LstMessage = cli.LastMessage;
																// The header shows number and names when the
																// formatted number is longer than 7 characters, and
																// the number alone otherwise. For example,
																// "+48123456789" gives "Item : +48123456789 - First
																// Last", while "1234" gives "Item : 1234".
																int number = o.ContactNumber.FormatPhone(true, true).Length;
																if (number > 7)
																{
																	win.Header1 = string.Format(I18N._("{0} : {1} - {2} {3}"),
																								I18N._("Item"),
																								o.ContactNumber, o.FirstName,
																								o.LastName);
																}
																else
																{
																	win.Header1 = string.Format(I18N._("{0} : {1}"),
																								I18N._("Item"),
																								o.ContactNumber);
																}
																break;
															}

														}
													}
												}
											}
										}
									}
							}
						}
                        // The message log is refreshed once, after all contacts are processed.
                        RefreshMessageLog();
                    }), DispatcherPriority.Background);
            }
        }

        #endregion

        /// <summary>
        /// Opens the find dialog of the embedded web browser for searching the displayed log.
        /// </summary>
        private void PART_SearchBtn_Click(object sender, RoutedEventArgs e)
        {
            PART_WebBrowser.ShowFindDialog();
            Debug.WriteLine("Show Search Dialog");
        }

        /// <summary>
        /// With non-empty args, the last entry in the contact's SMS log decides the type of the
        /// newest message: external means Sms, otherwise Message. If that differs from the tab's
        /// type, it is stored as LastMessageType. For example, a Message tab whose last entry is
        /// external gets LastMessageType Sms, which the function tab handler clears once the user
        /// opens that type. The log refresh and user status update happen for every call.
        /// </summary>
        private void addedItem_OnNewMessage(object sender, EventArgs e)
        {
            if (e != EventArgs.Empty)
            {
                var win = sender as CallWindowItem;
                var item = win != null ? win.Item as Contact : null;
                SmsLogItem lastSMS = item != null && item.SmsLog.Count > 0 ? item.SmsLog.Last() : null;
                EMsgWndRequestType? lastMessage = null;
                if (lastSMS != null)
                {
                    lastMessage = lastSMS.IsExternalMessage
                        ? EMsgWndRequestType.Sms
                        : EMsgWndRequestType.Message;
                    if (lastMessage != win.ReqType)
                        win.LastMessageType = lastMessage;
                }

            }
            RefreshMessageLog();
            OnUserStatusUpdate(sender, null);

        }
    }
}
