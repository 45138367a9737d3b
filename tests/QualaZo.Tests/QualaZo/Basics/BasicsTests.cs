using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.IO;
using Microsoft.CSharp;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using Xunit;

namespace QualaZo.Tests.QualaZoBasics
{
    /// <summary>
    /// A settings class declared as GalroliaSettings declares its own (which itself cannot load
    /// under Mono: one of its settings is a WPF GridLength).
    /// </summary>
    public class ScratchSettings : GalroliaSettingsBase
    {
        [UserScopedSetting, DefaultSettingValue("")]
        public string PhoneNumber { get => (string)this["PhoneNumber"]; set => this["PhoneNumber"] = value; }

        [UserScopedSetting, DefaultSettingValue("5529")]
        public int WebPort { get => (int)this["WebPort"]; set => this["WebPort"] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Pin { get => (string)this["Pin"]; set => this["Pin"] = value; }

        [UserScopedSetting]
        public AppHotKeySettings AppHotKey { get => (AppHotKeySettings)this["AppHotKey"]; set => this["AppHotKey"] = value; }
    }

    public class BasicsTests
    {
        [Fact]
        public void Settings_WrittenToTheConfigFolder_AreReadBackByTheNextStart()
        {
            string dir = Programs.TempDir();
            try
            {
                // Save() also copies the file into App.RootConfigPath, and App is the WPF
                // application, so under Mono the file is written by Load's first-start branch:
                // no file yet, the current values go out.
                var first = new ScratchSettings();
                first.SetConfigPath(dir);
                first.PhoneNumber = "201";
                first.Pin = "1234";
                first.AppHotKey = new AppHotKeySettings { Ctrl = true, Shift = true, Enabled = true };
                first.Load();

                string file = File.ReadAllText(Path.Combine(dir, first.ConfigFileName));
                Assert.Contains("<setting name=\"PhoneNumber\" serializeAs=\"String\"><value>201</value></setting>", file);
                Assert.Contains("<setting name=\"WebPort\" serializeAs=\"String\"><value>5529</value></setting>", file);
                // The PIN is stored wrapped in Base64 (GalroliaSettings.Pin unwraps it).
                Assert.Contains("<setting name=\"Pin\" serializeAs=\"String\"><value>+=MTIzNA===+</value></setting>", file);

                var next = new ScratchSettings();
                next.SetConfigPath(dir);
                next.Load();

                // Settings kept as XML come back whole. (String ones too on .NET; Mono's
                // SettingsPropertyValue re-serializes a value Load marks dirty, so there they read
                // as their defaults.)
                Assert.True(next.AppHotKey.Ctrl && next.AppHotKey.Shift && next.AppHotKey.Enabled);
                Assert.False(next.AppHotKey.Alt);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The start's language choice (App.Main: StoreLanguage.HasForcedLang, else GetLanguage) in
        /// a process of its own: its command line, HKCU of a scratch HOME (Mono keeps HKCU there)
        /// and LANG for the UI culture.
        /// </summary>
        [Fact]
        public void Language_CommandLineOverRegistryOverUICulture()
        {
            string dir = Programs.TempDir();
            try
            {
                string probe = Compile(dir, @"
                    using System; using System.Reflection; using Microsoft.Win32;
                    class Probe { static void Main(string[] args) {
                        if (args.Length == 2 && args[0] == ""--registry"") {
                            Registry.CurrentUser.CreateSubKey(@""Software\Galrolia\QualaZo"").SetValue(""Culture"", args[1]);
                            return;
                        }
                        Type store = Assembly.Load(""QualaZo"").GetType(""QualaZo.Main.StoreLanguage"");
                        BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
                        object[] language = new object[1];
                        if (!(bool)store.GetMethod(""HasForcedLang"", flags).Invoke(null, language))
                            store.GetMethod(""GetLanguage"", flags).Invoke(null, language);
                        Console.Write(language[0]);
                    } }");
                string home = Path.Combine(dir, "home");
                string Run(string arguments, string lang) => Programs.Run(probe, arguments,
                    ("HOME", home), ("LANG", lang), ("LC_ALL", lang), ("MONO_PATH", AppDomain.CurrentDomain.BaseDirectory));

                Assert.Equal("ENGLISH", Run("", "en_US.UTF-8"));
                Assert.Equal("POLISH", Run("", "pl_PL.UTF-8"));
                Assert.Equal("POLISH", Run("-l=pl", "en_US.UTF-8"));

                Run("--registry en-GB", "en_US.UTF-8");
                // Only a Polish registry value counts; any other falls to the UI culture.
                Assert.Equal("POLISH", Run("", "pl_PL.UTF-8"));

                Run("--registry pl-PL", "en_US.UTF-8");
                Assert.Equal("POLISH", Run("", "en_US.UTF-8"));
                Assert.Equal("ENGLISH", Run("/l=en", "pl_PL.UTF-8"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The shipped QualaZo.exe.config read as PhoneCTIDatabaseController.OpenDatabase reads it
        /// after login (AppConfiguration over the per-user roaming configuration).
        /// </summary>
        [Fact]
        public void AppConfig_GivesTheLocalDatabaseAndThePbxSection()
        {
            string dir = Programs.TempDir();
            try
            {
                string probe = Compile(dir, @"
                    using System; using System.Reflection;
                    class Probe { static void Main() {
                        Type type = Assembly.Load(""QualaZo"").GetType(""QualaZo.Controller.AppSettings.AppConfiguration"");
                        object config = Activator.CreateInstance(type, true);
                        BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                        dynamic database = type.GetMethod(""GetDatabase"", flags).Invoke(config, null);
                        object pbx = type.GetMethod(""GetPbx"", flags).Invoke(config, null);
                        Console.Write(database.Mode + "" "" + database.LocalSettings.Path + "" "" + (pbx != null));
                    } }");
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QualaZo.exe.config"), probe + ".config");
                string appData = Path.Combine(dir, "appdata");

                string output = Programs.Run(probe, "", ("HOME", dir), ("XDG_CONFIG_HOME", appData), ("MONO_PATH", AppDomain.CurrentDomain.BaseDirectory));

                // The data folder is %APPDATA%\Galrolia\QualaZo\ (Mono's APPDATA: XDG_CONFIG_HOME).
                Assert.Equal("Local " + appData + "/Galrolia\\QualaZo\\contact.dbf True", output);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ExtensionMethods_SipHeaders_Search_SmsLength()
        {
            string invite = "INVITE sip:102@pbx SIP/2.0\r\nFrom: \"Ann\" <sip:101@pbx>;tag=7\r\nTo: <sip:102@pbx>\r\n";
            Assert.Equal("101", invite.Between("From:", ";").Between("<sip:", "@"));
            Assert.Equal(" \"Ann\" ", invite.Between("From:", "<sip:"));
            Assert.Equal("", invite.Between("Via:", ";"));
            Assert.Equal("", "From: <sip:101".Between("<sip:", "@"));

            // Names are searched blind to diacritics, from either side.
            Assert.True("łódź kaliska".Contains_Special("lodz"));
            Assert.True("lodz".Contains_Special("łódź"));
            Assert.False("łódź".Contains_Special("lodzk"));
            // Hits are ranked by likeness; a swapped pair of letters is one edit.
            Assert.Equal(1.0, "anna".DamerauDistance("anna"));
            Assert.Equal(0.75, "abcd".DamerauDistance("abdc"));

            Assert.True("zażółć".ContainsPolishCharacter());
            Assert.False("zazolc".ContainsPolishCharacter());
            Assert.False(((string)null).ContainsPolishCharacter());
            Assert.Equal(2, "a\r\nb\r\nc".GetNewLineNumber());

            Assert.Equal(3, 23.GetLastDigit());
            Assert.Equal(2, 23.GetNextToLastDigit());
            Assert.Equal(0, 7.GetNextToLastDigit());

            // The per-user folder name: the same on every run.
            Assert.Equal("a/1,5".GetHash(), "a/1,5".GetHash());
            Assert.Matches("^[0-9a-f]{32}$", "a/1,5".GetHash());
            Assert.NotEqual("a/1,5".GetHash(), "a/1,6".GetHash());
        }

        [Fact]
        public void EqualityComparer_ItemsEqualByTheDelegate_AreOneInDistinct()
        {
            var byName = new QualaZo.QualaZo_II.Tools.EqualityComparer<Tuple<string, int>>((x, y) => x.Item1 == y.Item1);
            var items = new[] { Tuple.Create("ann", 1), Tuple.Create("ann", 2), Tuple.Create("bob", 1) };
            Assert.Equal(2, System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct(items, byName)));
        }

        /// <summary>
        /// Builds a small program into dir (Mono's C# compiler through CodeDom); returns its path.
        /// </summary>
        static string Compile(string dir, string source)
        {
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "Microsoft.CSharp.dll" }, Path.Combine(dir, "probe.exe")) { GenerateExecutable = true };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            Assert.Empty(results.Errors);
            return results.PathToAssembly;
        }
    }
}
