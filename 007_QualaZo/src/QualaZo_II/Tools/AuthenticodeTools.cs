using System;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Authenticode check of a downloaded file through Windows' WinVerifyTrust (wintrust.dll),
    /// with the WinTrust enums of WinTrust.cs and RevocationCheckFlags.cs.
    /// </summary>
    static class AuthenticodeTools
    {
        /// <summary>
        /// WINTRUST_ACTION_GENERIC_VERIFY_V2: a valid signature whose chain ends at a trusted root.
        /// </summary>
        private static readonly Guid GenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [DllImport("wintrust.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern uint WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, WinTrustData pWVTData);

        /// <summary>
        /// WINTRUST_FILE_INFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class WinTrustFileInfo
        {
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
            public string FilePath;
            public IntPtr File = IntPtr.Zero;
            public IntPtr KnownSubject = IntPtr.Zero;
        }

        /// <summary>
        /// WINTRUST_DATA for one file, without UI.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class WinTrustData
        {
            public uint StructSize = (uint)Marshal.SizeOf(typeof(WinTrustData));
            public IntPtr PolicyCallbackData = IntPtr.Zero;
            public IntPtr SIPClientData = IntPtr.Zero;
            public UiChoice UIChoice = UiChoice.NoUI;
            public RevocationCheckFlags RevocationChecks = RevocationCheckFlags.None;
            public UnionChoice UnionChoice = UnionChoice.File;
            public IntPtr FileInfo = IntPtr.Zero;
            public StateAction StateAction = StateAction.Ignore;
            public IntPtr StateData = IntPtr.Zero;
            public IntPtr URLReference = IntPtr.Zero;
            public uint ProvFlags = 0;
            public UIContext UIContext = UIContext.Execute;
        }

        /// <summary>
        /// True when the file carries a valid Authenticode signature from a trusted publisher
        /// (WinVerifyTrust answers 0).
        /// </summary>
        public static bool IsTrusted(string fileName)
        {
            IntPtr fileInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            try
            {
                Marshal.StructureToPtr(new WinTrustFileInfo { FilePath = fileName }, fileInfo, false);
                return WinVerifyTrust(IntPtr.Zero, GenericVerifyV2, new WinTrustData { FileInfo = fileInfo }) == 0;
            }
            finally
            {
                Marshal.DestroyStructure(fileInfo, typeof(WinTrustFileInfo));
                Marshal.FreeCoTaskMem(fileInfo);
            }
        }
    }
}
