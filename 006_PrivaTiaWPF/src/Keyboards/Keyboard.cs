using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PrivaTia.WPF.Keyboards
{
    /// <summary>
    /// Full on-screen keyboard: digits, letters, Shift, Space, Back, Esc and Enter. A key types
    /// into NotifyControl as a real key press; Esc and Enter raise their events instead. No key
    /// takes the focus, so it stays in NotifyControl.
    /// </summary>
    public class Keyboard : UserControl, IKeyboard
    {
        private const byte VK_BACK = 0x08;
        private const byte VK_SHIFT = 0x10;
        private const byte VK_SPACE = 0x20;
        private const byte VK_MULTIPLY = 0x6A;

        private readonly StackPanel rows = new StackPanel();
        private ToggleButton shift = null;
        private readonly UniformGrid bottomRow = new UniformGrid { Rows = 1 };

        public event RoutedEventHandler Enter;
        public event RoutedEventHandler Esc;

        public Control NotifyControl { get; set; }

        public Keyboard(Control notifyControl)
            : this(notifyControl, new string[] { "1234567890", "QWERTYUIOP", "ASDFGHJKL", "ZXCVBNM" })
        {
            shift = new ToggleButton { Content = "Shift", Focusable = false };
            AddCommandKeys(shift, NewKey("Space", VK_SPACE, false), NewKey("Back", VK_BACK, false));
        }

        /// <summary>
        /// One row of keys per string; a character's key sends its virtual-key code, which for
        /// digits and capital letters is the character itself; * is the keypad's, # is Shift+3.
        /// </summary>
        protected Keyboard(Control notifyControl, string[] keyRows)
        {
            NotifyControl = notifyControl;
            Content = rows;
            foreach (string keyRow in keyRows)
            {
                UniformGrid row = new UniformGrid { Rows = 1 };
                foreach (char c in keyRow)
                    row.Children.Add(c == '*' ? NewKey("*", VK_MULTIPLY, false)
                        : c == '#' ? NewKey("#", (byte)'3', true) : NewKey(c.ToString(), (byte)c, false));
                rows.Children.Add(row);
            }
            rows.Children.Add(bottomRow);
        }

        /// <summary>Adds the command keys to the bottom row, below the character rows.</summary>
        protected void AddCommandKeys(params UIElement[] keys)
        {
            foreach (UIElement key in keys)
                bottomRow.Children.Add(key);
            bottomRow.Children.Add(NewCommandKey("Esc", (s, e) => { if (Esc != null) Esc(this, e); }));
            bottomRow.Children.Add(NewCommandKey("Enter", (s, e) => { if (Enter != null) Enter(this, e); }));
        }

        protected Button NewCommandKey(string label, RoutedEventHandler click)
        {
            Button key = new Button { Content = label, Focusable = false };
            key.Click += click;
            return key;
        }

        /// <summary>A key sending vk, with Shift held when shifted or while the Shift key is down.</summary>
        private Button NewKey(string label, byte vk, bool shifted)
        {
            return NewCommandKey(label, (s, e) => Press(vk, shifted || (shift != null && shift.IsChecked == true)));
        }

        private void Press(byte vk, bool shifted)
        {
            if (NotifyControl != null)
                NotifyControl.Focus();
            if (shifted)
                NativeKeyboard.NativeSendInput(VK_SHIFT, true);
            NativeKeyboard.NativeSendInput(vk, true);
            NativeKeyboard.NativeSendInput(vk, false);
            if (shifted)
                NativeKeyboard.NativeSendInput(VK_SHIFT, false);
        }
    }
}
