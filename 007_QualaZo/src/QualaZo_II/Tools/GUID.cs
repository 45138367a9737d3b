/*
 * Sixteen bytes in all: a 4-byte int, two 2-byte shorts and an 8-byte inline array.
 */
using System;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    public struct GUID
    {
        public int a;
        public Int16 b;
        public Int16 c;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] d;
    }
}
