/*
 * Downloads the PhoneCTI installer into the temp folder, checks it and starts it. GetUpdate builds
 * the request and starts the download; DownloadBinaryFile reports the result through the handler
 * that InitEventHooks subscribed. That handler checks the file and raises UpdateResult.
 * LaunchUpdate then runs the file with the arguments saved by GetUpdate. All state is held in
 * static fields, so InitEventHooks must run first, or no result is ever reported and no warning
 * dialogs appear.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.IO;
using System.Windows.Forms;
using Galrolia.Localization;
using QualaZo.Controller.Commands;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Class used to wrap the functionality for updating the PhoneCTI application.
    /// </summary>
    static class GetPhoneCTIUpdate
    {
        #region Properties
        /// <summary>
        /// Get or set the command factory
        /// </summary>
        public static CommandFactory CmdFactory = null;

        /// <summary>
        /// Name of the PhoneCTI installer that is downloaded.
        /// </summary>
        public static string FileName;

        /// <summary>
        /// Returns if Download is in progress
        /// </summary>
        public static bool DownloadInProgress = false;

        #endregion
        #region Events
        /// <summary>
        /// Raised once for each finished download. Data is true only when the download succeeded
        /// and the file passed CheckDownloadedFile.
        /// </summary>
        public static event EventHandler<DataEventArgs<bool>> UpdateResult;
        #endregion

        /// <summary>
        /// Initialization of event hooks.
        /// This method has to be called before any of public method in this class is called.
        /// </summary>
        /// <param name="cmdfactory"></param>
        public static void InitEventHooks(CommandFactory cmdfactory)
        {
            CmdFactory = cmdfactory;

            // Each call adds another subscription, so calling this twice runs the handler, and
            // raises UpdateResult, twice for each download.
            DownloadBinaryFile.DownloadDataResult += 
                new EventHandler<DataEventArgs<bool>>(DownloadBinaryFile_DownloadDataResult);
        } // InitEventHooks

        public static void GetUpdate(string url, string version, string executeArguments)
        {
            // The version is appended unescaped as the ver query value, for example
            // "?app=phonecti&ver=1.02.0034" from GetCurrentVersion.
            string urlstring = "?app=phonecti&ver=" + version;

            string tmpFileDir = Path.GetTempPath();

            // Saved here and read later by LaunchUpdate, so the launch uses the arguments from the
            // most recent GetUpdate call.
            ExecuteArguments = executeArguments;
       
            FileName = string.Empty;

            // Set before the download starts, because the result handler clears it.
            DownloadInProgress = true;

            DownloadBinaryFile.DownloadBinaryFileFromURL(url + urlstring, tmpFileDir, ".exe");
        }

        public static void DeleteAllPreviousInstallers()
        {
            string tmpFileDir = Path.GetTempPath();
            // Directory.GetFiles sits outside the try, so its exceptions reach the caller. Only
            // file deletions are silenced.
            string[] oldInstallers = Directory.GetFiles(tmpFileDir, "PhoneCTI*.exe");
            // Any failed delete ends the loop silently, and files after it in the array are left
            // in place.
            try
            {
                foreach (string installer in oldInstallers)
                {
                    File.Delete(installer);
                }
            }
            catch {}
        }

        /// <summary>
        /// DownloadBinaryFile result event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DownloadBinaryFile_DownloadDataResult(object sender, DataEventArgs<bool> e)
        {
            bool bresult = false;
            // Any exception during the check is swallowed and bresult stays false, so subscribers
            // still receive a false result.
            try
            {
                DownloadInProgress = false;

                // A failed download skips the check and reports false.
                if (e.Data)
                {
                    bresult = CheckDownloadedFile(false);
                }                
            }
            catch
            {
            }

            // Invoke the event only if there is something in the invocation list
            if (UpdateResult != null)
            {
                // The sender is always null.
                UpdateResult(null, new DataEventArgs<bool>(bresult));
            }

        } // DownloadBinaryFile_DownloadDataResult

        /// <summary>
        /// Checks if the downloaded file is trusted
        /// </summary>
        /// <param name="silent">If true: no UI will be formed, otherwise: UI window will be formed in case of error</param>
        public static bool CheckDownloadedFile(bool silent)
        {
            bool bresult = false;
            string message = string.Empty;

            // The name comes from the last download. The path is plain concatenation because
            // Path.GetTempPath ends with a directory separator.
            FileName = DownloadBinaryFile.Filename;

            string tmpFileDir = Path.GetTempPath();
            FileVersionInfo ver = FileVersionInfo.GetVersionInfo(tmpFileDir + FileName);

            // The file must pass the Authenticode check and also carry the expected product and
            // company names in its version info.
            if (AuthenticodeTools.IsTrusted(tmpFileDir + FileName))
            {
                // Lowercasing makes both Contains checks case-insensitive.
                if (ver.ProductName.ToLower().Contains("phonecti") &&
                    ver.CompanyName.ToLower().Contains("galrolia"))
                {
                    bresult = true;
                }
                else
                {
                    log4net.CLogger.WriteLog(log4net.ELogLevel.ERROR,
                        string.Format("-=+ UPDATE - PhoneCTI update error: Downloaded file is not trusted"));

                    message = I18N._("PhoneCTI update error:\nUpdate file is not trusted");
                }
            }
            else
            {
                log4net.CLogger.WriteLog(log4net.ELogLevel.ERROR,
                    string.Format("-=+ UPDATE - PhoneCTI update error: Downloaded file is not trusted"));
                
                message = I18N._("PhoneCTI update error:\nUpdate file is not trusted");
            }

            

            // A failure is only shown when a message was set, a command factory exists and silent
            // is false. Logging happens either way.
            if (!bresult && !string.IsNullOrEmpty(message) && CmdFactory != null)
            {
                if (!silent)
                {
                    WarningDialogCmd cmd = CmdFactory.GetWarrningDialogCmd();
                    cmd.Message = message;
                    cmd.Modal = false;
                    cmd.Execute();
                }
            }
            return bresult;
        }

        public static bool LaunchUpdate()
        {
            string message = string.Empty;

            // The file name is re-read from DownloadBinaryFile, so this runs whatever file was
            // downloaded last.
            FileName = DownloadBinaryFile.Filename;

            string tmpFileDir = Path.GetTempPath();
            Boolean retVal = true;

            // Launching ends any pending download state, even if the download never reported back.
            if (DownloadInProgress)
            {
                DownloadInProgress = false;
            }

            try
            {
                Process process = new Process();
                process.StartInfo.FileName = tmpFileDir + FileName;
                process.StartInfo.Arguments = ExecuteArguments;
                process.StartInfo.ErrorDialog = true;
                OperatingSystem os = Environment.OSVersion;

                // Elevation is requested only for OS version 6.2 and later. For example, 6.1 runs
                // without runas, while 6.2 and 10.0 use it.
                if (os.Version.Major > 6 || (os.Version.Major == 6 && os.Version.Minor >= 2))
                {
                    process.StartInfo.Verb = "runas";
                }

                process.Start();
            }
            catch (Exception ex)
            {
                log4net.CLogger.WriteLog(log4net.ELogLevel.ERROR,
                    string.Format("-=+ UPDATE - PhoneCTI update error: Unable to start downloaded update - " + ex.Message));

                message = I18N._("PhoneCTI update error:\nUnable to start update");
                retVal = false;
            }

            // Unlike CheckDownloadedFile, a launch failure always shows the warning when a command
            // factory is set.
            if (!retVal && !string.IsNullOrEmpty(message) && CmdFactory != null)
            {
                WarningDialogCmd cmd = CmdFactory.GetWarrningDialogCmd();
                cmd.Message = message;
                cmd.Modal = false;
                cmd.Execute();
            }
            return retVal;
        }

        public static void GetUpdate(string url, string version)
        {
            GetUpdate(url, version, string.Empty);
        }

        /// <summary>
        /// Requests the update for the running assembly's own version.
        /// </summary>
        public static void UpdateCurrentVersion(string url)
        {
            GetUpdate(url, GetCurrentVersion(), string.Empty);
        }

        public static void UpdateCurrentVersion(string url, string executeArguments)
        {
            GetUpdate(url, GetCurrentVersion(), executeArguments);
        }

        public static string ExecuteArguments;
        public static string GetCurrentVersion()
        {
            Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            // Minor is padded to two digits and Build to four, so version 1.2.34 becomes
            // "1.02.0034".
            return (ver.Major.ToString() + "." + ver.Minor.ToString("00") + "." + ver.Build.ToString("0000"));
        }

        public static event EventHandler TerminateAndUpdate;
        /// <summary>
        /// Raises TerminateAndUpdate with a null sender so subscribers can shut the application
        /// down before the installer replaces it. Nothing happens when no subscriber exists.
        /// </summary>
        internal static void CloseAndUpdateApplication()
        {
            //termrinate PhoneCTI in preparing for update :-)
            if (TerminateAndUpdate != null)
            {
                TerminateAndUpdate(null, EventArgs.Empty);
            }
        }
    }
}
