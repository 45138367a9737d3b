/*
 * Builds and shows a message dialog on the UI thread from the type and icon set beforehand.
 * PrepareDialog creates a fresh window, puts the system icon and the text in its first panel, and
 * the buttons made by AddButton in its second. Every button click and the window's Closed event go
 * through Answer, which stores the first answer in result and raises QueryResult with it.
 * ShowModal waits for the dialog and returns the stored result. Show returns once the window is
 * open, so its answer arrives only through QueryResult.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Galrolia.Localization;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.View.GUI.GUIPhoneCTI.Dialogs
{
    /// <summary>
    /// Message dialog: an icon, the text (with the link under it when one is given) and the buttons
    /// of Type. The first button answers true, the other and closing the window false. Each
    /// instance shows one dialog; the work runs on the application's UI thread.
    /// </summary>
    internal class WpfPhoneCTIDialogControl : IDialogControl
    {
        private DialogType type = DialogType.DIALOG_OK;
        private DialogIcon icon = DialogIcon.ICON_INFORMATION;
        /// <summary>
        /// The window of the latest PrepareDialog; the button handlers close it.
        /// </summary>
        private WpfPhoneCTIDialogWindow windowControl = null;
        private bool result = false;
        /// <summary>
        /// Once set it stays set, so a later showing on the same instance keeps the first answer.
        /// </summary>
        private bool answered = false;

        public DialogType Type
        {
            set { type = value; }
        }

        public DialogIcon Icon
        {
            set { icon = value; }
        }

        public event EventHandler<DataEventArgs<bool>> QueryResult;

        public bool ShowModal(string text, string link)
        {
            // Invoke blocks the caller until the delegate has run, and ShowDialog inside it runs
            // until the window closes, so result is final when it is read below.
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                PrepareDialog(text, link);
                windowControl.ShowDialog();
            });
            return result;
        }

        public void Show(string text, string link)
        {
            // Unlike ShowModal, this returns as soon as the window is shown; the answer comes
            // later through QueryResult.
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                PrepareDialog(text, link);
                windowControl.Show();
            });
        }

        private void PrepareDialog(string text, string link)
        {
            windowControl = new WpfPhoneCTIDialogWindow();
            windowControl.Title = "Galrolia";
            windowControl.Topmost = true;
            // Both the title bar and a button close the window through here. After a button click
            // Answer has already run, so this false is ignored.
            windowControl.Closed += (s, e) => Answer(false);

            // ICON_ERROR and ICON_WARNING map to their system icons; any other value shows the
            // information icon.
            System.Drawing.Icon systemIcon = icon == DialogIcon.ICON_ERROR ? System.Drawing.SystemIcons.Error
                : icon == DialogIcon.ICON_WARNING ? System.Drawing.SystemIcons.Warning : System.Drawing.SystemIcons.Information;
            windowControl.PART_StackPanel_0.Children.Add(new Image
            {
                Source = Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()),
                Width = 32,
                Height = 32,
                Margin = new Thickness(0, 0, 10, 0),
                VerticalAlignment = VerticalAlignment.Top
            });
            TextBlock message = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center };
            // The link gets its own line under the text and is opened with Process.Start when
            // clicked.
            if (!String.IsNullOrEmpty(link))
            {
                Hyperlink hyperlink = new Hyperlink(new Run(link));
                hyperlink.Click += (s, e) => Process.Start(link);
                message.Inlines.Add(new LineBreak());
                message.Inlines.Add(hyperlink);
            }
            windowControl.PART_StackPanel_0.Children.Add(message);

            // Any type not listed, DIALOG_OK included, gets a single OK button.
            switch (type)
            {
                case DialogType.DIALOG_YESNO:
                    AddButton(I18N._("Yes"), true);
                    AddButton(I18N._("No"), false);
                    break;
                case DialogType.DIALOG_OKCANCEL:
                    AddButton(I18N._("OK"), true);
                    AddButton(I18N._("Cancel"), false);
                    break;
                case DialogType.DIALOG_RETRYCANCEL:
                    AddButton(I18N._("Retry"), true);
                    AddButton(I18N._("Cancel"), false);
                    break;
                case DialogType.DIALOG_CANCEL:
                    AddButton(I18N._("Cancel"), false);
                    break;
                default:
                    AddButton(I18N._("OK"), true);
                    break;
            }
        }

        private void AddButton(string content, bool answer)
        {
            // IsDefault makes the button that answers true the one Enter presses.
            Button button = new Button { Content = content, MinWidth = 75, Margin = new Thickness(5, 0, 5, 0), IsDefault = answer };
            button.Click += (s, e) =>
            {
                // Answer runs before Close. In the reverse order the Closed handler would record
                // false first, and the click's answer would be dropped.
                Answer(answer);
                windowControl.Close();
            };
            windowControl.PART_StackPanel_1.Children.Add(button);
        }

        /// <summary>
        /// Only the first answer counts: the button's, or false when the window is closed.
        /// </summary>
        private void Answer(bool answer)
        {
            if (answered)
                return;
            answered = true;
            result = answer;
            // Raised on the UI thread, from inside the click or Closed handler.
            if (QueryResult != null)
            {
                QueryResult(this, new DataEventArgs<bool>(answer));
            }
        }
    }
}
