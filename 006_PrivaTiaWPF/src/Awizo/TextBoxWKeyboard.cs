/*
 * Extends TextBox with an on-screen keyboard hosted in the template's PART_Popup. When the
 * template is applied, PopupKeyboardType picks the keyboard. FULL builds a Keyboard constructed
 * with this text box; otherwise a PhoneKeyboard is built with NotifyControl set to this text box.
 * Enter or Esc on either keyboard closes the popup and raises OnEnter or OnEsc. The text is
 * selected when the keyboard becomes visible, and the popup closes once keyboard focus leaves the
 * control.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using PrivaTia.WPF.Keyboards;

namespace PrivaTia.WPF.Awizo
{
    /// <summary>
    /// NUMERIC makes OnApplyTemplate build the PhoneKeyboard instead of the full Keyboard.
    /// </summary>
    public enum KeyboardType { FULL, NUMERIC }

    public class TextBoxWKeyboard : TextBox
    {
        public static DependencyProperty BringKeyboarButtonStyleProperty =
            DependencyProperty.Register("BringKeyboarButtonStyle", typeof(Style),
            typeof(TextBoxWKeyboard));

        public Style BringKeyboarButtonStyle
        {
            get { return (Style)GetValue(BringKeyboarButtonStyleProperty); }
            set { SetValue(BringKeyboarButtonStyleProperty, value); }
        }

        /// <summary>
        /// Backing delegates for OnEnter and OnEsc; the Synchronized accessors lock on this
        /// instance while adding or removing handlers.
        /// </summary>
        private EventHandler _OnEnter;
        public event EventHandler OnEnter
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _OnEnter += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _OnEnter -= value; }
        }

        private EventHandler _OnEsc;
        public event EventHandler OnEsc
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _OnEsc += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _OnEsc -= value; }
        }

        /// <summary>
        /// Read only in OnApplyTemplate, so changing it after the template is applied does not
        /// replace the keyboard that was already built.
        /// </summary>
        private KeyboardType popupKeyboardType;
        public KeyboardType PopupKeyboardType
        {
            get { return popupKeyboardType; }
            set { popupKeyboardType = value; }
        }


        private PrivaTia.WPF.Keyboards.IKeyboard keyboard = null;
        private Popup PART_Popup = null;

        public TextBoxWKeyboard()
        {
            try
            {
                //Define Resource file name        
                this.Resources.Source =
                    new Uri("PrivaTia.WPF;component/Awizo/Themes/TextBoxWKeyboardStyle.xaml",
                    UriKind.RelativeOrAbsolute);

                //and apply style for this control
                this.Style = Resources["TextBoxWKeyboardStyle"] as Style;

                this.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(DoOnChecked));
                // handledEventsToo is true, so the popup check runs even when another handler
                // already handled the focus change.
                this.AddHandler(LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(DoOnLostKeyboardFocus), true);

                // FULL stays in effect unless PopupKeyboardType is changed before the template is
                // applied.
                PopupKeyboardType = KeyboardType.FULL;
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain a Popup named PART_Popup, because both branches below
            // assign its Child.
            PART_Popup = Template.FindName("PART_Popup", this) as Popup;

            if (PopupKeyboardType == KeyboardType.FULL)
            {
                // Minimum size 950 by 310 with a white background; Focusable is false, so the
                // keyboard control itself does not take focus.
                PrivaTia.WPF.Keyboards.Keyboard kb = new PrivaTia.WPF.Keyboards.Keyboard(this) { MinHeight = 310.0, MinWidth = 950.0, Focusable = false, Background = Brushes.White };
                PART_Popup.Child = kb;
                kb.Enter += new RoutedEventHandler(DoOnKeyboard_Enter);
                kb.Esc += new RoutedEventHandler(DoOnKeyboard_Esc);
                kb.IsVisibleChanged += new DependencyPropertyChangedEventHandler(DoOnKeyboard_IsVisibleChange);
                keyboard = kb;
            }
            else
            {

                // Only this keyboard has a Clr event, which empties Text; its minimum size is 400
                // by 250.
                PhoneKeyboard pkb = new PhoneKeyboard()
                {
                    MinHeight = 250.0,
                    MinWidth = 400.0,
                    Focusable = false,
                    NotifyControl = this,
                    Background = Brushes.White
                };
                PART_Popup.Child = pkb;
                pkb.Enter += new RoutedEventHandler(DoOnKeyboard_Enter);
                pkb.Esc += new RoutedEventHandler(DoOnKeyboard_Esc);
                pkb.Clr += new RoutedEventHandler(DoOnKeyboard_Clr);
                pkb.IsVisibleChanged += new DependencyPropertyChangedEventHandler(DoOnKeyboard_IsVisibleChange);
                keyboard = pkb;

            }
        }

        private void DoOnKeyboard_Clr(object sender, RoutedEventArgs e)
        {
            Text = "";
        }

        /// <summary>
        /// Closing before notifying means OnEsc and OnEnter subscribers see the popup already shut;
        /// the sender they get is this text box, not the keyboard.
        /// </summary>
        private void DoOnKeyboard_Esc(object sender, RoutedEventArgs e)
        {
            PART_Popup.IsOpen = false;
            if (_OnEsc != null)
                _OnEsc(this, EventArgs.Empty);
        }

        private void DoOnKeyboard_Enter(object sender, RoutedEventArgs e)
        {
            PART_Popup.IsOpen = false;
            if (_OnEnter != null)
                _OnEnter(this, EventArgs.Empty);
        }

        private void DoOnKeyboard_IsVisibleChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The cast requires the keyboard object to be a UserControl; only the change to
            // visible selects all text, and hiding the keyboard does nothing.
            if (((UserControl)keyboard).IsVisible)
            {
                this.SelectAll();
            }
                   
        }


        private void DoOnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Closes only when focus has left the text box and everything inside it; before the
            // template is applied PART_Popup is null and the check is skipped.
            if ((PART_Popup != null) && (PART_Popup.IsOpen) && (!this.IsKeyboardFocusWithin))
                PART_Popup.IsOpen = false;
        }

        private void DoOnChecked(object sender, RoutedEventArgs e)
        {
            // Returns keyboard focus to the text box whenever a ToggleButton inside it is checked.
            this.Focus();
        }
    }
}
