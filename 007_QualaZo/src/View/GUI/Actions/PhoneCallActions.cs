/*
 * Toggles an on-screen keyboard panel and resizes the form by the panel's height.
 */
using System.Windows.Forms;

namespace QualaZo.View.GUI.Actions
{
    public class PhoneCallActions : FormsActions
    {
        #region public
        public void ShowKeyboard(Form form, object plKeyboard)
        {
            // For example, with a form 300 high and a keyboard 120 high, showing the keyboard
            // makes the form 420 and hiding it returns the form to 300.
            if(((UserControl)plKeyboard).Visible)
            {
                ((UserControl)plKeyboard).Visible = false;
                form.Height-=((UserControl)plKeyboard).Height;
            }
            else
            {
                form.Height+=((UserControl)plKeyboard).Height;
                ((UserControl)plKeyboard).Visible = true;
            }
        }
        #endregion
    }
}
