/*
 * Declares two kernel32 functions for P/Invoke, so managed code can get a handle to its own
 * process and change that process's working-set limits.
 */
using System;
using System.Runtime.InteropServices;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Working set of this process (kernel32): SetProcessWorkingSetSize(handle, -1, -1) trims it.
    /// </summary>
    internal static class ProcessSize
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        /// <summary>
        /// MarshalAs Bool maps the four-byte Win32 BOOL, and a result of false means the call
        /// failed.
        /// </summary>
        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetProcessWorkingSetSize(IntPtr hProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);
    }
}
