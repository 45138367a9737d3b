/*
 * A WPF dial pad that edits a phone number held in a SpecialComboBox passed in by the owner.
 * Keypad buttons, the backspace button and the dial button raise routed commands; their handlers
 * edit the box's text at the caret, replacing any selection. Dialing does not call out directly:
 * when the text passes phone validation, it replays a Return key press so that the focused
 * element's own Enter handling does the work. On Loaded the control subscribes to the user's
 * state, which turns the green handset button on or off. It also subscribes to the inner search
 * combo closing its drop-down.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi.ActionTab;
using SeldaRix.Data;
using QualaZo.QualaZo_II.Tools.Validators;
using QualaZo.Controller.ViewController.Common;
using System.ComponentModel;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System;
namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Logika interakcji dla klasy DialBoardControl.xaml
    /// </summary>
    public partial class DialBoardControl : UserControl, IDialBoardControl
    {
        /// <summary>
        /// DialBoardKeyCommand carries the pressed key's text in its command parameter; all three
        /// commands are bound in InitCommandsHook.
        /// </summary>
        public static readonly RoutedCommand DialBoardKeyCommand = new RoutedCommand("DialBoardKeyCommand", typeof(DialBoardControl));
        public static readonly RoutedCommand UndoCommand         = new RoutedCommand("UndoCommand", typeof(DialBoardControl));
        public static readonly RoutedCommand DialCommand         = new RoutedCommand("DialCommand", typeof(DialBoardControl));

        /// <summary>
        /// Every command handler edits this externally supplied box; the control never creates its
        /// own.
        /// </summary>
        public SpecialComboBox PART_number;

        /// <summary>
        /// Looked up by name in Loaded; stays null if the box has no visual child named
        /// ComboSearchString.
        /// </summary>
        private ComboBox SearchStringCombo;
        
        /// <summary>
        /// Must be set before Loaded fires, since the state subscription is made only there; a
        /// later assignment is never subscribed.
        /// </summary>
        public AppUser AppUser
        {
            get; set;
        }

        public bool IsGreenHandsetEnabled
        {
            get
            {
                return PART_GreenHandsetBtn.IsEnabled;
            }
            set
            {
                PART_GreenHandsetBtn.IsEnabled = value;
            }
        }

        /// <summary>
        /// The box is stored before InitializeComponent, so it is already set when the commands are
        /// bound and when Loaded runs.
        /// </summary>
        public DialBoardControl(SpecialComboBox box)
        {
            PART_number = box;

            this.InitializeComponent();
            this.InitCommandsHook();
            this.Loaded += DialBoardControl_Loaded;
        }

        private void DialBoardControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (AppUser != null)
            {
                AppUser.PropertyChanged += AppUser_PropertyChanged;
            }
            
            SearchStringCombo = PART_number.FindVisualChildByName<ComboBox>("ComboSearchString");
            if (SearchStringCombo != null)
            {
                SearchStringCombo.DropDownClosed += SearchStringCombo_DropDownClosed;
            }
        }

        private void SearchStringCombo_DropDownClosed(object sender, EventArgs e)
        {
            // Choosing an item copies it into the number box; closing without a selection keeps
            // the typed number.
            PART_number.Text = (sender as ComboBox).SelectedItem as string ?? PART_number.Text;
        }

        /// <summary>
        /// State is a string holding an enum name; IsDefined and Parse are both case-sensitive.
        /// "FREE" or "SLEEP" enables the handset and any other defined name disables it. An unknown
        /// name, or a change to another property, leaves the button as it was.
        /// </summary>
        private void AppUser_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "State" && Enum.IsDefined(typeof(ESubscriberState?).GetUnderlyingTypeIfNullable(), AppUser.State))
            {
                ESubscriberState? curState = (ESubscriberState?)Enum.Parse(typeof(ESubscriberState?).GetUnderlyingTypeIfNullable(), AppUser.State);
                if (curState.HasValue && (curState == ESubscriberState.FREE || curState == ESubscriberState.SLEEP))
                {
                    IsGreenHandsetEnabled = true;
                }
                else
                {
                    IsGreenHandsetEnabled = false;
                }
            }
        }

        /// <summary>
        /// Rozpoczyna sluchanie na zdarzenie komend
        /// </summary>
        private void InitCommandsHook()
        {
            // The key and undo commands have no CanExecute handler, so they are always enabled;
            // dial is enabled only while the box has text.
            CommandBindings.Add(new CommandBinding(DialBoardKeyCommand, DoOnKeyClickExecuted));
            CommandBindings.Add(new CommandBinding(UndoCommand, DoOnUndoExecuted));
            CommandBindings.Add(new CommandBinding(DialCommand, DoOnDialExecuted, DoOnDialCanExecute));
        }

        /// <summary>
        /// A single non-digit rejects the whole composition, e.g. "12a" is dropped entirely while
        /// "123" passes.
        /// </summary>
        private void NumberTextBoxPreviewText(object sender, TextCompositionEventArgs e)
        {
            string text = e.Text;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (!char.IsDigit(c))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The synthetic Return KeyDown goes through InputManager to the focused element. If
        /// validation fails, nothing happens and the command stays unhandled.
        /// </summary>
        private void DoOnDialExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var text = PART_number.Text;
            if (text != null && PhoneNumberValidationRule.CheckIsPhoneNumber(PART_number.Text))
            {
                KeyEventArgs eventArgs = 
                    new KeyEventArgs(
                        Keyboard.PrimaryDevice,
                        Keyboard.PrimaryDevice.ActiveSource,
                        0, 
                        Key.Return);
                // The event args must carry a routed event so that the processed input is raised
                // as KeyDown.
                eventArgs.RoutedEvent         = Keyboard.KeyDownEvent;

                InputManager.Current.ProcessInput(eventArgs);
                e.Handled = true;
            }
        }

        private void DoOnDialCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any non-empty text enables the command; the phone number check happens only on
            // execute.
            e.CanExecute = PART_number.Text.Length > 0;
            e.Handled    = true;
        }
        /// <summary>
        /// Reakcja na klikniecie przycisku Backspace
        /// </summary>
        private void DoOnUndoExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // BeginChange/EndChange group the edit into one change. Example: "12345" with the
            // caret at 3 becomes "1245" with the caret at 2. If characters 1 to 2 are selected it
            // becomes "145" with the caret at 1. With the caret at 0 and no selection, nothing
            // changes.
            if (PART_number.Text.Length > 0)
            {
                PART_number.Focus();
                PART_number.BeginChange();
                int caretIndex = PART_number.CaretIndex;

                string selectionString = PART_number.Text.Substring(PART_number.SelectionStart, PART_number.SelectionLength);
                if (!string.IsNullOrEmpty(selectionString))
                {
                    caretIndex = PART_number.SelectionStart;
                    PART_number.Text = PART_number.Text.Remove(caretIndex, PART_number.SelectionLength);
                    PART_number.CaretIndex = caretIndex;
                }
                else
                {
                    if (caretIndex > 0)
                    {
                        PART_number.Text = PART_number.Text.Remove(caretIndex - 1, 1);
                        PART_number.CaretIndex = caretIndex - 1;
                    }
                }

                PART_number.EndChange();
            }
        }

        /// <summary>
        /// Reakcja na klikniecie przycisku klawiatury
        /// </summary>
        private void DoOnKeyClickExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Example: "1234" with "23" selected and parameter "9" becomes "14" and then "194",
            // caret 2. The caret always advances by one, whatever the parameter's length.
            if (e.Parameter != null)
            {
                String paramStr = e.Parameter.ToString();

                PART_number.Focus();
                PART_number.BeginChange();
                int caretIndex = PART_number.CaretIndex;

                string selectionString = PART_number.Text.Substring(PART_number.SelectionStart, PART_number.SelectionLength);
                if (!string.IsNullOrEmpty(selectionString))
                {
                    caretIndex = PART_number.SelectionStart;
                    PART_number.Text = PART_number.Text.Remove(caretIndex, PART_number.SelectionLength);
                }

                PART_number.Text = PART_number.Text.Insert(caretIndex, paramStr);
                PART_number.CaretIndex = caretIndex + 1;

                PART_number.EndChange();

                e.Handled = true;

                // During a call, subscribers receive only the pressed key's text, not the whole
                // number.
                if (AppUser != null && AppUser.HasAnyCall)
                {
                    OnDialEvent?.Invoke(this, new DataEventArgs<string>(e.Parameter.ToString()));

                }
            }
        }
        
        /// <summary>
        /// Passes null as the first value and the current number as the second.
        /// </summary>
        private void AddButtonClick(object sender, RoutedEventArgs e)
        {   
                OnSaveAsContactEvent?.Invoke(sender, new DataEventMultiArgs<string, string>(null, PART_number.Text));
        }
        public event EventHandler<DataEventArgs<string>> OnDialEvent;
        /// <summary>
        /// Members of the interface that this control does not use are accessors that discard
        /// handlers, so subscribing has no effect and they never fire.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnSelectEvent { add { } remove { } }
        public event EventHandler OnConfirmEvent { add { } remove { } }
        public event EventHandler<DataEventMultiArgs<string, string>> OnSaveAsContactEvent;
        public event EventHandler<DataEventArgs<BookSearchCriteria>> OnAskForContactEvent { add { } remove { } }
        public void AskForContactResult(IContactInfo result) { }
        public event EventHandler<DataEventArgs<bool>> IsVisibleCh { add { } remove { } }
        public event EventHandler OnShoweContacts { add { } remove { } }
        /// <summary>
        /// The control returns itself as its own handle.
        /// </summary>
        public System.Windows.Controls.Control GetHandle()
        {
            return this;
        }
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility { add { } remove { } }
        public void RestoreState() { }
        public void LockState(bool block) { }
    }
}
