using System.Windows;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.ServicesConfigControls;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Lock dialog of a phone service: its password. ShowDialog is true when the user confirmed
    /// with OK. A new window is made for every showing, since a closed window
    /// cannot be shown again.
    /// </summary>
    public partial class LockConfigControl : SpecialWindow, ILockConfigControl
    {
        public LockConfigControl()
        {
            InitializeComponent();
        }

        public string Password
        {
            get { return PART_PasswordBox.Password; }
            set { PART_PasswordBox.Password = value; }
        }

        bool ILockConfigControl.ShowDialog()
        {
            LockConfigControl dialog = new LockConfigControl { Password = Password };
            bool result = dialog.ShowDialog() == true;
            if (result)
            {
                Password = dialog.Password;
            }
            return result;
        }

        public bool Visible
        {
            get { return IsVisible; }
            set
            {
                if (value)
                    Show();
                else
                    Hide();
            }
        }

        public void ShowWindow(bool dialogMode)
        {
            ((ILockConfigControl)this).ShowDialog();
        }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
