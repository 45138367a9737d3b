using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Connections.TCPIP.Error
{
    /// <summary>
    /// Timeout error for the socket layer; always carries Status.TimeoutError, so callers can test
    /// for ITimeoutError instead of reading the status.
    /// </summary>
    class SocketTimeoutError : SocketError, ITimeoutError
    {
        internal SocketTimeoutError(string message) : base(Status.TimeoutError, message)
        {
        }
    }
}
