/*
 * Modal dialog contract that exposes a single Password string and a bool ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualaZo.View.ViewApi.ServicesConfigControls
{
    public interface ILockConfigControl : IWindow, IUIControl
    {
        string Password
        {
            get;
            set;
        }

        bool ShowDialog();
    }
}
