/*
 * Modal dialog contract for a Number and Password pair; ShowDialog returns a plain bool, unlike
 * WPF Window.ShowDialog, which returns bool?.
 */
using System.Windows;
using System.Windows.Controls;

namespace QualaZo.View.ViewApi.ServicesConfigControls
{
    public interface IAccConfigControl : IWindow, IUIControl
    {
        string Number
        {
            get;
            set;
        }
        string Password
        {
            get;
            set;
        }

         bool ShowDialog();
    }
}
