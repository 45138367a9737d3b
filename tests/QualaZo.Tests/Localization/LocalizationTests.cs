/*
 * Tests translation through a GNU .mo catalogue that Mo builds in memory from the Entries pairs
 * and the constructor loads before each test. The tests cover plain lookups, a form that
 * translates its controls when shown and, in a separate application domain, the Polish catalogue
 * shipped in the QualaZo resources.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Galrolia.Localization;
using Galrolia.Localization.Forms;
using Xunit;

namespace QualaZo.Tests.Localization
{
    /// <summary>
    /// I18N keeps the first catalogue for the whole process, so every test here loads the same one,
    /// made below in the GNU .mo layout (little-endian, as msgfmt writes it on this machine).
    /// </summary>
    public class LocalizationTests
    {
        static readonly (string, string)[] Entries =
        {
            ("Localization test form", "Formularz testowy"),
            ("Localization test save", "Zapisz"),
            ("Localization test file", "Plik"),
            ("Localization test close", "Zamknij okno"),
            ("Localization test cancel", "Anuluj zmianę"),
        };

        public LocalizationTests() => I18N.Initialize(Mo(Entries));

        static byte[] Mo((string Original, string Translation)[] entries)
        {
            // The header is 28 bytes (seven ints) and each of the two tables holds n entries of 8
            // bytes, so string data starts at 28 + 16n; for the five entries the originals table
            // is at 28, the translations table at 68 and the strings at 108.
            int n = entries.Length, strings = 28 + 16 * n;
            var data = new MemoryStream();
            var table = new BinaryWriter(new MemoryStream());
            // The header holds the magic number, revision 0, the count and the offsets of the
            // original and translation tables, then a hash table size and offset of 0, meaning no
            // hash table.
            table.Write(0x950412de); table.Write(0); table.Write(n); table.Write(28); table.Write(28 + 8 * n); table.Write(0); table.Write(0);
            // All originals are written before all translations, so the table entries and the
            // string data follow the same order.
            foreach (var texts in new[] { entries.Select(e => e.Original), entries.Select(e => e.Translation) })
                foreach (string text in texts)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    // Each table entry is the byte length without the terminating NUL, then the
                    // string's offset from the start of the file.
                    table.Write(bytes.Length); table.Write(strings + (int)data.Length);
                    data.Write(bytes, 0, bytes.Length); data.WriteByte(0);
                }
            table.Write(data.ToArray());
            return ((MemoryStream)table.BaseStream).ToArray();
        }

        [Fact]
        public void TranslatesCatalogueTexts_LeavesOthersUnchanged()
        {
            Assert.Equal("Zamknij okno", I18N._("Localization test close"));
            Assert.Equal("Anuluj zmianę", I18N._("Localization test cancel"));
            Assert.Equal("Localization test other", I18N._("Localization test other"));
            // Only a whole original is translated; a shared prefix is not enough.
            Assert.Equal("Localization test", I18N._("Localization test"));
            Assert.Equal("", I18N._(""));
            // Null comes back as null rather than as an empty string.
            Assert.Null(I18N._(null));
        }

        [Fact]
        public void LocalizableFormTranslatesItselfOnLoad()
        {
            using (var form = new LocalizableForm { Text = "Localization test form" })
            {
                var button = new Button { Text = "Localization test save" };
                var menu = new MenuStrip();
                var file = new ToolStripMenuItem("Localization test file");
                file.DropDownItems.Add("Localization test close");
                menu.Items.Add(file);
                var combo = new ComboBox();
                combo.Items.AddRange(new object[] { "Localization test cancel", "Localization test other" });
                form.Controls.AddRange(new Control[] { button, menu, combo });

                // Adding controls does not translate them; Show, which raises the form's load,
                // does.
                Assert.Equal("Localization test save", button.Text);
                form.Show();

                Assert.Equal("Formularz testowy", form.Text);
                Assert.Equal("Zapisz", button.Text);
                Assert.Equal("Plik", file.Text);
                Assert.Equal("Zamknij okno", file.DropDownItems[0].Text);
                // List items are translated where the catalogue has them and kept where it does
                // not.
                Assert.Equal(new object[] { "Anuluj zmianę", "Localization test other" }, combo.Items.Cast<object>());
                form.Close();
            }
        }

        [Fact]
        public void LocalizableFormWithABoundListTranslatesItsOtherControls()
        {
            using (var form = new LocalizableForm { Text = "Localization test form" })
            {
                var combo = new ComboBox { DataSource = new[] { "Localization test cancel" } };
                var button = new Button { Text = "Localization test save" };
                form.Controls.AddRange(new Control[] { combo, button });

                form.Show();

                Assert.Equal("Zapisz", button.Text);
                // Items of a bound list stay as the data source gives them, while the other
                // controls are still translated.
                Assert.Equal(new object[] { "Localization test cancel" }, combo.Items.Cast<object>());
                form.Close();
            }
        }

        /// <summary>Runs in its own application domain, where I18N has no catalogue yet.</summary>
        public class PolishClient : MarshalByRefObject
        {
            public string[] Translate(params string[] texts)
            {
                // The base name and resource name ViewResource (007_QualaZo/src/Resources) looks up.
                var resources = new ResourceManager("QualaZo.Resources.ViewResource", Assembly.Load("QualaZo"));
                // The resource is the .mo catalogue as a byte array; this domain's I18N takes it
                // as its first catalogue.
                I18N.Initialize((byte[])resources.GetObject("cti2lang_pl_PL"));
                return texts.Select(I18N._).ToArray();
            }
        }

        [Fact]
        public void ClientPolishCatalogueLoadsFromQualaZoResources()
        {
            // The same setup information lets the new domain load the test and QualaZo assemblies
            // from the same base directory.
            var domain = AppDomain.CreateDomain("pl", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // PolishClient is a MarshalByRefObject, so client is a proxy and Translate runs
                // inside the new domain.
                var client = (PolishClient)domain.CreateInstanceAndUnwrap(typeof(PolishClient).Assembly.FullName, typeof(PolishClient).FullName);
                Assert.Equal(new[] { "Zmień hasło", "Operacja nie powiodła się: {0}", "{0} : {1}" },
                    client.Translate("Change password", "Operation failed: {0}", "{0} : {1}"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
