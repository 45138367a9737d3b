using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Connections.TCPIP.Error
{
    /// <summary>
    /// Timeout error for the socket layer; always carries the socket code TimedOut, so callers can
    /// test for ITimeoutError instead of reading the code.
    /// </summary>
    class SocketTimeoutError : SocketError, ITimeoutError
    {
        internal SocketTimeoutError(string message) : base((int)System.Net.Sockets.SocketError.TimedOut, message)
        {
        }
    }
}
