using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using Galrolia.Localization;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Start-up splash, also the about box: the program's version and the licence type the server
    /// reported. The splash closes when the main window shows; the about box has a Close button.
    /// Closing only hides it, so the one instance serves every later showing.
    /// </summary>
    public partial class SplashScreen : SpecialWindow, ISplashScreen
    {
        private ETypeOfLicence? licence = null;

        public SplashScreen()
        {
            InitializeComponent();
            PART_Version.Text = I18N._("Version") + " " + Assembly.GetExecutingAssembly().GetName().Version;
            Closing += SplashScreen_Closing;
        }

        /// <summary>
        /// Licence type reported by the server; null until the user data arrives.
        /// </summary>
        public ETypeOfLicence? Licence
        {
            get { return licence; }
            set
            {
                licence = value;
                Dispatcher.BeginInvoke((Action)delegate
                {
                    PART_Licence.Text = licence.HasValue ? I18N._("Licence") + ": " + licence.Value : "";
                });
            }
        }

        public void ShowAbout()
        {
            PART_CloseButton.Visibility = Visibility.Visible;
            ShowWindow(false);
        }

        public bool Visible
        {
            get { return IsVisible; }
            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                    PART_CloseButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void ShowWindow(bool dialogMode)
        {
            if (dialogMode && !IsVisible)
            {
                ShowDialog();
            }
            else
            {
                Show();
                Activate();
            }
        }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        private void SplashScreen_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Visible = false;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Visible = false;
        }
    }
}
