/*
 * Sends a watchdog test frame over a connection on a repeating timer. The constructor stores the
 * connection and builds the timer, so SendTimeOutFrame only works on a constructed instance. On
 * each Elapsed tick, OnSendFrame is raised with a marker text and then the ASCII bytes of the test
 * frame are sent. StopTimeOutFrame disposes the timer.
 */
using System;
using System.Text;
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using System.Timers;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    class LinkServiceFrameWriter : ILinkServiceFrameWriter 
    {
        #region Members
        private IConnection connection = null;
        private const byte linkServiceFrameType = 0x00;
        private const byte TIMEOUT_MARKER = 0x74;
        /// <summary>
        /// Formats to
        /// "&lt;XCTIP&gt;&lt;Stream&gt;&lt;WDTest&gt;&lt;/WDTest&gt;&lt;/Stream&gt;&lt;/XCTIP&gt;",
        /// with each name nested inside the one before it.
        /// </summary>
        private string wdTestFrame = string.Format ("<{0}><{1}><{2}></{2}></{1}></{0}>",
                                                     "XCTIP","Stream","WDTest");

        public Timer wdTestTimer;
        #endregion

               
        private void SendTimeOutFrame_Callback (object sender, ElapsedEventArgs e)
        {
            // Observers are told before the bytes go out, so a failing Send still leaves a logged
            // attempt.
            FireOnSendFrame ("<!--WDTest frame ... send-->");                       
            connection.Send (System.Text.Encoding.ASCII.GetBytes (wdTestFrame));
        }

        /// <summary>
        /// send time out frame     
        /// </summary>
        public void SendTimeOutFrame ()
        {            
            wdTestTimer.Start ();
        }

        public void StopTimeOutFrame ()
        {
            if (wdTestTimer != null)
            {
                // Disposing stops the timer for good, so starting it again with SendTimeOutFrame
                // would throw ObjectDisposedException.
                wdTestTimer.Dispose ();
            }
        }

        #region Constructors
        public LinkServiceFrameWriter (IConnection conn, ushort wdTestPeriod)
        {
            if (conn != null)
            {
                connection = conn;
                // The interval is in milliseconds, so the ushort caps the period at 65535 ms.
                // AutoReset defaults to true, so the frame repeats until disposal.
                wdTestTimer = new Timer (wdTestPeriod);
                wdTestTimer.Elapsed += new ElapsedEventHandler (SendTimeOutFrame_Callback);

            }
            else
            {
                throw new ArgumentNullException ();
            }
        }
        #endregion

        #region Private Members
        private void FireOnSendFrame(string frame)
        {
            // Without this check, raising the event with no subscribers would throw
            // NullReferenceException.
            if (OnSendFrame != null)
            {
                OnSendFrame(this, new DataEventArgs<string>(frame));
            }
        }
        #endregion

        public event EventHandler<DataEventArgs<string>> OnSendFrame;
    }
}
