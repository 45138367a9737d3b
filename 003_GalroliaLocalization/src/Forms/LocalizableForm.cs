/*
 * Translates a Windows Forms form and its controls through Localize.Element when the form's Load
 * event fires.
 */
using System.Windows.Forms;


namespace Galrolia.Localization.Forms
{
    public class LocalizableForm : System.Windows.Forms.Form
    {
        public LocalizableForm()
        {
            Load += new System.EventHandler(LocalizableForm_Load);
        }

        private void LocalizableForm_Load(System.Object sender, System.EventArgs e)
        {
            Localize.Element(this);
        }
    }
}
