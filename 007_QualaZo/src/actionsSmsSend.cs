/*
 * Event logic for a form, which must forward its events to these methods. A user close hides the
 * form instead of closing it, and Escape requests a close. Mouse events drag the window using
 * deltas taken from classMoveForm.
 */
using System.Windows.Forms;

namespace QualaZo
{
    class actionsSmsSend
    {
        /// <summary>
        /// The initial Form is replaced by the one passed to the constructor.
        /// </summary>
        Form formHandle = new Form();
      
        classMoveForm moveForm = new classMoveForm();

        
        public actionsSmsSend(Form form)
        {
            formHandle = form;
        }

        public void FormClosing(
            System.Windows.Forms.FormClosingEventArgs e)
        {
            // Only Windows shutdown and Application.Exit let the form really close. Any other
            // reason hides it and cancels the close.
            if (e.CloseReason == System.Windows.Forms.CloseReason.WindowsShutDown || e.CloseReason == System.Windows.Forms.CloseReason.ApplicationExitCall)
            {
                return;
            }
            formHandle.Hide();           
            e.Cancel = true;
        }

        public void MouseDown(
            System.Windows.Forms.MouseEventArgs e)
        {
            // Button state goes to moveForm, which supplies the deltas that MouseMove reads.
            moveForm.PushMouseDown();           
        }
        public void MouseUp(
            System.Windows.Forms.MouseEventArgs e)
        {
            moveForm.PushMouseUp();
        }
        public void MouseMove(
            System.Windows.Forms.MouseEventArgs e)
        {
            // The deltas are subtracted. For example, deltaMoveX 5 moves the form 5 pixels left.
            formHandle.Left -= moveForm.deltaMoveX; 
            formHandle.Top -= moveForm.deltaMoveY; 
           
        }

        public void KeyUp(
            System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) //Esc
            {
                // When FormClosing is routed to this class, this Close is turned into a hide.
                formHandle.Close();
            }
        }

    }
}
