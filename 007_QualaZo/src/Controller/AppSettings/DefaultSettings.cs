using System;
using System.IO;

namespace QualaZo.Controller.AppSettings
{
    public static class DefaultSettings
    {
        /// <summary>
        /// Zależna od aplikacji
        /// </summary>
        public static string AppName { get { return @"Galrolia\QualaZo"; } }

        /// <summary>
        /// dzieli nam dane z ścieżki na plik oraz ścieżkę
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string[] GetFileName(string path)
        {
            string[] result = new string[2];
            result[0] = result[1] = "";

            string[] split = path.Split('\\');

            if (split[split.Length - 1].Contains("."))
            {
                result[1] = split[split.Length - 1];
            }

            // When no file name is found, result[1] is empty and the whole path is returned as the
            // directory.
            result[0] = path.Substring(0, (path.Length - result[1].Length));

            return result;
        }

        /// <summary>
        /// Create Application directory structure, if it does not exist
        /// </summary>
        public static void CreateAppDirectory()
        {
            string appDataDir = GetDataDir();

            // Application folder in ApplicationData, if it does not exist create it
            if (Directory.Exists(appDataDir) == false)
            {
                // CreateDirectory also creates missing parent folders, so the vendor folder needs
                // no separate step.
                Directory.CreateDirectory(appDataDir);
            }
        }


        /// <summary>
        /// Gets the application Data directory (where config and log are stored)
        /// </summary>
        /// <returns></returns>
        public static string GetDataDir()
        {
            // The trailing backslash lets callers append a file name directly. AppName contains a
            // backslash, so this is a nested folder under the roaming application data folder.
            string appDataDir
                = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppName) + @"\";
            return appDataDir;
        }

    }
}
