/*
 * Starts a copy of sleep named QualaZo, then runs PhoneCTIOff and expects the copy to have exited
 * within 5 s.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace QualaZo.Tests.PhoneCTIOff
{
    public class PhoneCTIOffTests
    {
        [Fact]
        public void EndsEveryProcessNamedQualaZo()
        {
            string dir = Programs.TempDir();
            string fake = Path.Combine(dir, "QualaZo");
            // The copy's file name gives its process the name QualaZo that PhoneCTIOff looks for.
            File.Copy("/bin/sleep", fake);
            Process.Start("chmod", "+x \"" + fake + "\"").WaitForExit();
            try
            {
                using (var qualazo = Process.Start(fake, "300"))
                {
                    Programs.Run("PhoneCTIOff.exe", "");
                    Assert.True(qualazo.WaitForExit(5000));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
