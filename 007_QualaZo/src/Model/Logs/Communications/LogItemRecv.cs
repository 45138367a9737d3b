/*
 * Log entry for received communication data whose Type getter does not return the stored value but
 * computes it with CheckLogItemType, while the setter still stores into the base.
 */
using System;

namespace QualaZo.Model.Logs.Communications
{
    class LogItemRecv:LogItem
    {
        public LogItemRecv(string msg)
            : base(msg)
        {
        }

        public override LogItemType Type
        {
            get
            {
                return this.CheckLogItemType();
            }
            set
            {
                base.Type = value;
            }
        }

    }
}
