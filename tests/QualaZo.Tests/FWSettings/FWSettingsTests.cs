/*
 * Runs FWSettings.exe as a separate process, with MONO_REGISTRY_PATH pointing it at a temporary
 * directory, and checks the registry keys and firewall entries it leaves there. Mono keeps each
 * registry key as a directory and stores that key's values in a values.xml file inside it. The
 * helpers therefore read keys as paths, values as raw XML text, and firewall entries as lines of a
 * text file named firewall in the same directory. Each test runs install/uninstall or add/del
 * commands in turn and asserts on the state after each step.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace QualaZo.Tests.FWSettings
{
    /// <summary>FWSettings.exe against a scratch Mono registry (MONO_REGISTRY_PATH) and the firewall stand-in.</summary>
    public class FWSettingsTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with its own registry
        /// directory, which Dispose removes afterwards.
        /// </summary>
        readonly string registry = Programs.TempDir();

        public FWSettingsTests()
        {
            // Windows always has this key; RegSettings expects it.
            Directory.CreateDirectory(Path.Combine(registry, "LocalMachine/software/registeredapplications"));
        }

        public void Dispose() => Directory.Delete(registry, true);

        /// <summary>
        /// The environment variable makes FWSettings.exe read and write this directory instead of
        /// the machine's own registry.
        /// </summary>
        void Run(string arguments) => Programs.Run("FWSettings.exe", arguments, ("MONO_REGISTRY_PATH", registry));

        string Key(string path) => Path.Combine(registry, path);

        /// <summary>
        /// Returns "" when the key or its values file is absent, so DoesNotContain passes for
        /// deleted keys and Contains fails for keys never written.
        /// </summary>
        string Value(string key) => File.Exists(Key(key) + "/values.xml") ? File.ReadAllText(Key(key) + "/values.xml") : "";

        /// <summary>
        /// Also "" when the tool never created the firewall file.
        /// </summary>
        string Firewall => File.Exists(Key("firewall")) ? File.ReadAllText(Key("firewall")) : "";

        [Fact]
        public void InstallWritesKeysAndFirewallEntry_UninstallRemovesThem()
        {
            // The quotes keep "name=Galrolia PhoneCTI" one argument despite the space in it.
            Run("install \"name=Galrolia PhoneCTI\" path=/opt/q/QualaZo.exe");

            Assert.Contains("Software\\Galrolia PhoneCTI\\Capabilities", Value("LocalMachine/software/registeredapplications"));
            // Key directories are addressed in lower case here, while the stored value text keeps
            // the name's original case.
            Assert.Contains("PhoneCTI.slicanim", Value("LocalMachine/software/galrolia phonecti/capabilities/urlassociations"));
            // The quotes show up as &quot; because values.xml escapes them; the command is the
            // quoted exe path, the --slicanim switch and the quoted %1 placeholder.
            Assert.Contains("&quot;/opt/q/QualaZo.exe&quot; &quot;--slicanim&quot; &quot;%1&quot;", Value("ClassesRoot/phonecti.slicanim/shell/open/command"));
            Assert.Contains("&quot;--tel&quot;", Value("ClassesRoot/phonecti.tel/shell/open/command"));
            // Trim drops the trailing newline, so the file must hold exactly this one
            // tab-separated line: name, path, then the fields 2, 0 and True.
            Assert.Equal("Galrolia PhoneCTI\t/opt/q/QualaZo.exe\t2\t0\tTrue", Firewall.Trim());

            // Uninstall with the same name and path must undo every item asserted above.
            Run("uninstall \"name=Galrolia PhoneCTI\" path=/opt/q/QualaZo.exe");

            Assert.DoesNotContain("Galrolia PhoneCTI", Value("LocalMachine/software/registeredapplications"));
            Assert.False(Directory.Exists(Key("LocalMachine/software/galrolia phonecti")));
            Assert.False(Directory.Exists(Key("ClassesRoot/phonecti.slicanim")));
            // The firewall file may still exist, but it must hold no entry.
            Assert.Equal("", Firewall.Trim());
        }

        [Fact]
        public void FirewallEntryIsFoundByName_SoUninstallRemovesIt()
        {
            // The entry is written and looked up under the name= value.
            Run("install name=PhoneCTI path=/opt/q/QualaZo.exe");
            // A second install of the same name must not leave an extra entry that a single
            // uninstall would miss.
            Run("install name=PhoneCTI path=/opt/q/QualaZo.exe");
            Run("uninstall name=PhoneCTI path=/opt/q/QualaZo.exe");

            // Splitting "" yields one empty line, so a missing or empty firewall file also counts
            // as zero.
            Assert.Equal(0, Firewall.Split('\n').Count(l => l.Contains("QualaZo.exe")));
            Assert.False(Directory.Exists(Key("LocalMachine/software/phonecti")));
        }

        [Fact]
        public void CalltoHandlersAreAddedAndRemoved()
        {
            Run("addcalltohandlers name=PhoneCTI path=/opt/q/QualaZo.exe");
            Assert.Contains("&quot;--callto&quot;", Value("ClassesRoot/phonecti.callto/shell/open/command"));
            // addcalltohandlers also registers the tel association under the capabilities key.
            Assert.Contains("PhoneCTI.tel", Value("LocalMachine/software/phonecti/capabilities/urlassociations"));

            Run("delcalltohandlers name=PhoneCTI path=/opt/q/QualaZo.exe");
            Assert.False(Directory.Exists(Key("ClassesRoot/phonecti.callto")));
            Assert.False(Directory.Exists(Key("ClassesRoot/phonecti.tel")));
            // Checks the raw value text, so no association value may still mention callto.
            Assert.DoesNotContain("callto", Value("LocalMachine/software/phonecti/capabilities/urlassociations"));
        }

        [Fact]
        public void DelThenAddCalltoHandlersKeepsSlicanimHandler()
        {
            Run("addcalltohandlers name=PhoneCTI path=/opt/q/QualaZo.exe");
            Run("delcalltohandlers name=PhoneCTI path=/opt/q/QualaZo.exe");
            Run("addcalltohandlers name=PhoneCTI path=/opt/q/QualaZo.exe");
            // However del and add divide the work, the slicanim command must exist after the
            // second add.
            Assert.Contains("&quot;--slicanim&quot;", Value("ClassesRoot/phonecti.slicanim/shell/open/command"));
        }

        [Theory]
        [InlineData("install path=/opt/q/QualaZo.exe")]
        [InlineData("install name=PhoneCTI")]
        public void WithoutNameOrPathNothingIsWritten(string arguments)
        {
            Run(arguments);
            // Key("LocalMachine/software").StartsWith(d) drops directories that are ancestors of
            // the software key: of .../LocalMachine, .../LocalMachine/software and
            // .../registeredapplications, the first two are dropped, so only the constructor's key
            // may remain.
            Assert.Equal(new[] { Key("LocalMachine/software/registeredapplications") },
                Directory.GetDirectories(registry, "*", SearchOption.AllDirectories).Where(d => !Key("LocalMachine/software").StartsWith(d)));
            // Compared without Trim, so the firewall file must be absent or completely empty.
            Assert.Equal("", Firewall);
        }
    }
}
