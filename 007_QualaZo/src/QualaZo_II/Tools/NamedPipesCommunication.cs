/*
 * Passes string messages between processes over a local named pipe and raises each one in-process
 * as the ReceivedParameter event. InitServer stores the channel name in the shared ChannelName
 * field and starts a reader thread that serves one client at a time. SendMessageToServer is the
 * client side. CloseServer uses it to send "EXIT", which ends the reader loop, so InitServer must
 * run first for ChannelName to be set. SendParameter raises the same event directly, without the
 * pipe.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using QualaZo.QualaZo_II;
using QualaZo.Properties;


namespace QualaZo.QualaZo_II.Tools
{
    static class NamedPipesCommunication
    {
        public static string ChannelName = string.Empty;

        public static event EventHandler<DataEventArgs<string>> ReceivedParameter;

        public static void InitServer(string channelName)
        {
            NamedPipesCommunication.ChannelName = channelName;
            // The thread is not marked as background, so it keeps the process alive until it
            // receives "EXIT".
            Thread ReadThread = new Thread(ReaderThread);
            ReadThread.Start();
        }

        public static void CloseServer()
        {
            SendMessageToServer(ChannelName, "EXIT");
        }

        private static void ReaderThread()
        {
            while (true)
            {
                // Any failure is swallowed and the loop opens a new pipe instance, so only "EXIT"
                // stops the thread.
                try
                {
                    using (NamedPipeServerStream server = new NamedPipeServerStream(ChannelName, PipeDirection.InOut, 1, PipeTransmissionMode.Message))
                    {
                        server.WaitForConnection();
                        string msg;

                        using (StreamReader reader = new StreamReader(server))
                        {
                            // ReadToEnd returns only after the client closes its end, so each
                            // connection carries exactly one whole message.
                            msg = reader.ReadToEnd();
                        }
                      
                        
                        if (msg == "EXIT")
                        {
                            return;
                        }
                        if (ReceivedParameter != null)
                        {
                            // Handlers run on this reader thread with a null sender, not on the
                            // thread that called InitServer.
                            ReceivedParameter(null, new DataEventArgs<string>(msg));
                        }
                    }
                }
                catch { }
            }
        }

        public static void SendMessageToServer(string channelName, string message)
        {
            try
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", channelName, PipeDirection.InOut))
                {
                    // Waits up to 3000 ms for the server; a timeout or a failed write is
                    // swallowed, and the message is lost.
                    client.Connect(3000);
                    client.ReadMode = PipeTransmissionMode.Message;

                    // UTF-8 matches the StreamReader's default encoding on the server side;
                    // disposing the client afterwards ends the server's ReadToEnd.
                    byte[] buffer = Encoding.UTF8.GetBytes(message);
                    client.Write(buffer, 0, buffer.Length);
                }
            }
            catch { }
        }


        public static void SendParameter(string param)
        {
            if (ReceivedParameter != null)
            {
                ReceivedParameter(null, new DataEventArgs<string>(param));
            }
        }

    }
}
