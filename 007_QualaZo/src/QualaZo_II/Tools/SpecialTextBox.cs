/*
 * A WPF TextBox that updates three extra dependency properties from its own state so bindings can
 * read them. Text changes switch a clear-button visibility and the border brush. Keyboard focus
 * changes switch a message visibility. Header holds a label that defaults to "...". A routed
 * ClearCommand, bound in the constructor, empties the text, and the resulting text change then
 * collapses the clear button again.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

namespace QualaZo.QualaZo_II.Tools
{
    public class SpecialTextBox : TextBox
    {
        public SpecialTextBox()
        {
            // The binding is added per instance. Without it, ClearCommand would have no handler on
            // this box, and sources that invoke it would report that it cannot execute.
            InitCommandHook();
        }

        public Visibility MsgBoxVisibility
        {
            get
            {
                return (Visibility)GetValue(MsgBoxVisibilityProperty);
            }
            set
            {
                SetValue(MsgBoxVisibilityProperty, value);
            }
        }
        /// <summary>
        /// Starts Visible and is changed only by OnIsKeyboardFocusedChanged, not by text changes.
        /// </summary>
        public static readonly DependencyProperty MsgBoxVisibilityProperty =
        DependencyProperty.Register("MsgBoxVisibility", typeof(Visibility),
        typeof(SpecialTextBox), new PropertyMetadata(Visibility.Visible));


        public string Header
        {
            get
            {
                return (string)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }
        public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register("Header", typeof(string),
        typeof(SpecialTextBox), new PropertyMetadata("..."));


        public Visibility ClcButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(ClcButtonVisibilityProperty);
            }
            set
            {
                SetValue(ClcButtonVisibilityProperty, value);
            }
        }
        /// <summary>
        /// Starts Collapsed, the same state OnTextChanged sets for empty text.
        /// </summary>
        public static readonly DependencyProperty ClcButtonVisibilityProperty =
        DependencyProperty.Register("ClcButtonVisibility", typeof(Visibility),
        typeof(SpecialTextBox), new PropertyMetadata(Visibility.Collapsed));


        public Brush SpecialBorderBrush
        {
            get
            {
                return (Brush)GetValue(SpecialBorderBrushProperty);
            }
            set
            {
                SetValue(SpecialBorderBrushProperty, value);
            }
        }
        /// <summary>
        /// Starts White, the same brush OnTextChanged sets for empty text.
        /// </summary>
        public static readonly DependencyProperty SpecialBorderBrushProperty =
        DependencyProperty.Register("SpecialBorderBrush", typeof(Brush),
        typeof(SpecialTextBox), new PropertyMetadata(Brushes.White));

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Null or empty text gives Collapsed and White. Any character, even a single space,
            // gives Visible and Orange.
            if (string.IsNullOrEmpty(Text))
            {
                ClcButtonVisibility = Visibility.Collapsed;
                SpecialBorderBrush = Brushes.White;
            }
            else
            {
                ClcButtonVisibility = Visibility.Visible;
                SpecialBorderBrush = Brushes.Orange;
            }
            
        }

        protected override void OnIsKeyboardFocusedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusedChanged(e);

            // e.NewValue is a boxed bool, so it is compared with object.Equals. The message shows
            // only when focus is lost and the text is empty. Gaining focus, or losing it with text
            // present, collapses it.
            if (!object.Equals(e.NewValue, true) && string.IsNullOrEmpty(Text))
            {
                MsgBoxVisibility = Visibility.Visible;
            }
            else
            {
                MsgBoxVisibility = Visibility.Collapsed;
            }
        }

        #region Command

        /// <summary>
        /// Static so XAML and other code can refer to it as SpecialTextBox.ClearCommand.
        /// </summary>
        public static readonly RoutedCommand ClearCommand = new RoutedCommand("ClearCommand", typeof(SpecialTextBox));

        private void InitCommandHook()
        {
            this.CommandBindings.Add(new CommandBinding(ClearCommand, DoOnClearCommand));
        }

        private void DoOnClearCommand(Object Sender, ExecutedRoutedEventArgs e)
        {
            // Clear empties Text, which raises OnTextChanged and resets the clear button and
            // border.
            this.Clear();
            // Marking the event handled stops the command routing further up the element tree.
            e.Handled = true;
        }

        #endregion
    }
}
