/*
 * Presents WpfPhoneCTIDialogWindow as an IDialogControl that shows a message and a 0–100 progress
 * bar for a download. PrepareDialog adds a TextBlock to the first panel and a ProgressBar to the
 * second, and the download handlers find them as the first child of those panels. A progress event
 * shows the window and moves the bar. An error replaces the text and starts a 3-second timer that
 * hides the window. A data result hides the window at once unless that timer is running.
 */
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController.Dialogs;
using Galrolia.Localization;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace QualaZo.View.GUI.GUIPhoneCTI.Dialogs
{
    internal class WpfPhoneCTIProgressDialogControl : IDialogControl
    {
        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that created it, so Hide runs on the UI
        /// thread.
        /// </summary>
        private System.Windows.Forms.Timer MessageTimer = null;
        
        private WpfPhoneCTIDialogWindow windowControl = null;
        private ResourceDictionary resources = null;

        public WpfPhoneCTIProgressDialogControl()
        {
            resources = new ResourceDictionary();
            resources.Source = new Uri("/QualaZo;component/Resources/PhoneCTI/CommonStyles/CommonStyle.xaml",
                                       UriKind.RelativeOrAbsolute);
            
            windowControl = new WpfPhoneCTIDialogWindow();

            if (MessageTimer == null)
            {
                MessageTimer = new System.Windows.Forms.Timer();
                // In milliseconds: the error message stays on screen for 3 seconds before the
                // window hides.
                MessageTimer.Interval = 3000;
                MessageTimer.Stop();
                MessageTimer.Tick += new EventHandler(MessageTimer_Tick);
            }
        }

        private void DownloadBinaryFile_DownloadError(object sender, EventArgs e)
        {
            if (windowControl.PART_StackPanel_0.Children.Count > 0)
            {
                TextBlock text = windowControl.PART_StackPanel_0.Children[0] as TextBlock;
                if (text != null)
                {
                    text.Text = I18N._("Error downloading update!");
                }
            }
            // Starting the timer also makes Enabled true, which DownloadDataResult checks so it
            // does not hide the message early.
            MessageTimer.Start();
        }

        private void MessageTimer_Tick(object sender, EventArgs e)
        {
            windowControl.Hide();
            MessageTimer.Stop();
        }

        private void DownloadBinaryFile_DownloadDataResult(object sender, DataEventArgs<bool> e)
        {
            // While the error timer runs, hiding is left to MessageTimer_Tick.
            if (!MessageTimer.Enabled)
            {
                windowControl.Hide();
            }
        }

        private void DownloadWebClient_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // The first progress event opens the window if it is not already showing.
            if (!windowControl.IsVisible)
                windowControl.Show();
            if (windowControl.PART_StackPanel_1.Children.Count > 0)
            {
                ProgressBar bar = windowControl.PART_StackPanel_1.Children[0] as ProgressBar;
                if (bar != null)
                {
                    // ProgressPercentage runs 0–100, matching the bar's Minimum and Maximum.
                    bar.Value = e.ProgressPercentage;
                }
            }
        }

        public void Show(string text, string link)
        {
            PrepareDialog(text);
            // Overrides the Topmost = true set in PrepareDialog; ShowModal keeps it true.
            windowControl.Topmost = false;
            windowControl.Owner = System.Windows.Application.Current.MainWindow;
            windowControl.Show();
        }

        public bool ShowModal(string text, string link)
        {
        
            PrepareDialog(text);
            windowControl.Owner = System.Windows.Application.Current.MainWindow;
            // Blocks until the window closes. The method returns true regardless of how it was
            // closed.
            windowControl.ShowDialog();
            return true;
        }

        private void PrepareDialog(string text)
        {
            windowControl.Topmost = true;
            windowControl.Title = "Galrolia";
            // Each call adds another child to each panel. Handlers read Children[0], so after a
            // second Show the first TextBlock and ProgressBar are the ones updated.
            windowControl.PART_StackPanel_0.Children.Add(new TextBlock
            {
                Text = text,
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Center,
            });
            windowControl.PART_StackPanel_1.Children.Add(new ProgressBar
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Height = 20.0,
                Width = 200.0,
                Minimum = 0,
                Maximum = 100.0,
                Value = 0,
                IsIndeterminate = false,
            });
            windowControl.HideExitButton();
            windowControl.OnTop = false;
            windowControl.Focus();
            windowControl.Activate();
        }

        /// <summary>
        /// Both setters discard the assigned value.
        /// </summary>
        public DialogType Type
        {
            set { }
        }

        public DialogIcon Icon
        {
            set { }
        }

        public event EventHandler<DataEventArgs<bool>> QueryResult;

    }
}
