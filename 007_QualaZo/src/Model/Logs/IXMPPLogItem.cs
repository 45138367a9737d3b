/*
 * XMPP log entry with a message, a timestamp and a settable type that marks it as read, write or
 * system.
 */
using System;

namespace QualaZo.Model.Logs {
    public enum XMPPLogItemType {
        XMPPRead,
        XMPPWrite,
        XMPPSystem,
    }

    public interface IXMPPLogItem {
        string Message { get; }
        DateTime Date { get; }

        XMPPLogItemType Type { get; set; }
    }
}
