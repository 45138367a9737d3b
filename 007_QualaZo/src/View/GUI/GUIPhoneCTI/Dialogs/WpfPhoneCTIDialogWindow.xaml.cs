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

        /// <summary>
        /// Hides the close button of the window's title bar (PART_Close of its template).
        /// </summary>
        public void HideExitButton()
        {
            ApplyTemplate();
            UIElement close = GetTemplateChild("PART_Close") as UIElement;
            if (close != null)
            {
                close.Visibility = Visibility.Collapsed;
            }
        }
    }
}
