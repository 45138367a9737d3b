/*
 * Wraps a TcpClient as an IConnection that connects to a host and port, reads on a dedicated
 * thread and writes asynchronously, reporting through the onConnected, onDisconnected, onRead and
 * onError events. Connect checks that the host answers an HTTP URL, opens the socket within 4000
 * ms, takes its stream and starts ReceiveIdle. Data, read and write errors and disconnects found
 * on background threads go through three MainThreadInvoker bridges, whose MsgReceived handlers
 * raise the public events. Errors met on the calling thread raise onError directly. Disconnect and
 * Dispose signal the receive thread to stop and wait for it before closing the stream.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.ComponentModel;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi;
using QualaZo.Main;

namespace QualaZo.Model.Connections.TCPIP
{
    /// <summary>
    /// Implements socket functionality.
    /// It is supplied with external implementation for brigding access in thread context.
    /// </summary>
    internal class TCPSocket : IConnection, IDisposable
    {
        #region CTI PHONE MODEL API

        public event ConnectHandler onConnected;
        public event DisconnectHandler onDisconnected;
        public event ReadHandler onRead;
        public event ErrorHandler onError;
        public event LogHandler onLog;

        /// <summary>
        /// Runs ReceiveIdle; created by Connect, stopped and cleared by DestroyReceiveThread.
        /// </summary>
        private Thread receiveThread;

        private void DoOnConnected(string host, int port)
        {
            if (onConnected != null)
            {
                onConnected(host, port);
            }
        }

        private void DoOnDisconnected()
        {
            if (onDisconnected != null)
            {
                onDisconnected();
            }
        }

        /// <summary>
        /// Raises onRead with the buffer and count unchanged; SendFrame also calls it.
        /// </summary>
        private void ReadBytes(Byte[] buff, int size)
        {
            string readStream = ASCIIEncoding.ASCII.GetString(buff);

            if (onRead != null)
            {
                onRead(buff, size);
            }
        }

        private void DoOnRead(Byte[] buff, int size)
        {
            ReadBytes(buff, size);
        }

        private void DoOnError(Error.SocketError connectionError)
        {
            if (onError != null)
            {
                onError(connectionError);
            }
        }

        private void DoOnLog(string message)
        {
            if (onLog != null)
            {
                onLog(message);
            }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Background code hands data, errors and disconnects to these bridges; CleanUp disposes
        /// and nulls them, which the CallBridged helpers check for.
        /// </summary>
        private MainThreadInvoker<InterThreadDataParam> receiverBridge = null;
        private MainThreadInvoker<InterThreadErrorParam> errorBridge = null;
        private MainThreadInvoker<InterThreadDisconnectParam> disconnectBridge = null;

        private TcpClient socket = null;
        private NetworkStream netStream = null;

        private string hostNameIP = "localhost";
        private int portIP = 6000;

        private bool disposed = false;

        private BackgroundWorker readWorker = new BackgroundWorker();

        /// <summary>
        /// terminateSignal asks ReceiveIdle to stop and is also set by a read callback on end of
        /// stream or error; terminatedSignal is set by ReceiveIdle as it exits, so
        /// DestroyReceiveThread can wait for it.
        /// </summary>
        private System.Threading.ManualResetEvent terminateSignal = new System.Threading.ManualResetEvent(false);
        private System.Threading.ManualResetEvent terminatedSignal = new ManualResetEvent(false);

        /// <summary>
        /// readSignal is set when a read callback finishes, letting the loop issue the next read;
        /// allDone is set when the async connect in TryConnect completes.
        /// </summary>
        private System.Threading.ManualResetEvent readSignal = new System.Threading.ManualResetEvent(false);
        private System.Threading.ManualResetEvent allDone = new ManualResetEvent(false);

        #endregion

        #region Constructor and Destructor

        public TCPSocket(string hostName, int port)
        {
            // Connect closes this client and makes a new one for each attempt.
            socket = new TcpClient();

            hostNameIP = hostName;
            portIP = port;

            receiverBridge = new MainThreadInvoker<InterThreadDataParam>();
            receiverBridge.MsgReceived += new EventHandler<InterThreadDataParam>(BridgeMsgReceived);

            errorBridge = new MainThreadInvoker<InterThreadErrorParam>();
            errorBridge.MsgReceived += new EventHandler<InterThreadErrorParam>(BridgeMsgError);

            disconnectBridge = new MainThreadInvoker<InterThreadDisconnectParam>();
            disconnectBridge.MsgReceived += new EventHandler<InterThreadDisconnectParam>(BridgeMsgDisconnect);

            CLogger.WriteLog(ELogLevel.DEBUG, "TCPSocket tcp socket created");
        }

        ~TCPSocket()
        {
            CleanUp(false);
        }

        #endregion

        #region Bridging from another thread to main thread

        /// <summary>
        /// Each bridge handler turns a bridged message back into the matching public event; onRead
        /// receives e.Data and its length.
        /// </summary>
        private void BridgeMsgReceived(object sender, InterThreadDataParam e)
        {
            DoOnRead(e.Data, e.Data.Length);
        }

        private void BridgeMsgError(object sender, InterThreadErrorParam e)
        {
            DoOnError(e.Data);
        }

        private void BridgeMsgDisconnect(object sender, InterThreadDisconnectParam e)
        {
            DoOnDisconnected();
        }

        private void CallBridgedError(Error.SocketError error)
        {
            if (errorBridge != null)
            {
                errorBridge.HandleMsg(new InterThreadErrorParam(error));
            }
        }

        private void CallBridgedDisconnected(InterThreadDisconnectParam arg)
        {
            if (disconnectBridge != null)
            {
                disconnectBridge.HandleMsg(arg);
            }
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            CleanUp(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disconnect and the closes run on both the Dispose and finalizer paths, but the bridges
        /// are disposed only when disposing. A repeat call only logs.
        /// </summary>
        private void CleanUp(bool disposing)
        {
            CLogger.WriteLog(ELogLevel.DEBUG, "TCPSocket cleanup engaged");

            if (!disposed)
            {
                CLogger.WriteLog(ELogLevel.DEBUG, String.Format("TCPSocket disposing ({0})", disposing));

                Disconnect();

                if (netStream != null)
                {
                    netStream.Close();
                }

                if (socket != null)
                {
                    socket.Close();
                }

                if (disposing)
                {
                    if (netStream != null)
                    {
                        netStream.Dispose();
                    }
                    if (receiverBridge != null)
                    {
                        receiverBridge.Dispose();
                        receiverBridge = null;
                    }

                    if (errorBridge != null)
                    {
                        errorBridge.Dispose();
                        errorBridge = null;
                    }

                    if (disconnectBridge != null)
                    {
                        disconnectBridge.Dispose();
                        disconnectBridge = null;
                    }
                }
            }

            disposed = true;
            CLogger.WriteLog(ELogLevel.DEBUG, "TCPSocket disposed");
        }

        #endregion

        #region IConection Interface

        /// <summary>
        /// Continuously waits for a message through status checks
        /// </summary>
        private void ReceiveIdle()
        {
            // One state object, and so one 1024-byte buffer, serves every read of this loop; its
            // terminate flag tells a callback arriving after the stop to skip EndRead.
            StateObject stateObj = new StateObject();
            stateObj.workStream = netStream;
            stateObj.terminate = false;
            bool doTerminate = false;

            terminatedSignal.Reset();
            // WaitAny returns the lowest signalled index, so a stop request (0) wins over a
            // finished read (1) when both are set.
            WaitHandle[] terminators = new WaitHandle[2] { terminateSignal, readSignal };

            try
            {
                while (!doTerminate)
                {
                    // 50 ms pause before each round; it also limits how fast the loop spins while
                    // netStream is null.
                    Thread.Sleep(50);

                    try
                    {
                        if (netStream != null)
                        {
                            if (netStream.CanRead)
                            {
                                // Reset before BeginRead so the wait below ends only on this
                                // read's callback or a stop. The next read starts only after that,
                                // so reads on the shared buffer don't overlap.
                                readSignal.Reset();

                                netStream.BeginRead(stateObj.buffer, 0, StateObject.BufferSize, DoOnReadCallBack, stateObj);
                            }

                            int terminatorId = WaitHandle.WaitAny(terminators);
                            if (terminatorId == 0)
                            {
                                stateObj.terminate = true;
                                doTerminate = true;
                            }
                        }
                    }
                    catch (System.IO.IOException exIO)
                    {
                        // Mostly network errors
                        CLogger.WriteLog(ELogLevel.ERROR, String.Format("TCPSocket io exception", exIO.ToString()));
                        // Reported through the bridge because this runs on the receive thread.
                        CallBridgedError(ErrorFactory.MakeReadError(0, exIO.Message));
                        doTerminate = true;
                    }
                    catch (Exception ex)
                    {
                        CLogger.WriteLog(ELogLevel.ERROR, String.Format("TCPSocket object disposed exception", ex.ToString()));
                        CallBridgedError(ErrorFactory.MakeReadError(0, ex.Message));
                        doTerminate = true;
                    }
                }
            }
            finally
            {
                try
                {
                    // A disconnect is reported only while the socket still reads as connected; the
                    // empty catches keep a failure here from skipping terminatedSignal.
                    try
                    {
                        if (Connected)
                        {
                            CallBridgedDisconnected(new InterThreadDisconnectParam());
                        }
                    }
                    catch { }
                }
                finally
                {
                    try
                    {
                        // Set on every exit, so DestroyReceiveThread need not wait its full 30
                        // seconds.
                        terminatedSignal.Set();
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Called when there is information available on the stream to be read
        /// </summary>
        /// <param name="param"></param>
        private void DoOnReadCallBack(IAsyncResult param)
        {
            int bytesWritten = 0;

            try
            {
                StateObject stateObj = param.AsyncState as StateObject;

                // After a stop, or if the stream can't read, EndRead is skipped and only
                // readSignal is set.
                if (stateObj.workStream.CanRead && !stateObj.terminate)
                {
                    bytesWritten = stateObj.workStream.EndRead(param);

                    // Zero bytes from EndRead is a closed connection; nothing is forwarded and
                    // terminateSignal is set so the loop ends and reports the disconnect.
                    if (bytesWritten > 0)
                    {
                        InterThreadDataParam tdParam = new InterThreadDataParam(stateObj.buffer, bytesWritten);
                        receiverBridge.HandleMsg(tdParam);
                    }
                    else
                    {
                        terminateSignal.Set();
                    }
                }

                // Set on every path without an exception, including end of stream, so the loop's
                // WaitAny returns.
                readSignal.Set();
            }
            catch (Exception ex)
            {
                CLogger.WriteLog(ELogLevel.ERROR, String.Format("TCPSocket object disposed exception", ex.ToString()));
                CallBridgedError(ErrorFactory.MakeReadError(0, ex.Message));
                // On a failure readSignal isn't set; terminateSignal ends the loop instead.
                terminateSignal.Set();
            }
        }

        private void CreateReceiveThread()
        {
            // Reset first, since DestroyReceiveThread leaves it set after an earlier connection.
            terminateSignal.Reset();
            receiveThread = new Thread(new ThreadStart(ReceiveIdle));
            receiveThread.Name = "TCPReciveThread";
            receiveThread.Start();
        }

        private void DestroyReceiveThread()
        {
            // Set even when no thread exists; CreateReceiveThread resets it before the next start.
            terminateSignal.Set();

            if (receiveThread != null)
            {
                // Waits up to 30 s for ReceiveIdle to signal its exit, then up to 3 s for the
                // thread to end before aborting it.
                terminatedSignal.WaitOne(30 * 1000);
                if (!receiveThread.Join(3000))
                    receiveThread.Abort();
                receiveThread = null;
            }
        }

        /// <summary>
        /// Connects to SP server
        /// </summary>
        public bool Connect()
        {
            bool b = false;
            try
            {
                // CheckURLExists is called on an http URL built from host and port, with 120 as
                // its second argument. A false result throws, and the general catch turns that
                // into a connect error.
                if (!DownloadBinaryFile.CheckURLExists("http://" + hostNameIP + ":" + portIP.ToString() + "/", 120))
                {
                    throw new Exception(Galrolia.Localization.I18N._("No connection with Galrolia host server.\nPlease check Internet connection and enter correct IP address."));
                }

                if (socket != null)
                {
                    socket.Close();
                }
                // A fresh TcpClient for each attempt, since a closed one can't connect again.
                socket = new TcpClient();
                TryConnect(socket, hostNameIP, portIP, 4000);

                netStream = socket.GetStream();
                netStream.Flush();

                // The receive thread starts only after netStream is set, because ReceiveIdle reads
                // it.
                CreateReceiveThread();

                // Raised directly on the calling thread, not through a bridge.
                DoOnConnected(hostNameIP, portIP);
                b = true;
            }
            catch (SocketException sockEx)
            {
                CLogger.WriteLog(ELogLevel.ERROR, String.Format("TCPSocket connect error SocketException"));

                // Connect errors raise onError directly and make the method return false.
                DoOnError(ErrorFactory.MakeConnectError(sockEx.ErrorCode, sockEx.Message));
                b = false;
            }
            catch (Exception ex)
            {
                CLogger.WriteLog(ELogLevel.ERROR, "TCPSocket connect error Exception");

                DoOnError(ErrorFactory.MakeConnectError(0, ex.Message));
                b = false;
            }

            if (!b)
            {
                ActivateReconnect();
            }

            return b;
        }

        private void ActivateReconnect()
        {
        }

        /// <summary>
        /// Disconnects socket from SP server. Closes the underlying IO stream
        /// </summary>
        /// <returns>
        /// Returns wheather the operation was successful
        /// </returns>
        public bool Disconnect()
        {
            bool b = false;
            try
            {
                // The receive thread is asked to stop and waited for before the stream is closed.
                DestroyReceiveThread();

                if (netStream != null)
                {
                    netStream.Close();
                }

                b = true;
            }
            catch (SocketException sockEx)
            {
                CLogger.WriteLog(ELogLevel.ERROR, "TCPSocket disconnect error SocketException");

                DoOnError(ErrorFactory.MakeDisconnectError(sockEx.ErrorCode, sockEx.Message));
            }
            catch (Exception ex)
            {
                CLogger.WriteLog(ELogLevel.ERROR, "TCPSocket disconnect error Exception");

                DoOnError(ErrorFactory.MakeDisconnectError(0, ex.Message));
            }
            finally
            {
                // A disconnect is reported only while the socket still reads as connected.
                if (Connected)
                {
                    CallBridgedDisconnected(new InterThreadDisconnectParam());
                }
            }

            return b;
        }

        public bool Send(byte[] buff)
        {
            bool b = false;

            // When not connected, returns false and raises nothing.
            if (Connected)
            {
                try
                {
                    // True means only that the write started; a failure at completion reaches
                    // onError later through DoOnWriteCallback and the error bridge.
                    netStream.BeginWrite(buff, 0, buff.Length, DoOnWriteCallback, netStream);
                    b = true;
                }
                catch (Exception ex)
                {
                    CLogger.WriteLog(ELogLevel.ERROR, "TCPSocket send error");

                    DoOnError(ErrorFactory.MakeWriteError(0, ex.Message));
                }
            }

            return b;
        }

        private void DoOnWriteCallback(IAsyncResult result)
        {
            try
            {
                NetworkStream dataWriteStream = result.AsyncState as NetworkStream;

                if (dataWriteStream != null)
                {
                    dataWriteStream.EndWrite(result);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    CLogger.WriteLog(ELogLevel.ERROR, "TCPSocket write callback error");

                    // Write completion failures are reported as disconnect errors through the
                    // bridge, since this runs on a pool thread.
                    CallBridgedError(ErrorFactory.MakeDisconnectError(0, ex.Message));
                }
                catch
                {
                    CLogger.WriteLog(ELogLevel.ERROR, "TCPSocket write callback catch error");

                    CallBridgedError(ErrorFactory.MakeDisconnectError(0, ex.Message));
                }
            }
        }

        /// <summary>
        /// Check based on last operation
        /// </summary>
        public bool Connected
        {
            get
            {
                // Socket.Connected gives the state as of the last I/O operation, not a live check.
                if (socket != null && socket.Client != null)
                {
                    return socket.Client.Connected;
                }

                return false;
            }
        }

        public void TryConnect(TcpClient socket, string host, int port, double timeout)
        {
            App.WdEnabled = false;

            try
            {
                allDone.Reset();
                socket.BeginConnect(host, port, TryConnectCallback, socket);
                // Waits at most timeout milliseconds (4000 from Connect); TryConnectCallback sets
                // allDone once EndConnect returns or fails.
                allDone.WaitOne((int)timeout);
                bool b = socket.Connected; // So as not to relay in another asynch thread
                // The callback only logs a refused connect, so that case also ends here as a
                // TimeoutException, as does running out of time.
                if (!b)
                {
                    throw new TimeoutException(("Connection Timeout host: " + host + ":" + port));
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        private void TryConnectCallback(IAsyncResult result)
        {
            // After dispose allDone isn't set, so TryConnect waits out its full timeout.
            if (!disposed)
            {
                TcpClient pingSocket = result.AsyncState as TcpClient;

                if (pingSocket != null)
                {
                    try
                    {
                        pingSocket.EndConnect(result);
                    }
                    catch (Exception ex)
                    {
                        CLogger.WriteLog(ELogLevel.ERROR, "TCPSocket:" + ex.ToString());
                    }
                }

                allDone.Set();
            }
        }

        public void SendFrame(string message)
        {
            // Encodes the text as ASCII and raises onRead with it; nothing is written to the
            // network.
            Byte[] buff = ASCIIEncoding.ASCII.GetBytes(message);
            ReadBytes(buff, buff.Length);
        }

        #endregion

        #region Internal type definitions

        public class StateObject
        {
            /// <summary>
            /// Each BeginRead asks for at most this many bytes.
            /// </summary>
            public const int BufferSize = 1024;
            public NetworkStream workStream = null;
            public byte[] buffer = new byte[BufferSize];
            public bool terminate = false;
        }

        #endregion
    }
}
