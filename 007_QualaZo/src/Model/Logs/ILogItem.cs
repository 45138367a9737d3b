/*
 * Log entry contract with a message, a timestamp and a settable LogItemType naming its stream,
 * with Another covering anything else.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;

namespace QualaZo.Model.Logs {
    public enum LogItemType {
        CallsStream,
        SyncStream,
        StatusStream,
        SMSStream,
        ServiceStream,
        Another,
    }

    public interface ILogItem {
        string Message { get;}
        DateTime Date{ get; }

        LogItemType Type { get; set; }
    }
}
