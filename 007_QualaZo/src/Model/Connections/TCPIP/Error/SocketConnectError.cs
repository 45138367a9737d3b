/*
 * Represents a socket error that happens while connecting, exposed through the connect-error
 * interfaces; the code and message are passed to the base class.
 */
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Connections.TCPIP.Error
{
    internal class SocketConnectError : SocketError, IConnectError, IConnectionsError, IError
    {
        internal SocketConnectError(int code, string message) : base(code, message)
        {
        }    
    }
}
