/*
 * Helpers for tests that run built programs in a child process or need a scratch folder.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace QualaZo.Tests
{
    /// <summary>Runs one of the built programs under Mono, with extra environment, and waits for it.</summary>
    internal static class Programs
    {
        public static string Run(string exe, string arguments, params (string Name, string Value)[] environment)
        {
            // The program is taken from the test's base directory and quoted; arguments are passed
            // on as given.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            foreach (var (name, value) in environment)
                start.EnvironmentVariables[name] = value;
            using (var process = Process.Start(start))
            {
                // Output is read to its end before waiting, so a child that fills the pipe cannot
                // block on it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
