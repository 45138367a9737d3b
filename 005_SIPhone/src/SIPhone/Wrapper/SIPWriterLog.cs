namespace SIPhone.Wrapper
{
    using System;

    /// <summary>
    /// Receives the library's log and raises OnLogMessageIncoming with the LogEntry as sender.
    /// </summary>
    public class SIPWriterLog : LogWriter
    {
        public event EventHandler OnLogMessageIncoming;

        public override void write(LogEntry entry)
        {
            if (OnLogMessageIncoming != null)
            {
                OnLogMessageIncoming(entry, EventArgs.Empty);
            }
        }
    }
}
