/*
 * Log entry for a sent message: reading Type always computes it with CheckLogItemType, while
 * assigning Type still stores through the base setter.
 */
using System;

namespace QualaZo.Model.Logs.Communications
{
    internal class LogItemSend : LogItem
    {
        public LogItemSend(string msg) : base(msg)
        {
        }

        public override LogItemType Type
        {
            get
            {
                return CheckLogItemType();
            }
            set
            {
                base.Type = value;
            }
        }
    }
}
