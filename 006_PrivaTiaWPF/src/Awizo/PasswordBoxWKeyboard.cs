/*
 * Wraps a PasswordBox with a popup on-screen keyboard and exposes its password as the bindable
 * Text dependency property. Text and Password copy into each other on change, and each side skips
 * the write when the values already match, so the two handlers do not loop. OnApplyTemplate builds
 * either a full or a phone keyboard in PART_Popup, chosen by PopupKeyboardType. The keyboard's
 * Enter and Esc close the popup before raising OnEnter or OnEsc. Focus leaving the password box
 * also closes the popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PrivaTia.WPF.Keyboards;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Markup;

namespace PrivaTia.WPF.Awizo
{
    /// <summary>
    /// Interaction logic for PasswordBoxWKeyboard.xaml
    /// </summary>
    public partial class PasswordBoxWKeyboard : UserControl
    {
        #region Constructor and private fields


        public PasswordBoxWKeyboard()
        {
            InitializeComponent();
            // The handler is registered on the control itself, so Checked events bubbling up from
            // any ToggleButton inside it reach DoOnChecked, which focuses the password box.
            AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(DoOnChecked));

            // The true argument subscribes even when another handler has already marked the focus
            // loss handled.
            PART_PasswordBox.AddHandler(UIElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(DoOnLostKeyboardFocus), true);
            PART_PasswordBox.PasswordChanged += new RoutedEventHandler(PART_PasswordBox_PasswordChanged);
            // FULL is only the default; any other value must be set before OnApplyTemplate runs,
            // because the keyboard type is read only there.
            PopupKeyboardType = KeyboardType.FULL;
        }

        
        #endregion

        #region Private methods events 

        /// <summary>
        /// Set bind property on changes 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PART_PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Example: a null Text and an empty password count as different here, so Text becomes
            // the empty string.
            if (!string.Equals(Text, PART_PasswordBox.Password))
            {
                Text = PART_PasswordBox.Password;
            }

        }

        #endregion

        #region Public propeties

        /// <summary>
        /// Property that defines have we to use every kay(normal) popup kayboard, or phone keyboard    
        /// </summary>
        public KeyboardType PopupKeyboardType { get; set; }

        #endregion

        #region Public Events
        
        public event EventHandler OnEnter;
        public event EventHandler OnEsc;

        #endregion

        #region Public Dependency properies


        public Style BringKeyboarButtonStyle
        {
            get { return (Style)GetValue(BringKeyboarButtonStyleProperty); }
            set { SetValue(BringKeyboarButtonStyleProperty, value); }
        }

        public static DependencyProperty BringKeyboarButtonStyleProperty =
                DependencyProperty.Register("BringKeyboarButtonStyle", typeof(Style), typeof(PasswordBoxWKeyboard));
        
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        #endregion
        /// <summary>
        /// Unfortunatly I didn't fetch out to synchronized PasswordBox, it is dependency property and a must
        /// </summary>
        public static DependencyProperty TextProperty =
             DependencyProperty.Register("Text", typeof(string), typeof(PasswordBoxWKeyboard),
             new FrameworkPropertyMetadata(null, DoOnTextChanged));

        /// <summary>
        /// Static because we have defined it as static 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DoOnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {     
            PasswordBoxWKeyboard ctrl = sender as PasswordBoxWKeyboard;
            if (ctrl != null)
            {
                // Password.Equals takes the object value, and a null NewValue never matches it, so
                // Password is set to the empty string in that case.
                if (!ctrl.PART_PasswordBox.Password.Equals(e.NewValue))
                {
                    ctrl.PART_PasswordBox.Password = e.NewValue == null ? "" : e.NewValue.ToString();
                }

            }
        }


        /// <summary>
        /// Holds whichever keyboard OnApplyTemplate built last, and DoOnKeyboard_IsVisibleChange
        /// reads its visibility; it stays null until the template is applied.
        /// </summary>
        IKeyboard keyboard = null;

       
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (PopupKeyboardType == KeyboardType.FULL)
            {
                // The password box goes to the full keyboard through its constructor, while the
                // phone keyboard below gets it through NotifyControl.
                Keyboards.Keyboard keyboard = new Keyboards.Keyboard(PART_PasswordBox){
                    MinHeight = 310,
                    MinWidth = 950,
                    Focusable = false,
                    Background = Brushes.White
                };
                PART_Popup.Child = keyboard;
                keyboard.Enter += DoOnKeyboard_Enter;
                keyboard.Esc += DoOnKeyboard_Esc;
                
                keyboard.IsVisibleChanged += DoOnKeyboard_IsVisibleChange;
                this.keyboard = keyboard;
            }
            else
            {
                PhoneKeyboard keyboard = new PhoneKeyboard()
                {
                    MinHeight = 250,
                    MinWidth = 400,
                    Focusable = false,
					NotifyControl = PART_PasswordBox,
                    Background = Brushes.White
                };
                PART_Popup.Child = keyboard;
                keyboard.Enter += DoOnKeyboard_Enter;
                keyboard.Esc += DoOnKeyboard_Esc;
                // Only the phone keyboard has Clr wired; it empties the password, and the
                // PasswordChanged handler then sets Text to the empty string as well.
                keyboard.Clr += DoOnKeyboard_Clr;
                keyboard.IsVisibleChanged += DoOnKeyboard_IsVisibleChange;
                this.keyboard = keyboard;
            }
            

        }

        private void DoOnKeyboard_Clr(object sender, RoutedEventArgs e)
        {
            PART_PasswordBox.Password = "";
        }

        private void DoOnKeyboard_Esc(object sender, RoutedEventArgs e)
        {
            // The popup is closed before OnEsc is raised, so subscribers already see it shut;
            // Enter below follows the same order.
            PART_Popup.IsOpen = false;
            if (OnEsc != null)
            {
                OnEsc(this, EventArgs.Empty);
            }
        }


        private void DoOnKeyboard_Enter(object sender, RoutedEventArgs e)
        {

            PART_Popup.IsOpen = false;
            if (OnEnter != null)
            {
                OnEnter(this, EventArgs.Empty);
            }
        }


        private void DoOnKeyboard_IsVisibleChange(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The whole password is selected each time the keyboard becomes visible; nothing
            // happens when it hides.
            if (((UserControl)keyboard).IsVisible)
            {
                PART_PasswordBox.SelectAll();
            }
        }

        private void DoOnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // IsKeyboardFocusWithin is checked so the popup stays open while focus is still inside
            // the password box.
            if (PART_Popup != null && PART_Popup.IsOpen && !PART_PasswordBox.IsKeyboardFocusWithin)
            {
                PART_Popup.IsOpen = false;
            }
        }


        private void DoOnChecked(object sender, RoutedEventArgs e)
        {
            PART_PasswordBox.Focus();
        }

    }
}
