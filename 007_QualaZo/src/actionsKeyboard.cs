using System.Windows.Forms;
using System.Media;

namespace QualaZo
{
    class actionsKeyboard
    {
        private Form formHandle = new Form();
        private classMoveForm moveForm = new classMoveForm();

        /// <summary>
        /// Replaces the placeholder Form created by the field initialiser; that extra Form is never
        /// shown.
        /// </summary>
        public actionsKeyboard(Form form)
        {
            formHandle = form;
        }

        // event OnFormClosing
        public void FormClosing(FormClosingEventArgs e)
        {
            // if close form -> just hide it, except on Windows shutdown or application exit
            if (e.CloseReason == CloseReason.WindowsShutDown || e.CloseReason == CloseReason.ApplicationExitCall)
            {
                return;
            }
            formHandle.Hide();
            e.Cancel = true;
        }

        // event OnKeyUp
        public void KeyUp(KeyEventArgs e)
        {
            // if Esc -> close form (hide)
            if (e.KeyCode == Keys.Escape)
            {
                // Close goes through FormClosing, which hides the form instead of disposing it.
                formHandle.Close();
            }
        }

        public void MouseDown(MouseEventArgs e)
        {
            moveForm.PushMouseDown();
        }

        public void MouseUp(MouseEventArgs e)
        {
            moveForm.PushMouseUp();
        }

        /// <summary>
        /// Moves the form by the deltas from classMoveForm; subtracting means a positive delta
        /// moves it left or up.
        /// </summary>
        public void MouseMove(MouseEventArgs e)
        {
            // if move on form -> do action
            formHandle.Left -= moveForm.deltaMoveX;
            formHandle.Top -= moveForm.deltaMoveY;
        }
    }
}
