using System;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// How long the user has not touched the keyboard or mouse (user32 GetLastInputInfo).
    /// </summary>
    static class IdleMonitor
    {
        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Milliseconds since the last input.
        /// </summary>
        public static uint GetIdleTime()
        {
            LASTINPUTINFO info = new LASTINPUTINFO();
            info.cbSize = (uint)Marshal.SizeOf(info);
            GetLastInputInfo(ref info);
            return (uint)Environment.TickCount - info.dwTime;
        }
    }
}
