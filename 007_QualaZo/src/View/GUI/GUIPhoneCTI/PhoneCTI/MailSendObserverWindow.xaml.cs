/*
 * Shows the progress of sending a mail report, driven by IMailSenderObserver callbacks. DoOnStart
 * opens the window modally with an Abort button, DoOnError replaces the text with the error and
 * turns the button into Close, and DoOnEnd closes the window. The step field decides what the
 * single button does.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QualaZo.QualaZo_II.Mail;
using QualaZo.View.GUI.GUIPhoneCTI.Special;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Interaction logic for MailSendObserverWindow.xaml
    /// </summary>
    public partial class MailSendObserverWindow : SpecialWindow, IMailSenderObserver
    {
        /// <summary>
        /// 0 before the start, 1 while sending, 2 after an error. In step 0 the button does
        /// nothing.
        /// </summary>
        private uint step = 0;

        public event EventHandler AbortSendEvent;

        public MailSendObserverWindow()
        {
            InitializeComponent();
        }

        public void DoOnStart()
        {
            step = 1;
            this.Set1Step(Galrolia.Localization.I18N._("Please wait"));
            // Modal, so the caller of DoOnStart does not return until the window closes.
            this.ShowDialog();
        }

        public void DoOnEnd()
        {
            this.Close();
        }

        public void DoOnError(string error)
        {
            this.Set2Step(error);
        }

        private void Set1Step(string p)
        {
            step = 1;
            detailText.Text = p;
            button.Content = Galrolia.Localization.I18N._("Abort");
        }

        private void Set2Step(string msg)
        {
            step = 2;
            detailText.Text = string.Format(Galrolia.Localization.I18N._("Unable to send report:\n\n{0}"), msg);
            button.Content = Galrolia.Localization.I18N._("Close");

        }

        /// <summary>
        /// In step 1 the window closes only when AbortSendEvent has a subscriber; otherwise
        /// pressing Abort has no effect.
        /// </summary>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            if (step == 1)
            {
                if (AbortSendEvent != null)
                {
                    AbortSendEvent(this, EventArgs.Empty);
                    this.Close();
                }
            }
            else if (step == 2)
            {
                this.Close();
            }
        }
    }
}
