/*
 * Four bytes stored inline, and Size = 4 makes the native struct exactly four bytes long.
 */
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct CONFIG_IPAddress
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] c;
    }

}
