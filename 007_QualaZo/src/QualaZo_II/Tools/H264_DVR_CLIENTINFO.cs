/*
 * Four ints then an IntPtr, which takes 4 or 8 bytes depending on process bitness.
 */
using System;

namespace QualaZo.QualaZo_II.Tools
{
    public struct H264_DVR_CLIENTINFO
    {
        public int nChannel;
        public int nStream;
        public int nMode;
        public int nComType;
        public IntPtr hWnd;
    }
}
