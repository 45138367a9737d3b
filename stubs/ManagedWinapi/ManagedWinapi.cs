// Stand-in for the ManagedWinapi library (not served by NuGet), written from QualaZo's callers
// (PhoneCTIController's tray hotkey, PhoneCTIWindow's clipboard watch). System-wide hotkeys and
// clipboard notifications belong to the Windows host, absent here: the hotkey is kept but never
// registered, and neither event is ever raised.
using System;
using System.Windows.Forms;

namespace ManagedWinapi
{
    public class Hotkey : IDisposable
    {
        public event EventHandler HotkeyPressed;

        public bool Alt { get; set; }
        public bool Ctrl { get; set; }
        public bool Shift { get; set; }
        public Keys KeyCode { get; set; }
        public bool Enabled { get; set; }

        public void Dispose()
        {
            Enabled = false;
        }
    }

    /// <summary>Thrown on Windows when another program holds the hotkey; never here.</summary>
    public class HotkeyAlreadyInUseException : Exception
    {
    }

    public class ClipboardNotifier : IDisposable
    {
        public event EventHandler ClipboardChanged;

        public void Dispose()
        {
        }
    }
}
