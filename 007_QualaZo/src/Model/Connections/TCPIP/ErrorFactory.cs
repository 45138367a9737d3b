/*
 * Builds the typed socket error objects used by the TCP/IP connection code, with one static method
 * per failure kind: connect, disconnect, read, write and timeout. Each method passes its arguments
 * straight to the matching constructor and returns a new instance on every call.
 */
using QualaZo.Model.Connections.TCPIP.Error;

namespace QualaZo.Model.Connections.TCPIP
{
    class ErrorFactory
    {
        //-------------------------------------------------------------
        internal static SocketConnectError MakeConnectError(int code, string message)
        {
            return new SocketConnectError(code, message);
        }
        //-------------------------------------------------------------
        internal static SocketDisconnectError MakeDisconnectError(int code, string message)
        {
            return new SocketDisconnectError(code, message);
        }
        //-------------------------------------------------------------
        internal static SocketReadError MakeReadError(int code, string message)
        {
            return new SocketReadError(code, message);
        }
        //-------------------------------------------------------------
        internal static SocketWriteError MakeWriteError(int code, string message)
        {
            return new SocketWriteError(code, message);
        }
        //-------------------------------------------------------------
        internal static SocketTimeoutError MakeTimeoutError(string message)
        {
            // Unlike the other kinds, a timeout error is built from a message alone, with no
            // numeric code.
            return new SocketTimeoutError(message);
        }
    }
}
