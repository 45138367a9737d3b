/*
 * Delegates for telephone protocol errors given by an int code, for parameterless notices, and for
 * log and licence items, both of which take an ILogItem.
 */
using QualaZo.Model.Logs;

namespace QualaZo.Model.ModelApi {
    public delegate void ProtocolTelephoneErrorHandler(int code);
    public delegate void NoParamsHandler();
    public delegate void LogProtocolHandler(ILogItem item);
    public delegate void LicProtocolHandler(ILogItem item);
}
