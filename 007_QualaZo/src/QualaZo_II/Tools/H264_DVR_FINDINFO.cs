/*
 * Search criteria: channel, file type, two inline H264_DVR_TIME values, a card string of at most
 * 31 characters and a 32-bit window value.
 */
using System;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    public struct H264_DVR_FINDINFO
    {
        public int nChannelN0;
        public int nFileType;
        public H264_DVR_TIME startTime;
        public H264_DVR_TIME endTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szCard;
        public UInt32 hWnd;
    }
}
