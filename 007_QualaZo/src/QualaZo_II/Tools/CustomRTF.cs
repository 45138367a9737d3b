namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// The message and SMS editor of the call window: a Windows Forms rich text box (it keeps the
    /// system spelling and input behaviour that the WPF box lacks).
    /// </summary>
    public class CustomRTF : System.Windows.Forms.RichTextBox
    {
    }
}
