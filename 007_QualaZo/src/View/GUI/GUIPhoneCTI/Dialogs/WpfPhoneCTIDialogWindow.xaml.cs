using System.Windows;
using QualaZo.View.GUI.GUIPhoneCTI.Special;

namespace QualaZo.View.GUI.GUIPhoneCTI.Dialogs
{
    /// <summary>
    /// Window of the message and progress dialogs: PART_StackPanel_0 holds the icon and text,
    /// PART_StackPanel_1 the buttons or the progress bar.
    /// </summary>
    public partial class WpfPhoneCTIDialogWindow : SpecialWindow
    {
        public WpfPhoneCTIDialogWindow()
        {
            InitializeComponent();
        }

        public bool OnTop
        {
            get { return Topmost; }
            set { Topmost = value; }
        }

        public void HideExitButton()
        {
            PART_ExitButton.Visibility = Visibility.Collapsed;
        }
    }
}
