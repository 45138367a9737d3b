using System.Windows.Input;

namespace QualaZo.Properties
{
    /// <summary>
    /// The global hot key that brings the client forward (PhoneCTIController.RegisterHotKey): a key
    /// with its modifiers, kept in GalroliaSettings as XML.
    /// </summary>
    public class AppHotKeySettings
    {
        public AppHotKeySettings()
        {
        }

        public AppHotKeySettings(Key keyCode, bool ctrl, bool alt, bool shift, bool enabled)
        {
            KeyCode = keyCode;
            Ctrl = ctrl;
            Alt = alt;
            Shift = shift;
            Enabled = enabled;
        }

        public Key KeyCode { get; set; }

        public bool Ctrl { get; set; }

        public bool Alt { get; set; }

        public bool Shift { get; set; }

        public bool Enabled { get; set; }
    }
}
