using System.Windows;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.ServicesConfigControls;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI
{
    /// <summary>
    /// Account dialog of a phone service: its number and password. ShowDialog is true when the
    /// user confirmed with OK. A new window is made for every showing, since a closed window
    /// cannot be shown again.
    /// </summary>
    public partial class AccConfigControl : SpecialWindow, IAccConfigControl
    {
        public AccConfigControl()
        {
            InitializeComponent();
        }

        public string Number
        {
            get { return PART_NumberBox.Text; }
            set { PART_NumberBox.Text = value; }
        }

        public string Password
        {
            get { return PART_PasswordBox.Password; }
            set { PART_PasswordBox.Password = value; }
        }

        bool IAccConfigControl.ShowDialog()
        {
            AccConfigControl dialog = new AccConfigControl { Number = Number, Password = Password };
            bool result = dialog.ShowDialog() == true;
            if (result)
            {
                Number = dialog.Number;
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
            ((IAccConfigControl)this).ShowDialog();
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
