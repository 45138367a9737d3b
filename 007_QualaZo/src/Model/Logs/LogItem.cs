/*
 * Holds one log message stamped with the local time when it is created, prints it with a time
 * prefix, and sorts it into a stream type by looking for tag pairs in its text. CheckLogItemType
 * only returns the type it finds, so a caller that wants the result kept must assign it to Type.
 */
using System;
using System.Linq;

namespace QualaZo.Model.Logs
{
    internal class LogItem : ILogItem
    {
        string message;
        DateTime date;
        LogItemType type;

        /// <summary>
        /// Only the message and the timestamp are set here, so Type keeps the enum's default value
        /// until something assigns it.
        /// </summary>
        public LogItem(string message)
        {
            this.message = message;
            this.date = DateTime.Now;
        }
        public override string ToString()
        {
            // The prefix uses a 12-hour clock with hundredths of a second, so 14:05:09.37 prints
            // as [02:05:09.37].
            return date.ToString("[hh:mm:ss.ff]") + " " + Message;
        }

        public string Message => message;

        public DateTime Date => date;

        public virtual LogItemType Type { get => type; set => type = value; }

        /// <summary>
        /// Matching ignores case and needs both the opening and the closing tag, so
        /// &lt;SMS&gt;hi&lt;/sms&gt; gives SMSStream while &lt;sms&gt; alone gives Another.
        /// </summary>
        public LogItemType CheckLogItemType()
        {
            LogItemType tempType = LogItemType.Another;
            // The checks run in this order, so a message holding both a calls tag pair and an sms
            // tag pair comes out as CallsStream.
            if (Message.ToLower().Contains("<calls>") && Message.ToLower().Contains("</calls>") ||
                Message.ToLower().Contains("<pick>") && Message.ToLower().Contains("</pick>") ||
                Message.ToLower().Contains("<hook>") && Message.ToLower().Contains("</hook>"))
            {
                tempType = LogItemType.CallsStream;
            }
            else if ( Message.ToLower().Contains("<sms>") && Message.ToLower().Contains("</sms>") )
            {
                tempType = LogItemType.SMSStream;
            }
            else if (Message.ToLower().Contains("<status>") && Message.ToLower().Contains("</status>"))
            {
                tempType = LogItemType.StatusStream;
            }
            else if (Message.ToLower().Contains("<sync>") && Message.ToLower().Contains("</sync>"))
            {
                tempType = LogItemType.SyncStream;
            }
            else if (Message.ToLower().Contains("<service>") && Message.ToLower().Contains("</service>"))
            {
                tempType = LogItemType.ServiceStream;
            }
            return tempType;
        }
    }
}
