/*
 * Copies matching files from one folder to another, and opens an existing folder by starting a
 * process with the folder path.
 */
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace QualaZo.QualaZo_II.Tools
{
    class FileManager
    {
        /// <summary>
        /// Only the top level of sourcePath is searched, and files of the same name already in
        /// destPath are overwritten.
        /// </summary>
        public static void CopyAllFiles(string sourcePath, string destPath, string filter)
        {
            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            string[] files = Directory.GetFiles(sourcePath, filter);

            foreach (string fileName in files)
            {
                string destFile = Path.Combine(destPath, Path.GetFileName(fileName));
                File.Copy(fileName, destFile, true);
            }
        }

        public static void OpenFolder(string directory)
        {
            Process Explorer = new Process();

            // A missing directory is ignored and no process is started.
            if (Directory.Exists(directory))
            {
                Explorer.StartInfo.FileName = directory;
                Explorer.Start();
            }
        }


    }
}
