/*
 * Reads watchdog frames from a connection. Each onRead block is appended to a memory stream, and
 * the unread part of the stream is then taken in chunks of up to 250 bytes. Spaces and CRLF are
 * stripped from each chunk before its text is added to a buffer. When the buffer holds the WDOk
 * frame, it is cleared and OnTimeOutFrameReceived is raised. After the stream is fully read, it is
 * replaced with a new, empty one.
 */
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using System;
using System.IO;
using System.Text;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Datagram reader for data frames without datagram header
    /// procedure is synchrone
    /// </summary>
    internal class LinkServiceFrameReader : ILinkServiceFrameReader
    {
        
        public const short TYP_LINKSERVICE = 0x0;
        /// <summary>
        /// Initial stream capacity; divided by 20, it also sets the chunk size of 250 bytes.
        /// </summary>
        const int MEM_STREAM_SIZE = 5000;
        const byte TIMEOUT_MARKER = (byte)'t';
        /// <summary>
        /// Written without spaces because incoming text has its spaces stripped before it is
        /// compared with this frame.
        /// </summary>
        public const string wdOkFrame = @"<XCTIP><Stream><WDOk></WDOk></Stream></XCTIP>";
        private EventHandler timeOutFrameReceived;

        public event EventHandler OnTimeOutFrameReceived
        {
            add
            {
                EventHandler initial;
                EventHandler combined;
                // Lock-free update: if another thread changes the delegate between the read and
                // the swap, CompareExchange fails and the loop retries with the current value.
                do
                {
                    initial = timeOutFrameReceived;
                    combined = (EventHandler)Delegate.Combine(initial, value);
                } while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref timeOutFrameReceived, combined, initial) != initial);
            }
            remove
            {
                EventHandler initial;
                EventHandler reduced;
                do
                {
                    initial = timeOutFrameReceived;
                    reduced = (EventHandler)Delegate.Remove(initial, value);
                } while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref timeOutFrameReceived, reduced, initial) != initial);
            }
        }

        private IConnection connection = null;
        private MemoryStream stream = new MemoryStream(MEM_STREAM_SIZE);
        private StringBuilder xmlParts = new StringBuilder(200);

        public LinkServiceFrameReader(IConnection connection)
        {            
            if (connection != null)
            {
                this.connection = connection;
                this.connection.onRead += new ReadHandler(DoOnRead);
            }
            else
                throw new ArgumentNullException();
        }
        
        private void DoOnRead(byte[] buff, int size)
        {
            if (stream != null)
            {
                // The read position is restored after appending, so the next read starts at the
                // first byte not yet read, not at the new data.
                long pos = stream.Position;
                stream.Seek(0, SeekOrigin.End);
                stream.Write(buff, 0, size);
                stream.Seek(pos, SeekOrigin.Begin);

                this.ReadStream();
            }
        }

        #region Procedures
        private void ReadStream()
        {
            try
            {
                // For example, 600 pending bytes are read as 250, 250 and 100 bytes across three
                // nested calls.
                int cnt = (int)Math.Min((long)MEM_STREAM_SIZE / 20, stream.Length - stream.Position);
                byte[] buff = new byte [cnt];
                stream.Read(buff, 0, cnt);

                xmlParts.Append(Encoding.ASCII.GetString(buff).Replace(" ", "").Replace("\r\n", ""));
                if (xmlParts.IndexOf(wdOkFrame) > -1)
                {
                    // Cleared after a match so the same frame is not reported again on the next
                    // chunk.
                    xmlParts.Remove(0, xmlParts.Length);

                    DoOnTimeOutFrame();
                }

                if (stream.Position < stream.Length)
                {
                    this.ReadStream();
                    // After a multi-chunk read, any leftover text is dropped. Partial text carries
                    // over to the next onRead only when the whole read fit in one chunk.
                    xmlParts.Remove(0, xmlParts.Length);
                }
                else
                {                   
                    stream.Close();
                    stream = new MemoryStream(MEM_STREAM_SIZE);
                }
            }
            catch (Exception e)
            {
                throw new Exception("LinkServiceFrameReader.ReadStream: " + e.Message);
            }
        }

        private void DoOnTimeOutFrame()
        {
            // Copied to a local first so an unsubscribe between the null check and the call cannot
            // leave a null delegate to invoke.
            var hlp = this.timeOutFrameReceived;
            if (hlp != null)            
                hlp.Invoke(this, EventArgs.Empty);            
        }
        #endregion
    }
}
