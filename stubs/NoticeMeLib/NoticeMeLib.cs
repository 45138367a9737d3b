// Stand-in for the NoticeMeLib library (not served by NuGet), written from QualaZo's callers
// (PhoneCTICallController, CallWindow). Flashing a window's taskbar button belongs to the Windows
// host, absent here: only whether a window was set flashing is kept.
using System.Windows;

namespace NoticeMeLib
{
    public class NotificationElement
    {
        public enum EType
        {
            Available,
        }
    }

    public static class FlashWindow
    {
        /// <summary>True from Start until Stop.</summary>
        public static bool Flashes { get; private set; }

        public static void Start(Window window)
        {
            Flashes = true;
        }

        public static void Stop(Window window)
        {
            Flashes = false;
        }
    }
}
