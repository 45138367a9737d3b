using System.Windows.Forms;

namespace QualaZo
{
    class actionHistory
    {
        private Form formHandle = new Form();
        private classMoveForm moveForm = new classMoveForm();

        public actionHistory(Form form)
        {
            // Replaces the Form made by the field initializer, so all handlers act on the form
            // passed in.
            formHandle = form;
        }

        /// <summary>
        /// main form clousing
        /// </summary>
        /// <param name="e">keyEvent</param>
        public void FormClosing(FormClosingEventArgs e)
        {
            // Closing only hides the form and cancels the close, except on Windows shutdown or
            // application exit. The form stays alive and can be shown again with its state.
            if (e.CloseReason == CloseReason.WindowsShutDown || e.CloseReason == CloseReason.ApplicationExitCall)
            {
                return;
            }
            formHandle.Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// main form mouse down
        /// </summary>
        /// <param name="e">mouseEvent</param>
        public void MouseDown(MouseEventArgs e)
        {
            moveForm.PushMouseDown();
        }

        /// <summary>
        /// main form mouse up
        /// </summary>
        /// <param name="e">mouseEvent</param>
        public void MouseUp(MouseEventArgs e)
        {
            moveForm.PushMouseUp();
        }

        /// <summary>
        /// main form flying by mouse
        /// </summary>
        /// <param name="e">mouseevent</param>
        public void MouseMove(MouseEventArgs e)
        {
            // The deltas are subtracted, so a positive deltaMoveX moves the form left and a
            // positive deltaMoveY moves it up.
            formHandle.Left -= moveForm.deltaMoveX;
            formHandle.Top -= moveForm.deltaMoveY;
        }

        /// <summary>
        /// for shortcuts setup
        /// </summary>
        /// <param name="e"></param>
        public void KeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                formHandle.Close();
            }
        }
    }
}
