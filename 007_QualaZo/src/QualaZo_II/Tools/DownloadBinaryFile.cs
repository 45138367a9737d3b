using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace QualaZo.QualaZo_II.Tools
{
    /// <summary>
    /// Downloads the update installer into a folder (GetPhoneCTIUpdate) and checks that a server
    /// answers at an address (TCPSocket before connecting, RecordingsCollection before reading).
    /// </summary>
    public static class DownloadBinaryFile
    {
        /// <summary>
        /// Client of the current download; Init makes a new one, so handlers hooked on an older
        /// one hear nothing more.
        /// </summary>
        public static WebClient DownloadWebClient { get; private set; }

        /// <summary>
        /// Name, without folder, of the last file saved; the server names it (Content-Disposition).
        /// </summary>
        public static string Filename { get; private set; }

        /// <summary>
        /// True when a file was saved; false when the server sent none or the download failed.
        /// </summary>
        public static event EventHandler<DataEventArgs<bool>> DownloadDataResult;

        /// <summary>
        /// Raised instead of DownloadDataResult(true) when the file was already in the folder (an
        /// update downloaded earlier and waiting) and someone listens.
        /// </summary>
        public static event EventHandler AskBeforeInstall;

        public static void Init()
        {
            DownloadWebClient = new WebClient();
            DownloadWebClient.DownloadDataCompleted += DownloadWebClient_DownloadDataCompleted;
        }

        /// <summary>
        /// Starts the download; the file is saved in folder when the server names it with the
        /// extension ext. The result comes through DownloadDataResult or AskBeforeInstall.
        /// </summary>
        public static void DownloadBinaryFileFromURL(string url, string folder, string ext)
        {
            if (DownloadWebClient == null)
                Init();
            DownloadWebClient.DownloadDataAsync(new Uri(url), new string[] { folder, ext });
        }

        private static void DownloadWebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            bool saved = false;
            bool waiting = false;
            try
            {
                string[] target = (string[])e.UserState;
                if (e.Error == null && !e.Cancelled && e.Result.Length > 0)
                {
                    string disposition = ((WebClient)sender).ResponseHeaders["Content-Disposition"];
                    string name = disposition == null ? null : Path.GetFileName(new System.Net.Mime.ContentDisposition(disposition).FileName);
                    if (!string.IsNullOrEmpty(name) && name.EndsWith(target[1], StringComparison.OrdinalIgnoreCase))
                    {
                        string path = Path.Combine(target[0], name);
                        waiting = File.Exists(path);
                        File.WriteAllBytes(path, e.Result);
                        Filename = name;
                        saved = true;
                    }
                }
            }
            catch
            {
                saved = false;
            }

            EventHandler ask = AskBeforeInstall;
            if (saved && waiting && ask != null)
                ask(null, EventArgs.Empty);
            else if (DownloadDataResult != null)
                DownloadDataResult(null, new DataEventArgs<bool>(saved));
        }

        /// <summary>
        /// True when a server accepts a connection at the address's host and port within timeout
        /// milliseconds.
        /// </summary>
        public static bool CheckURLExists(string url, int timeout)
        {
            try
            {
                Uri uri = new Uri(url);
                using (TcpClient client = new TcpClient())
                {
                    IAsyncResult ar = client.BeginConnect(uri.Host, uri.Port, null, null);
                    if (!ar.AsyncWaitHandle.WaitOne(timeout))
                        return false;
                    client.EndConnect(ar);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
