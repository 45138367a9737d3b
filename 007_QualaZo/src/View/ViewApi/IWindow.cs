/*
 * Adds stand-alone window members to IUIControl: a Visible flag, Focus with a Boolean result, and
 * ShowWindow with a dialog-mode flag.
 */
using System;
using System.Windows;

namespace QualaZo.View.ViewApi
{
    public interface IWindow : IUIControl
    {
        Boolean Visible { get; set; }
        Boolean Focus();
        void ShowWindow(Boolean dialogMode);
    }
}
