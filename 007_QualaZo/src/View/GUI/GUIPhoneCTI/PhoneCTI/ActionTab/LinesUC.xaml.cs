/*
 * A WPF user control that lists an application user's phone lines and turns clicks on them into
 * events for outside handlers to act on. It changes no data itself except the Expanded flags on
 * line items, and after toggling those it raises UpdateDatabase so a subscriber can save them.
 * When loaded, it shows the minimize and maximize template buttons and wires the add-line label.
 * ShowWindow loads settings and asks for the control to be shown. RefreshList flips a refresh flag
 * and recomputes IsAnyNodeExpanded, whose setter also switches the expand button's tooltip.
 */
using System;
using System.Linq;
using Galrolia.Localization;
using QualaZo.QualaZo_II.Tools;

using QualaZo.View.ViewApi;
using SeldaRix.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Interaction logic for LinesUC.xaml
    /// </summary>
    public partial class LinesUC : UserControl, ILinesControl
    {
        #region Private Property
        private System.Windows.Controls.Primitives.ToggleButton ScrollLockToggle = null;

        /// <summary>
        /// Starts true and is cleared by ShowWindow, but only when lines are enabled.
        /// </summary>
        public bool WasClosed = true;
        #endregion
        #region constructor
        public LinesUC()
        {
            InitializeComponent();

            this.Loaded += LinesWindow_Loaded;
        }
        #endregion
        #region methods
        private void LinesWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // Template parts are found by name in the visual tree, and a missing part is skipped.
            Button minimizeButton =
              VisualChild.FindVisualChildByName<Button>(this, "PART_Min");
            if (minimizeButton != null)
            {
                minimizeButton.Visibility = Visibility.Visible;
            }
            Button maximizeButton =
              VisualChild.FindVisualChildByName<Button>(this, "PART_Max");
            if (maximizeButton != null)
            {
                maximizeButton.Visibility = Visibility.Visible;
            }
            // WPF can raise Loaded more than once, for example when the control is added to the
            // tree again, so the handler is removed before it is added so it is attached only
            // once.
            PART_AddNewLineLabel.MouseLeftButtonUp -= PART_AddNewLineLabel_MouseLeftButtonUp;
            PART_AddNewLineLabel.MouseLeftButtonUp += PART_AddNewLineLabel_MouseLeftButtonUp;
        }

        private void PART_AddNewLineLabel_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (OnAddNewLine != null)
                OnAddNewLine(this, EventArgs.Empty);
        }

        private void PART_AddLineBtn_Click(object sender, RoutedEventArgs e)
        {
            if (OnAddNewLine != null)
                OnAddNewLine(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises OnDeleteLine only when the sender's DataContext is a LineItem. The clicked
        /// element, not this control, is passed as the sender.
        /// </summary>
        private void DeleteLineClick(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null)
            {
                LineItem item = fe.DataContext as LineItem;

                if (item != null)
                {
                    if (OnDeleteLine != null)
                        OnDeleteLine(sender, new DataEventArgs<LineItem>(item));
                }
            }
        }
        /// <summary>
        /// With zero lines the "no lines" field is shown, and with one or more it is collapsed. If
        /// AppUser or its Lines is null, the field keeps its current visibility.
        /// </summary>
        public void ListChanged()
        {
            if (AppUser != null && AppUser.Lines != null)
            {
                if (AppUser.Lines.Count > 0)
                {
                    PART_NoLinesField.Visibility = Visibility.Collapsed;

                }
                else
                {
                    PART_NoLinesField.Visibility = Visibility.Visible;
                }
            }
        }

        #region Handling setup page cancel/ok clicking
        public void HideWindow()
        {
            SaveSettings();
        }

        #endregion
        #endregion
        #region implementation ILinesControl

        public System.Windows.Controls.Control GetHandle()
        {
            return this;
        }

        /// <summary>
        /// Raised only from ShowWindow, and always with true.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility;

        #region Methods 
        public void RestoreState()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// LockState(true) disables the whole control and LockState(false) enables it. RestoreState
        /// enables it whatever the earlier lock was.
        /// </summary>
        public void LockState(bool block)
        {
            IsEnabled = !block;
        }

        /// <summary>
        /// When LINES_ENABLED is false, the call does nothing: no settings load, no visibility
        /// event, and WasClosed keeps its value.
        /// </summary>
        public void ShowWindow()
        {
            if (Main.App.LINES_ENABLED)
            {
                LoadSettings();

                if (OnSetVisibility != null)
                    OnSetVisibility(this, new DataEventArgs<bool>(true));
                WasClosed = false;
            }
        }
        #endregion
        /// <summary>
        /// A LineItem context toggles that line's expansion and asks for it to be saved. Any other
        /// context, such as a category header, is forwarded as a record click.
        /// </summary>
        private void ExpanderMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe != null)
            {
                LineItem li = fe.DataContext as LineItem;

                if (li != null)
                {
                    li.Expanded = !li.Expanded;
                    if (UpdateDatabase != null)
                        UpdateDatabase(this, EventArgs.Empty);
                }
                else
                {
                    //Category click
                    if (OnRecordClick != null)
                        OnRecordClick(this, new DataEventArgs<object>(fe.DataContext));
                }
            }
        }
        private void RecordDoubleClick(object sender, RoutedEventArgs e)
        {
            // The mouse overload never reads its event arguments, so passing null is enough here.
            RecordDoubleClick(sender, null);
        }

        private void RecordDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe != null)
            {
                if (OnRecordClick != null)
                    OnRecordClick(this, new DataEventArgs<object>(fe.DataContext));
            }
        }
        /// <summary>
        /// Forwards the element's DataContext unchanged, which may be null if the element has none.
        /// </summary>
        private void RecordMouseDown(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe != null)
            {
                if (OnRecordPick != null)
                    OnRecordPick(this, new DataEventArgs<object>(fe.DataContext));
            }
        }
        private void ParkedMouseDown(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe != null)
            {
                if (OnRecordPark != null)
                    OnRecordPark(this, new DataEventArgs<object>(fe.DataContext));
            }
        }
        #endregion
        #region Private Methods
        private void LoadSettings()
        {
            // The toggle is updated only when it is non-null, and the stored LinesOnTop value is
            // applied to it.
            if (ScrollLockToggle != null)
                ScrollLockToggle.IsChecked = QualaZo.Properties.GalroliaSettings.Default.LinesOnTop;
        }
        private void ExpandGroups(object sender, RoutedEventArgs e)
        {
            if (AppUser != null && AppUser.Lines != null)
            {
                // The count is taken once before the loop, so the flags changed inside the loop
                // don't alter the decision for later items.
                int expanded = AppUser.Lines.Where(l => l.Expanded).ToList().Count;

                foreach (LineItem li in AppUser.Lines)
                {
                    // If none are expanded, all are expanded. If some or all are expanded, all are
                    // collapsed. For example, with 3 lines and 1 expanded, expanded is 1, which is
                    // less than 3, so all three collapse. With 0 expanded, all three expand.
                    if (expanded == 0)
                        li.Expanded = true;
                    else
                        if (expanded == AppUser.Lines.Count)
                        li.Expanded = false;
                    else
                            if (expanded < AppUser.Lines.Count) // << ALL
                        li.Expanded = false;
                }

                if (UpdateDatabase != null)
                    UpdateDatabase(this, EventArgs.Empty);
            }
        }
        private void SaveSettings()
        {
        }
        #endregion
        #region Public Methods
        public void RefreshList()
        {
            // Inverting the flag guarantees the value differs from before, so anything bound to
            // RefreshLineList sees a change on every call (false, true, false, ...).
            RefreshLineList = !RefreshLineList;

            if (AppUser != null && AppUser.Lines != null)
            {
                // True as soon as at least one line is expanded. This goes through the CLR setter,
                // so the tooltip is refreshed too.
                IsAnyNodeExpanded = AppUser.Lines.Where(l => l.Expanded).ToList().Count > 0;
            }
        }
        #endregion

        #region Public Properties 
        #region Subscribed Dependency Properies
        public static System.Windows.DependencyProperty AppUserProperty =
            System.Windows.DependencyProperty.Register("AppUser", typeof(AppUser), typeof(LinesUC), new PropertyMetadata(null));
        public AppUser AppUser
        {
            get { return GetValue(AppUserProperty) as AppUser; }
            set { SetValue(AppUserProperty, value); }
        }

        public static System.Windows.DependencyProperty RefreshLineListProperty =
            System.Windows.DependencyProperty.Register("RefreshLineList", typeof(bool), typeof(LinesUC), new PropertyMetadata(false));
        public bool RefreshLineList
        {
            get { return (bool)GetValue(RefreshLineListProperty); }
            set { SetValue(RefreshLineListProperty, value); }
        }
        /// <summary>
        /// The default is true, so the first IsAnyNodeExpanded state means "collapse". WPF bindings
        /// and styles call SetValue directly and skip the CLR setter below, so the tooltip follows
        /// the value only when it is assigned through this property.
        /// </summary>
        public static System.Windows.DependencyProperty IsAnyNodeExpandedProperty =
            System.Windows.DependencyProperty.Register("IsAnyNodeExpanded", typeof(bool), typeof(LinesUC), new PropertyMetadata(true));
        public bool IsAnyNodeExpanded
        {
            get { return (bool)GetValue(IsAnyNodeExpandedProperty); }
            set
            {
                SetValue(IsAnyNodeExpandedProperty, value);

                if (value == true)
                {
                    PART_ExpandAllBtn.ToolTip = I18N._("Collapse Lines");
                }
                else
                {
                    PART_ExpandAllBtn.ToolTip = I18N._("Expand Lines");
                }
            }
        }

        #endregion
        #endregion
        #region events
        /// <summary>
        /// Every event is null-checked before it is raised, so a gesture with no subscriber is
        /// simply dropped.
        /// </summary>
        public event EventHandler OnAddNewLine;
        public event EventHandler<DataEventArgs<LineItem>> OnDeleteLine;
        public event EventHandler<DataEventArgs<Object>> OnRecordClick;
        public event EventHandler<DataEventArgs<Object>> OnRecordPick;
        public event EventHandler<DataEventArgs<Object>> OnRecordPark;
        public event EventHandler UpdateDatabase;
        #endregion
    }
}
