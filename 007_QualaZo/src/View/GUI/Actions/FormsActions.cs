/*
 * Handles form closing by hiding the window and cancelling the close, except during Windows
 * shutdown or an application exit call.
 */
using System.Windows.Forms;

namespace QualaZo.View.GUI.Actions
{
    public class FormsActions
    {
        #region public
        public void FormClosing(Form form, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.WindowsShutDown || e.CloseReason == CloseReason.ApplicationExitCall)
            {
                return;
            }
            form.Hide();
            e.Cancel = true;
        }
        #endregion
    }
}
