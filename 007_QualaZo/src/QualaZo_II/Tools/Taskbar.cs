using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Taskbar class
    /// </summary>
    public class Taskbar
    {
        /// <summary>
        /// Gets taskbar class name
        /// </summary>
        private const string ClassName = "Shell_TrayWnd";

        /// <summary>
        /// Gets taskbar bounds
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Gets taskbar position
        /// </summary>
        public TaskbarPosition Position { get; private set; }

        /// <summary>
        /// Gets taskbar location
        /// </summary>
        public Point Location
        {
            get
            {
                return Bounds.Location;
            }
        }

        /// <summary>
        /// Gets taskbar size
        /// </summary>
        public Size Size
        {
            get
            {
                return Bounds.Size;
            }
        }
   
        /// <summary>
        /// Gets a value indicating whether the taskbar is always on top of other windows.
        /// </summary>
        public bool AlwaysOnTop { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the taskbar automatically hides when not in use.
        /// </summary>
        public bool AutoHide { get; private set; }

        /// <summary>
        /// Initializes a new instance of the Taskbar class.
        /// </summary>
        public Taskbar()
        {
            // Shell_TrayWnd is the window class of the primary taskbar.
            IntPtr taskbarHandle = User32.FindWindow(Taskbar.ClassName, null);

            // Size of data send/recive
            var data = new APPBARDATA
            {
                cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA)),
                hWnd = taskbarHandle
            };


            // A zero result means the position could not be read, so the constructor throws rather
            // than leave Bounds unset.
            IntPtr result = Shell32.SHAppBarMessage(ABM.GetTaskbarPos, ref data);
            if (result == IntPtr.Zero)
                    throw new InvalidOperationException();
        
            // uEdge holds the screen edge number, cast directly onto TaskbarPosition.
            this.Position = (TaskbarPosition)data.uEdge;

            // rc is in left, top, right, bottom form, so FromLTRB is used rather than x, y, width,
            // height.
            this.Bounds = Rectangle.FromLTRB(data.rc.left,
                                                data.rc.top,
                                                data.rc.right,
                                                data.rc.bottom);


            // cbSize is set again before the second call on the same structure.
            data.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
            result = Shell32.SHAppBarMessage(ABM.GetState, ref data);

            // ABM_GETSTATE returns bit flags: 1 for auto-hide, 2 for always on top.
            int state = result.ToInt32();

            this.AlwaysOnTop = ((state & 2) == 2);
            this.AutoHide = ((state & 1) == 1);
        }
    }
}
