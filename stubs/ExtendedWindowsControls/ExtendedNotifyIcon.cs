// Stand-in for the ExtendedWindowsControls library's ExtendedNotifyIcon (not served by NuGet),
// written from QualaZo's TrayNotificationControl: a Windows Forms NotifyIcon whose MouseMove is
// passed on, with the MouseLeave a NotifyIcon lacks, raised once the pointer has moved from where
// it last moved over the icon.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExtendedWindowsControls
{
    public class ExtendedNotifyIcon
    {
        private readonly Timer leaveTimer = new Timer { Interval = 100 };
        private NotifyIcon notifyIcon;
        private Point lastPosition;

        public event Action MouseMove;
        public event Action MouseLeave;

        public ExtendedNotifyIcon()
        {
            targetNotifyIcon = new NotifyIcon();
            leaveTimer.Tick += (sender, e) =>
            {
                if (Control.MousePosition != lastPosition)
                {
                    StopMouseLeaveEventFromFiring();
                    MouseLeave?.Invoke();
                }
            };
        }

        /// <summary>The icon watched; a new one is made with this object.</summary>
        public NotifyIcon targetNotifyIcon
        {
            get { return notifyIcon; }
            set
            {
                if (notifyIcon != null)
                    notifyIcon.MouseMove -= IconMouseMove;
                notifyIcon = value;
                if (notifyIcon != null)
                    notifyIcon.MouseMove += IconMouseMove;
            }
        }

        /// <summary>No MouseLeave follows until the pointer moves over the icon again.</summary>
        public void StopMouseLeaveEventFromFiring()
        {
            leaveTimer.Stop();
        }

        private void IconMouseMove(object sender, MouseEventArgs e)
        {
            lastPosition = Control.MousePosition;
            leaveTimer.Start();
            MouseMove?.Invoke();
        }
    }
}
