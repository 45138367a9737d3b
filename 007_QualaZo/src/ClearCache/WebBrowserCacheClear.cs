/*
 * Clears the per-user WinINet cache and resets two storage folders under %APPDATA%.
 * BatchClearCache runs a fixed series of cmd.exe commands. They back up a settings file to the
 * temp folder, remove and recreate two folders, then copy the settings file back. ClearCache first
 * walks the cache groups with FindFirst/FindNextUrlCacheGroup and deletes each one. It then walks
 * the cache entries through one unmanaged buffer that grows on demand, deleting each entry by a
 * name pointer read from that buffer, with getOSArchitecture helping to choose which pointer. Both
 * clearing methods swallow every exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace ClearCache
{
    /// <summary>
    /// A static class that clears the web browser cache including: cookies, visisted sites, and temporary internet files (cached files).
    /// This class also forcefully wipes protected files in the cache that Microsoft refuses to allow you to delete manually or with the DeleteUrlCacheEntry method.
    /// </summary>
    public static class WebBrowserCacheClear
    {

        #region Win32 API Declarations
        //URLCache API Functions
        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr FindFirstUrlCacheGroup(int dwFlags,
            int dwFilter,
            IntPtr lpSearchCondition,
            int dwSearchCondition,
            ref long lpGroupId,
            IntPtr lpReserved);

        /// <summary>
        /// Advances the group enumeration opened by FindFirstUrlCacheGroup and writes the next
        /// group ID into lpGroupId; ClearCache calls it only after a delete fails with
        /// ERROR_FILE_NOT_FOUND.
        /// </summary>
        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool FindNextUrlCacheGroup(IntPtr hFind,
            ref long lpGroupId,
            IntPtr lpReserved);

        /// <summary>
        /// Deletes one cache group by the ID taken from the enumeration; ClearCache passes flag
        /// value 2 and judges success from the return value together with the last Win32 error.
        /// </summary>
        [DllImport(@"wininet",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool DeleteUrlCacheGroup(long GroupId,
            int dwFlags,
            IntPtr lpReserved);

        /// <summary>
        /// Bound to the ANSI export. ClearCache calls it once with a zero buffer and size 0 so the
        /// needed byte count comes back in the size argument, then again with a buffer of that
        /// size.
        /// </summary>
        [DllImport(@"wininet",
            EntryPoint = "FindFirstUrlCacheEntryA",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr FindFirstUrlCacheEntry([MarshalAs(UnmanagedType.LPTStr)] string lpszUrlSearchPattern,
            IntPtr lpFirstCacheEntryInfo,
            ref int lpdwFirstCacheEntryInfoBufferSize);

        /// <summary>
        /// Fills the caller's buffer with the next entry; when the buffer is too small it fails and
        /// writes the needed size into the ref argument, which ClearCache uses to regrow the
        /// buffer.
        /// </summary>
        [DllImport(@"wininet",
            EntryPoint = "FindNextUrlCacheEntryA",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool FindNextUrlCacheEntry(IntPtr hFind,
            IntPtr lpNextCacheEntryInfo,
            ref int lpdwNextCacheEntryInfoBufferSize);

        /// <summary>
        /// Takes the name as a raw pointer so the ANSI string inside the native entry buffer can be
        /// passed without first converting it to a managed string.
        /// </summary>
        [DllImport(@"wininet",
            EntryPoint = "DeleteUrlCacheEntryA",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool DeleteUrlCacheEntry(IntPtr lpszUrlName);


        /// <summary>
        /// Explicit layout using 32-bit offsets with 4-byte pointers, 80 bytes in total. ClearCache
        /// marshals the buffer into it but reads the name pointers with Marshal.ReadIntPtr at
        /// offsets scaled by IntPtr.Size.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 80)]
        public struct INTERNET_CACHE_ENTRY_INFOA
        {
            [FieldOffset(0)]
            public uint dwStructSize;
            [FieldOffset(4)]
            public IntPtr lpszSourceUrlName;
            [FieldOffset(8)]
            public IntPtr lpszLocalFileName;
            [FieldOffset(12)]
            public uint CacheEntryType;
            [FieldOffset(16)]
            public uint dwUseCount;
            [FieldOffset(20)]
            public uint dwHitRate;
            [FieldOffset(24)]
            public uint dwSizeLow;
            [FieldOffset(28)]
            public uint dwSizeHigh;
            [FieldOffset(32)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastModifiedTime;
            [FieldOffset(40)]
            public System.Runtime.InteropServices.ComTypes.FILETIME ExpireTime;
            [FieldOffset(48)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            [FieldOffset(56)]
            public System.Runtime.InteropServices.ComTypes.FILETIME LastSyncTime;
            [FieldOffset(64)]
            public IntPtr lpHeaderInfo;
            [FieldOffset(68)]
            public uint dwHeaderInfoSize;
            [FieldOffset(72)]
            public IntPtr lpszFileExtension;
            /// <summary>
            /// dwReserved and dwExemptDelta share offset 76, so the two fields overlay the same
            /// four bytes.
            /// </summary>
            [FieldOffset(76)]
            public uint dwReserved;
            [FieldOffset(76)]
            public uint dwExemptDelta;
        }
        #endregion

        #region Clear Cache Method
        /// <summary>
        /// Runs six hidden cmd.exe commands in turn: copy the settings file to %USERPROFILE%\Local
        /// Settings\Temp, delete and recreate #SharedObjects, delete and recreate the sys folder,
        /// then copy the settings file back into sys. The backup must come before the rmdir of its
        /// folder, or the file would be lost. Any exception from starting a process ends the
        /// sequence silently.
        /// </summary>
        public static void BatchClearCache()
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // StartInfo holds a reference to psi, so FileName and each later Arguments change
                // made on psi still apply to every p.Start call.
                p.StartInfo = psi;
                psi.FileName = "cmd.exe";
                psi.Arguments = "/C copy \"%APPDATA%\\Macromedia\\Flash Player\\macromedia.com\\support\\flashplayer\\sys\\settings.sol\" \"%USERPROFILE%\\Local Settings\\Temp\\settings.sol\"";
                p.Start();
                // Waiting keeps the steps in order; without it, the rmdir could run before the
                // backup copy finished.
                p.WaitForExit();
                psi.Arguments = @"/C rmdir /s /q ""%APPDATA%\Macromedia\Flash Player\#SharedObjects""";
                p.Start();
                p.WaitForExit();
                psi.Arguments = @"/C md ""%APPDATA%\Macromedia\Flash Player\#SharedObjects""";
                p.Start();
                p.WaitForExit();
                psi.Arguments = "/C rmdir /s /q \"%APPDATA%\\Macromedia\\Flash Player\\macromedia.com\\support\\flashplayer\\sys\"";
                p.Start();
                p.WaitForExit();
                psi.Arguments = "/C md \"%APPDATA%\\Macromedia\\Flash Player\\macromedia.com\\support\\flashplayer\\sys\"";
                p.Start();
                p.WaitForExit();
                psi.Arguments = "/C copy \"%USERPROFILE%\\Local Settings\\Temp\\settings.sol\" \"%APPDATA%\\Macromedia\\Flash Player\\macromedia.com\\support\\flashplayer\\sys\\settings.sol\"";
                p.Start();
                p.WaitForExit();
            }
            catch { }
        }
        /// <summary>
        /// Returns 32 when PROCESSOR_ARCHITECTURE is unset, empty or begins with "x86" in any case,
        /// and 64 otherwise. Only the first three characters are compared, so "AMD64" gives 64 and
        /// "X86" gives 32.
        /// </summary>
        public static int getOSArchitecture()
        {
            string pa = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            return ((string.IsNullOrEmpty(pa) || string.Compare(pa, 0, "x86", 0, 3, true) == 0) ? 32 : 64);
        }

        /// <summary>
        /// Clears the cache of the web browser. Should work for Internet Explorer 6,7,and 8.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static void ClearCache()
        {
            // The HandleProcessCorruptedStateExceptions attribute on the method lets this catch
            // also take corrupted-state exceptions, such as access violations raised inside the
            // native calls. A bad pointer then ends the clearing quietly instead of ending the
            // process.
            try
            {
                const int ERROR_NO_MORE_ITEMS = 259;
                const int ERROR_FILE_NOT_FOUND = 2;
                OperatingSystem osInfo = Environment.OSVersion;
                // Despite its name, cacheEntrySize carries the cache group ID written by
                // FindFirstUrlCacheGroup and FindNextUrlCacheGroup.
                long cacheEntrySize = 0;
                int firstCacheEntryInfoBufferSize = 0;
                int nextCacheEntryInfoBufferSize = 0;
                IntPtr firstCacheEntryInfoBuffer = IntPtr.Zero;
                INTERNET_CACHE_ENTRY_INFOA internetCacheEntry;
                IntPtr urlCacheHandle = IntPtr.Zero;
                bool loopResult = false;

                #region Cookies URL Cache
                // Start forcefully nuke the cache
                urlCacheHandle = FindFirstUrlCacheGroup(0, 0, IntPtr.Zero, 0, ref cacheEntrySize, IntPtr.Zero);
                // A valid handle with ERROR_NO_MORE_ITEMS set returns from the whole method, so
                // the entry pass below is skipped as well.
                if (urlCacheHandle != IntPtr.Zero && ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error())
                    return;


                // Each pass tries to delete the current group ID, and only a delete that fails
                // with ERROR_FILE_NOT_FOUND advances the enumeration. The loop ends when the
                // delete or the advance fails with ERROR_FILE_NOT_FOUND or ERROR_NO_MORE_ITEMS.
                // The check at the top also ends it when the error left from the previous call is
                // one of those.
                while (true)
                {
                    if (ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error() || ERROR_FILE_NOT_FOUND == Marshal.GetLastWin32Error()) break;
                    loopResult = DeleteUrlCacheGroup(cacheEntrySize, 2, IntPtr.Zero);
                    if (loopResult == false && ERROR_FILE_NOT_FOUND == Marshal.GetLastWin32Error()) loopResult = FindNextUrlCacheGroup(urlCacheHandle, ref cacheEntrySize, IntPtr.Zero);
                    if ((loopResult == false) && (ERROR_FILE_NOT_FOUND == Marshal.GetLastWin32Error() || ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error())) break;
                }
                #endregion

                #region Standard URL Cache
                firstCacheEntryInfoBufferSize = 0;
                // Passes no buffer and size 0 so the byte count the first entry needs is written
                // into firstCacheEntryInfoBufferSize.
                urlCacheHandle = FindFirstUrlCacheEntry(null, IntPtr.Zero, ref firstCacheEntryInfoBufferSize);
                if (urlCacheHandle != IntPtr.Zero && ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error())
                    return;


                // nextCacheEntryInfoBufferSize keeps the buffer's current capacity, while
                // firstCacheEntryInfoBufferSize is the in/out value that each call overwrites.
                nextCacheEntryInfoBufferSize = firstCacheEntryInfoBufferSize;
                firstCacheEntryInfoBuffer = Marshal.AllocHGlobal((int)nextCacheEntryInfoBufferSize);

                // Restarts the enumeration with a real buffer so the first entry is written into
                // it.
                urlCacheHandle = FindFirstUrlCacheEntry(null, firstCacheEntryInfoBuffer, ref firstCacheEntryInfoBufferSize);
                while (true)
                {
                    internetCacheEntry = (INTERNET_CACHE_ENTRY_INFOA)Marshal.PtrToStructure(firstCacheEntryInfoBuffer, typeof(INTERNET_CACHE_ENTRY_INFOA));

                    // A capacity of zero means the size query gave nothing to allocate for, so the
                    // loop stops before any delete.
                    if (ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error() || nextCacheEntryInfoBufferSize == 0)
                        break;

                    // The in/out size is reset to the full capacity before each call, since the
                    // previous call may have changed it.
                    firstCacheEntryInfoBufferSize = nextCacheEntryInfoBufferSize;

                    // The entry is deleted by local file name on 64-bit major 5. Otherwise it is
                    // deleted by source URL. The name pointers are read at the native offsets for
                    // the pointer size of this process.
                    if (osInfo.Version.Major < 6) //WinXP or Less
                    {
                        if (osInfo.Version.Major == 5 && getOSArchitecture() == 64)
                            loopResult = DeleteUrlCacheEntry(Marshal.ReadIntPtr(firstCacheEntryInfoBuffer, 2 * IntPtr.Size));
                        else
                            loopResult = DeleteUrlCacheEntry(Marshal.ReadIntPtr(firstCacheEntryInfoBuffer, IntPtr.Size));
                    }
                    else
                    {
                        loopResult = DeleteUrlCacheEntry(Marshal.ReadIntPtr(firstCacheEntryInfoBuffer, IntPtr.Size));
                    }

                    // Only a failed delete advances to the next entry here.
                    if (loopResult == false)
                        loopResult = FindNextUrlCacheEntry(urlCacheHandle, firstCacheEntryInfoBuffer, ref firstCacheEntryInfoBufferSize);

                    if ((loopResult == false) && (ERROR_NO_MORE_ITEMS == Marshal.GetLastWin32Error()))
                        break;


                    // A failed advance that reports a larger need grows the buffer and retries
                    // once. With a 600-byte buffer and a 900-byte entry, the size comes back as
                    // 900, the capacity becomes 900, the buffer is reallocated and
                    // FindNextUrlCacheEntry is called again.
                    if ((loopResult == false) && (firstCacheEntryInfoBufferSize > nextCacheEntryInfoBufferSize))
                    {
                        nextCacheEntryInfoBufferSize = firstCacheEntryInfoBufferSize;
                        // ReAllocHGlobal may move the block, so the returned pointer replaces the
                        // old one for all later reads and calls.
                        firstCacheEntryInfoBuffer =
                            Marshal.ReAllocHGlobal(firstCacheEntryInfoBuffer, (IntPtr)nextCacheEntryInfoBufferSize);


                        loopResult = FindNextUrlCacheEntry(urlCacheHandle,
                            firstCacheEntryInfoBuffer, ref firstCacheEntryInfoBufferSize);
                    }
                }

                // Reached only when the loop exits by break.
                Marshal.FreeHGlobal(firstCacheEntryInfoBuffer);
                #endregion



            }
            catch { }
        }
        #endregion
    }
}
