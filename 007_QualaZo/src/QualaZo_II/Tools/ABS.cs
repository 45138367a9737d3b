/*
 * Flag constants 1 and 2 occupy separate bits, so OR-ing them gives 3.
 */
using System;

namespace QualaZo.QualaZo_II.Tools
{
    public static class ABS
    {
        public const Int32 Autohide = 0x0000001;
        public const Int32 AlwaysOnTop = 0x0000002;
    }
}
