using System;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Model.ModelApi {
    /// <summary>
    /// Handler for sucessfull connection
    /// </summary>
    /// <param name="host">Own hostname</param>
    /// <param name="port">Own port number</param>
    public delegate void ConnectHandler(string host, int port);
    /// <summary>
    /// Handler for sucessfull disconection
    /// </summary>
    public delegate void DisconnectHandler();
    /// <summary>
    /// Handler for readed buffer
    /// </summary>
    /// <param name="buff">Readed buffer</param>
    /// <param name="size">Size of readed buffer</param>
    public delegate void ReadHandler(byte[] buff, int size);
    /// <summary>
    /// Handler for connection errors
    /// </summary>
    /// <param name="connectionError">Error type and detailed description</param>
    public delegate void ErrorHandler(IConnectionsError connectionError);
    /// <summary>
    /// Handler for log message
    /// </summary>
    /// <param name="message">log message</param>
    public delegate void LogHandler(string message);

    /// <summary>
    /// Interface for connection to CTI
    /// </summary>
    public interface IConnection : IDisposable {
        /// <summary>
        /// Establish connection
        /// </summary>
        /// <returns>Is success</returns>
        bool Connect();
        /// <summary>
        /// Disconnect
        /// </summary>
        /// <returns>Is success</returns>
        bool Disconnect();
        /// <summary>
        /// Connection status
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Sending a buffer
        /// </summary>
        /// <param name="buff">Sended buffer</param>
        /// <returns> Is success</returns>
        bool Send(byte[] buff);

        /// <summary>
        /// Sends a text message as one frame.
        /// </summary>
        void SendFrame(string message);

        /// <summary>
        /// Occurs when connection has been established
        /// </summary>
        event ConnectHandler onConnected;
        /// <summary>
        /// Occurs when connection has been lost
        /// </summary>
        event DisconnectHandler onDisconnected;
        /// <summary>
        /// Occurs when buffer has been readed from tcp
        /// </summary>
        event ReadHandler onRead;
        /// <summary>
        /// Occurs when any connection error has been detected
        /// </summary>
        event ErrorHandler onError;
        /// <summary>
        /// Occurs when any debug message appear
        /// </summary>
        event LogHandler onLog;
    }
}
