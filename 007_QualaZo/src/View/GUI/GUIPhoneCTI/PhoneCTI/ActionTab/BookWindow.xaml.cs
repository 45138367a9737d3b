/*
 * Hosts the book control as a separate window that is hidden rather than closed. SetVisibility
 * shows or hides it on request and reports the change through OnSetVisibility. SetMainVisibility
 * follows the main window, using shownWithMain to remember whether the book was open when the main
 * window hid.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Window of the phone book: it hosts the book control given to SetBookUC. It hides with the
    /// main window and comes back with it when it was open; closing only hides it.
    /// </summary>
    public partial class BookWindow : SpecialWindow, IBookWindow
    {
        private bool shownWithMain = false;

        public BookWindow()
        {
            InitializeComponent();
            // Closing is cancelled, so the window object survives and can be shown again.
            Closing += BookWindow_Closing;
        }

        public event EventHandler<DataEventArgs<bool>> OnSetVisibility;

        public void SetBookUC(IBookControlPhone bookControl)
        {
            PART_BookHost.Content = bookControl.GetHandle();
        }

        public void SetVisibility(bool isVisible)
        {
            if (isVisible)
            {
                Show();
                Activate();
            }
            else
            {
                Hide();
            }
            if (OnSetVisibility != null)
            {
                // Raised after every show or hide, including one caused by closing the window.
                OnSetVisibility(this, new DataEventArgs<bool>(isVisible));
            }
        }

        public void SetMainVisibility(bool isVisible)
        {
            if (!isVisible)
            {
                // If hidden twice in a row, the second call stores false, because the book is
                // already hidden by then.
                shownWithMain = IsVisible;
                Hide();
            }
            else if (shownWithMain)
            {
                // Shown without Activate, unlike SetVisibility, and without raising
                // OnSetVisibility.
                Show();
            }
        }

        public Control GetHandle()
        {
            return this;
        }

        public void RestoreState()
        {
            IsEnabled = true;
        }

        public void LockState(bool block)
        {
            IsEnabled = !block;
        }

        private void BookWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            SetVisibility(false);
        }
    }
}
