/*
 * Loads a gettext .mo catalogue into I18N and prints one translated string. It then builds a
 * LocalizableForm holding a button, a menu with one sub-item and a combo box, shows the form and
 * prints every text, so the output shows which texts were translated.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Galrolia.Localization;
using Galrolia.Localization.Forms;


namespace LocalizationExample
{
    /// <summary>
    /// Loads the client's Polish catalogue and shows a LocalizableForm, which translates its
    /// caption, button, menu items and combo box items on Load. Needs a display (xvfb-run).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Initialize has to run before any I18N._ call or form Load. The catalogue is read
            // from the program's own folder, not the working directory, and ReadAllBytes throws if
            // the file is missing.
            I18N.Initialize(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cti2lang_pl_PL.mo")));
            Console.WriteLine("I18N._(\"Change password\") = " + I18N._("Change password"));

            using (LocalizableForm form = new LocalizableForm())
            {
                form.Text = "Edit Contact";
                Button button = new Button();
                button.Text = "Close";
                MenuStrip menu = new MenuStrip();
                ToolStripMenuItem contact = new ToolStripMenuItem("Add Contact");
                contact.DropDownItems.Add("Send SMS");
                menu.Items.Add(contact);
                ComboBox phoneType = new ComboBox();
                phoneType.Items.AddRange(new object[] { "Mobile", "Office", "Home" });
                // The controls must be on the form before Show, because translation happens on
                // Load and only reaches controls that are already there.
                form.Controls.AddRange(new Control[] { button, menu, phoneType });

                // The first Show raises Load, which is where the texts change. Texts printed
                // before this line would still be the source strings.
                form.Show();
                Console.WriteLine("form:     " + form.Text);
                Console.WriteLine("button:   " + button.Text);
                Console.WriteLine("menu:     " + contact.Text + " > " + contact.DropDownItems[0].Text);
                Console.Write("combo:   ");
                foreach (object item in phoneType.Items)
                {
                    Console.Write(" " + item);
                }
                Console.WriteLine();
                // Closing the form here is followed by the using block disposing it together with
                // its controls.
                form.Close();
            }
        }
    }
}
