using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    static class Win32
    {
        /// <summary>
        /// user32 MapVirtualKey: map type 2 gives the character a virtual key types, 0 when none.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, uint uMapType);
    }
}
