/*
 * Declares the password dialog: ChangePassword opens it, and it answers through OnClose with two
 * strings or through OnCancel with none.
 */
using System;
using System.Windows;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.ViewApi
{
    public interface IEditPasswordControl : IWindow
    {
        void ChangePassword(String Title, bool temporaryPassword);

        event EventHandler<DataEventMultiArgs<String, String>> OnClose;
        event EventHandler OnCancel;
    }
}
