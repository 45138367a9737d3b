using System;
using QualaZo.Model.Connections.TCPIP;


namespace QualaZo.Model.ModelApi
{
    /// <summary>
    /// This classs is responsible for instantiating appropriate connection class
    /// </summary>
    class ConnectionsFactory
    {
        /// <summary>
        /// Always returns a TCP socket; the caller gets it straight from the TCPSocket constructor.
        /// </summary>
        public static  IConnection CreateConnection(String hostName, int port)
        {
            return new TCPSocket(hostName, port);
        }
    }
}
