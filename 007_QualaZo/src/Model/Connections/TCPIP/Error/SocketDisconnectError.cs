/*
 * A socket error tagged with IDisconnectError; code and message pass unchanged to the SocketError
 * constructor.
 */
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.Connections.TCPIP.Error
{
    internal class SocketDisconnectError : SocketError, IDisconnectError
    {
        internal SocketDisconnectError(int code, string message)
            : base(code, message)
        {
        }
    }
}
