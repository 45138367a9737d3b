using Microsoft.Win32;
using System;

namespace QualaZo.QualaZo_II.Tools
{
    public static class GetVersion
    {
        /// <summary>
        /// Get version of IE
        /// </summary>
        /// <returns>version of IE</returns>
        public static string GetIEVersion()
        {
            // A missing key or value makes this chain throw. The catch then leaves the empty
            // string.
            string version = string.Empty;
            try {
                version = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer").GetValue("Version").ToString();
            }
            catch { }

            return version;
        }

        /// <summary>
        /// Is OS using 64bit mode
        /// </summary>
        /// <returns>Return true if OS is using 64bit mode</returns>
        public static bool Is64BitMode()
        {
            bool is64bit = false;
            try {
                // Any failure reports false.
                is64bit = System.Environment.Is64BitOperatingSystem;
            }
            catch { }

            return is64bit;
        }

        /// <summary>
        /// Get major version of the installed Flash Player
        /// </summary>
        /// <returns>Major version, or null if it can't be read</returns>
        internal static int? GetFlashPlayerVersion()
        {
            int version;
            try {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Macromedia\FlashPlayer")) {
                    if (key != null) {
                        string versionStr = key.GetValue("CurrentVersion") as string;
                        if (!string.IsNullOrEmpty(versionStr)) {
                            // Only the text before the first comma is parsed, so "11,2,202,235"
                            // gives 11.
                            int commaIndex = versionStr.IndexOf(",");
                            // No comma, or a comma in the first position, falls through to null.
                            if (commaIndex > 0) {
                                if (int.TryParse(versionStr.Substring(0, commaIndex), out version)) {
                                    return version;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Is OS using 64bit mode for flash player
        /// </summary>
        /// <returns>Return true if OS is using 64bit mode for flash player</returns>
        internal static bool IsFlashPlayer64()
        {
            bool is64bit = false;
            try {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Macromedia\FlashPlayerActiveX")) {
                    if (key != null) {
                        string playerPath = key.GetValue("PlayerPath") as string;
                        if (!string.IsNullOrEmpty(playerPath)) {
                            // Any "64" anywhere in the path counts as a 64-bit player.
                            if (playerPath.Contains("64")) {
                                is64bit = true;
                            }
                        }
                    }
                }
            }
            catch { }

            // OS version 6.2 or later always returns true, whatever the registry lookup found.
            // Registry failures simply leave the earlier value in place.
            var ver = Environment.OSVersion;
            if (ver.Version.Major > 6 || (ver.Version.Major == 6 && ver.Version.Minor >= 2)) {
                is64bit = true;
            }

            return is64bit;
        }
    }
}
