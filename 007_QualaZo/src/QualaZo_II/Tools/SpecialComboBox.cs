/*
 * A TextBox that keeps a newest-first history of at most 20 entries that pass
 * PhoneNumberValidationRule.CheckIsPhoneNumber. Entries are added on Return or by AddCommand and
 * recalled by SelectCommand with an index. Three dependency properties drive its template. When
 * the box is empty and unfocused, the hint shows, the clear button is collapsed and the border is
 * white. Otherwise the hint is hidden, the clear button is visible and the border is orange. A
 * triple click selects all text.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galrolia.Localization;
using System.Windows.Input;
using QualaZo.QualaZo_II.Tools.Validators;

namespace QualaZo.QualaZo_II.Tools
{
    public class SpecialComboBox : TextBox
    {
        /// <summary>
        /// Registered without a default because a reference default in metadata would be one list
        /// shared by all instances. The constructor assigns each control its own collection
        /// instead.
        /// </summary>
        public static readonly DependencyProperty SearchStringsProperty =
            DependencyProperty.Register("SearchStrings",
                    typeof(ObservableCollection<string>),
                    typeof(SpecialComboBox));

        public static readonly DependencyProperty MsgBoxVisibilityProperty =
            DependencyProperty.Register("MsgBoxVisibility",
                    typeof(Visibility),
                    typeof(SpecialComboBox),
                    new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// The localized default is computed once, when the static field is initialized, and is not
        /// refreshed afterwards.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header",
                    typeof(string),
                    typeof(SpecialComboBox),
                    new PropertyMetadata(I18N._("Search...")));

        public static readonly DependencyProperty ClcButtonVisibilityProperty =
            DependencyProperty.Register("ClcButtonVisibility",
                    typeof(Visibility),
                    typeof(SpecialComboBox),
                    new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty SpecialBorderBrushProperty =
            DependencyProperty.Register("SpecialBorderBrush",
                    typeof(Brush),
                    typeof(SpecialComboBox),
                    new PropertyMetadata(Brushes.White));

        public static readonly RoutedCommand ClearCommand = new RoutedCommand("ClearCommand", typeof(SpecialComboBox));
        public static readonly RoutedCommand AddCommand = new RoutedCommand("AddSearchStringCommand", typeof(SpecialComboBox));
        public static readonly RoutedCommand SelectCommand = new RoutedCommand("SelectSearchStringCommand", typeof(SpecialComboBox));

        /// <summary>
        /// Example: with 20 entries stored, inserting a new one at index 0 makes 21, so the last
        /// (oldest) entry is removed.
        /// </summary>
        private static int SEARCH_STRINGS_LIST_LENGTH = 20;

        public SpecialComboBox()
            : base()
        {
            InitCommandHook();
            SearchStrings = new ObservableCollection<string>();
            
            KeyDown += SpecialComboBox_KeyDown;
            // Uses the Preview event because TextBox handles the bubbling mouse-down events
            // itself.
            PreviewMouseDown += SpecialComboBox_MouseDown;
        }

        private void SpecialComboBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Three or more clicks in quick succession select everything.
            if (e.ClickCount >= 3)
            {
                this.SelectAll();
            }
        }

        private void SpecialComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                if (PhoneNumberValidationRule.CheckIsPhoneNumber(Text))
                {
                    // No duplicate check is made: entering the same number twice stores it twice,
                    // newest at index 0.
                    SearchStrings.Insert(0, Text);

                    if (SearchStrings.Count > SEARCH_STRINGS_LIST_LENGTH)
                    {
                        SearchStrings.RemoveAt(SearchStrings.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// The wrapper is private, but the dependency property is public, so templates and bindings
        /// can still reach the list through SearchStringsProperty.
        /// </summary>
        private ObservableCollection<string> SearchStrings
        {
            get { return (ObservableCollection<string>)GetValue(SearchStringsProperty); }
            set { SetValue(SearchStringsProperty, value); }
        }

        public Visibility MsgBoxVisibility
        {
            get { return (Visibility)GetValue(MsgBoxVisibilityProperty); }
            set { SetValue(MsgBoxVisibilityProperty, value); }
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public Visibility ClcButtonVisibility
        {
            get { return (Visibility)GetValue(ClcButtonVisibilityProperty); }
            set { SetValue(ClcButtonVisibilityProperty, value); }
        }

        public Brush SpecialBorderBrush
        {
            get { return (Brush)GetValue(SpecialBorderBrushProperty); }
            set { SetValue(SpecialBorderBrushProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // Example: text cleared while focus is elsewhere takes the first branch and shows the
            // hint. Text cleared while typing in the box takes the else branch, so the clear
            // button and orange border remain.
            if (string.IsNullOrEmpty(Text) && !IsKeyboardFocused)
            {
                ClcButtonVisibility = Visibility.Collapsed;
                MsgBoxVisibility = System.Windows.Visibility.Visible;
                SpecialBorderBrush = System.Windows.Media.Brushes.White;
            }
            else
            {
                ClcButtonVisibility = Visibility.Visible;
                MsgBoxVisibility = System.Windows.Visibility.Collapsed;
                SpecialBorderBrush = System.Windows.Media.Brushes.Orange;
            }
        }

        protected override void OnIsKeyboardFocusedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusedChanged(e);

            // Only the hint changes here. The clear button and border keep whatever the last text
            // change set.
            if (!Equals(e.NewValue, true) && string.IsNullOrEmpty(Text)) 
            { 
                MsgBoxVisibility = System.Windows.Visibility.Visible; 
            }
            else
            { 
                MsgBoxVisibility = System.Windows.Visibility.Collapsed; 
            }
        }

        private void InitCommandHook()
        {
            // Bound on the control itself so that these commands, when raised from elements inside
            // its template, route up and reach it.
            CommandBindings.Add(new CommandBinding(ClearCommand, DoOnClearCommand));
            CommandBindings.Add(new CommandBinding(AddCommand, DoOnAddCommand));
            CommandBindings.Add(new CommandBinding(SelectCommand, DoOnSelectCommand));
        }

        private void DoOnClearCommand(object Sender, ExecutedRoutedEventArgs e) 
        { 
            Clear(); 
        }

        private void DoOnAddCommand(object Sender, ExecutedRoutedEventArgs e)
        {
            if (PhoneNumberValidationRule.CheckIsPhoneNumber(Text))
            {
                SearchStrings.Insert(0, Text);

                if (SearchStrings.Count > SEARCH_STRINGS_LIST_LENGTH)
                {
                    SearchStrings.RemoveAt(SearchStrings.Count - 1);
                }
            }

            // Marked handled even when the text is rejected, so the command does not route
            // further.
            e.Handled = true;
        }

        private void DoOnSelectCommand(object Sender, ExecutedRoutedEventArgs e)
        {
            // Only a boxed int parameter is used; anything else is ignored. The index must lie
            // within 0..Count-1, or the indexer throws.
            if (e.Parameter is int)
            {
                int Index = (int)e.Parameter;
                Text = SearchStrings[Index];
            }
            
            e.Handled = true;
        }
    }
}
