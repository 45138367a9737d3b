using System;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// sFileName is a fixed inline buffer of 108 characters. Keep the field order aligned with the
    /// native struct.
    /// </summary>
    public struct H264_DVR_FILE_DATA
    {
        //file channel
        public int ch;

        //file size
        public int size;
        //file name
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 108)]
        public string sFileName;

        //file start time
        public SDK_SYSTEM_TIME stBeginTime;
        //file end time
        public SDK_SYSTEM_TIME stEndTime;
        public UInt32 hWnd;
    }
}
