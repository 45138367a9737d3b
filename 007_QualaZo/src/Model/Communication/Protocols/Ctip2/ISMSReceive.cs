/*
 * Read-only view of one received SMS: its number, whether that number is internal or external,
 * normal or flash type, text, receive time, and buffered and system flags.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    public interface ISMSReceive {
        string SMSId { get; }
        DateTime RecvTime { get; }
        string Number { get; }
        ETypeSMSNumber Type { get; }
        ETypeOfSMS TypeSMS { get; }
        string Text { get; }
        bool Buffered { get; }
        bool IsSystem { get; }

    }
}
