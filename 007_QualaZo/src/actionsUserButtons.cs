/*
 * Handles window events for a form. Closing hides the form instead of closing it, unless Windows
 * is shutting down or the application asked to exit. Mouse events feed a classMoveForm and shift
 * the form by its deltas, and Escape asks the form to close.
 */
using System.Windows.Forms;


namespace QualaZo
{
	class actionsUserButtons
	{
		Form formHandle = new Form();
		classMoveForm moveForm = new classMoveForm();
		
		public actionsUserButtons(Form form)
		{
			formHandle = form;
		}
		
		public void FormClosing(FormClosingEventArgs e)
		{			
			// Let these two reasons close the form for real so that a shutdown or an application
			// exit is not blocked.
			if (e.CloseReason == CloseReason.WindowsShutDown || e.CloseReason == CloseReason.ApplicationExitCall)
			{
				return;
			}
			formHandle.Hide();
			// Cancelling keeps the hidden form alive so that it can be shown again later.
			e.Cancel = true;
		}
		
		public void MouseDown(MouseEventArgs e)
		{
			moveForm.PushMouseDown();
		}
		public void MouseUp(MouseEventArgs e)
		{
			moveForm.PushMouseUp();
		}
		public void MouseMove(MouseEventArgs e)
		{
			formHandle.Left -= moveForm.deltaMoveX;
			formHandle.Top -= moveForm.deltaMoveY;
		}
		public void KeyUp(KeyEventArgs e)
		{
			// Sprawdzenie czy wcisnieto escape
			if(e.KeyCode == Keys.Escape)
			{
				formHandle.Close();
			}
		} // Obsluga nacisniecia klawisza!
	} // Obsluga przyciskow.
} // Namespace
