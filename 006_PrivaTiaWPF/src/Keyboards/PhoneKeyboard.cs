using System.Windows;

namespace PrivaTia.WPF.Keyboards
{
    /// <summary>
    /// Phone keypad: 0-9, * and #, then Clr, Esc and Enter, which raise their events. The control
    /// it types into is set through NotifyControl.
    /// </summary>
    public class PhoneKeyboard : Keyboard
    {
        public event RoutedEventHandler Clr;

        public PhoneKeyboard()
            : base(null, new string[] { "123", "456", "789", "*0#" })
        {
            AddCommandKeys(NewCommandKey("Clr", (s, e) => { if (Clr != null) Clr(this, e); }));
        }
    }
}
