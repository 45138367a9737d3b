/*
 * Groups small Windows interop pieces: P/Invoke declarations for FindWindow in user32 and
 * SHAppBarMessage in shell32, an enum of taskbar edges, and enums choosing a socket protocol and a
 * serialization format.
 */
using System;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    public enum TaskbarPosition
    {
        /// <summary>
        /// Unknown is -1, so Left, Top, Right and Bottom take the values 0 to 3.
        /// </summary>
        Unknown = -1,
        Left,
        Top,
        Right,
        Bottom
    }

    public static class User32
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }

    public static class Shell32
    {
        [DllImport("shell32.dll", SetLastError = true)]
        public static extern IntPtr SHAppBarMessage(ABM dwMessage, [In] ref APPBARDATA pData);
    }

    /// <summary>
    /// Socket类型枚举
    /// </summary>
    public enum SocketStyle
    {
        TCPSOCKET = 0,//TCP方式
        UDPSOCKET = 1//UDP方式
    }

    public enum SerializationFormatter
    {
        Binary,
        Xml
    }
}
