/*
 * Sequential layout keeps the four int fields in their declared order, matching the Windows RECT
 * structure of edge coordinates for interop calls.
 */
using System.Runtime.InteropServices;

namespace QualaZo.Controller.ViewController.PhoneCTI
{
    internal partial class PhoneCTIDisplayWindowController
    {

        /**
             * Windows structure
             */
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
    }
}
