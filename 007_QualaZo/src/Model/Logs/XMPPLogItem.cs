/*
 * A log entry that stamps a message with the local time it was created and renders it as a
 * timestamped line.
 */
using System;

namespace QualaZo.Model.Logs {
    class XMPPLogItem : IXMPPLogItem
    {
        private string message;
        private System.DateTime date;
        public XMPPLogItem(string message) { 
            this.message = message;
            date = DateTime.Now;
        }
        public override string ToString()
        {
            // "hh" is a 12-hour clock with no AM/PM marker and "ff" gives hundredths of a second,
            // so 13:05:07.42 prints as [01:05:07.42].
            return date.ToString("[hh:mm:ss.ff]") +" " + Message;
        }

        public string Message { get{ return message; } }
        public DateTime Date { get { return date; } }

        public virtual XMPPLogItemType Type { get; set; }
    }
}
