/*
 * A C# struct is sequential by default, so these fields keep this order when marshalled; uEdge
 * takes an ABE value and rc a RECT.
 */
using System;

namespace QualaZo.QualaZo_II.Tools
{
    public struct APPBARDATA
    {
        public UInt32 cbSize;
        public IntPtr hWnd;
        public UInt32 uCallbackMessage;
        public ABE uEdge;
        public RECT rc;
        public Int32 lParam;
    }
}
