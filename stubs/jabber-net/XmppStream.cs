// Part of a small replacement for the jabber-net library (not served by NuGet), written from
// QualaZo's callers: the XML stream over TCP (and TLS once the client starts it) that
// JabberClient builds on. It reads on a thread of its own and raises its events there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using bedrock;
using jabber.protocol;

namespace jabber.connection
{
    public abstract class XmppStream : IDisposable
    {
        private readonly Dictionary<string, object> options = new Dictionary<string, object> { { "srv.prefix", "_xmpp-client._tcp" } };
        private readonly object writeLock = new object();
        private TcpClient tcp;
        private Stream stream;
        private bool restart, closing, aborted;

        public event TextHandler OnReadText;
        public event TextHandler OnWriteText;
        public event ExceptionHandler OnError;
        public event ObjectHandler OnDisconnect;
        /// <summary>Asked whether to accept a server certificate that failed validation.</summary>
        public event RemoteCertificateValidationCallback OnInvalidCertificate;

        /// <summary>The XMPP domain; the connection goes to this host.</summary>
        public string Server { get; set; }

        public int Port { get; set; } = 5222;

        /// <summary>Creates the stanzas read and those written.</summary>
        public XmlDocument Document { get; } = new StanzaDocument();

        public bool IsAuthenticated { get; protected set; }

        /// <summary>Connection options by name; null for an unknown name.</summary>
        public object this[string option] => options.TryGetValue(option, out object value) ? value : null;

        /// <summary>
        /// Returns at once; the connection is made on a reading thread. A failure is raised as
        /// OnError and ends the connection; a stream closed by either side, or a session lost,
        /// raises OnDisconnect.
        /// </summary>
        public virtual void Connect()
        {
            closing = aborted = false;
            new Thread(Run) { IsBackground = true, Name = "XMPP " + Server }.Start();
        }

        private void Run()
        {
            Exception error = null;
            try
            {
                tcp = new TcpClient();
                tcp.Connect(Server, Port);
                stream = tcp.GetStream();
                do
                {
                    restart = false;
                    Write("<?xml version='1.0'?><stream:stream to='" + SecurityElement.Escape(Server) +
                          "' xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams' version='1.0'>");
                    XmlReader reader = XmlReader.Create(new LoggedStream(stream, this), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit });
                    reader.MoveToContent(); // the server's stream:stream
                    while (!restart && reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                            OnElement(ReadElement(reader));
                    }
                } while (restart);
                closing = true; // the server ended the stream
            }
            catch (Exception ex)
            {
                error = ex;
            }
            bool wasAuthenticated = IsAuthenticated;
            IsAuthenticated = false;
            tcp?.Close();
            if (aborted)
                return;
            if (!closing)
                OnError?.Invoke(this, error);
            if (closing || wasAuthenticated)
                OnDisconnect?.Invoke(this);
        }

        /// <summary>
        /// Reads the element the reader stands on with all it holds, and leaves the reader on its
        /// end: reading on would wait for the server's next stanza.
        /// </summary>
        private XmlElement ReadElement(XmlReader reader)
        {
            XmlElement top = null, current = null;
            do
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        XmlElement element = Document.CreateElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                        while (reader.MoveToNextAttribute())
                            if (reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
                                element.SetAttribute(reader.LocalName, reader.NamespaceURI, reader.Value);
                        reader.MoveToElement();
                        if (current == null)
                            top = element;
                        else
                            current.AppendChild(element);
                        if (!reader.IsEmptyElement)
                            current = element;
                        else if (current == null)
                            return top;
                        break;
                    case XmlNodeType.EndElement:
                        if (current == top)
                            return top;
                        current = (XmlElement)current.ParentNode;
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        current.AppendChild(Document.CreateTextNode(reader.Value));
                        break;
                }
            } while (reader.Read());
            throw new EndOfStreamException();
        }

        /// <summary>Handles one element the server sent at the top of the stream.</summary>
        protected abstract void OnElement(XmlElement element);

        /// <summary>Secures the connection after the server's proceed, then opens a new stream.</summary>
        protected void StartTLS()
        {
            var ssl = new SslStream(stream, false, (sender, certificate, chain, errors) =>
                errors == SslPolicyErrors.None || (OnInvalidCertificate?.Invoke(this, certificate, chain, errors) ?? false));
            ssl.AuthenticateAsClient(Server);
            stream = ssl;
            restart = true;
        }

        /// <summary>Opens a new stream on the same connection once the current element is handled.</summary>
        protected void Restart()
        {
            restart = true;
        }

        /// <summary>Drops the connection without raising OnDisconnect or OnError.</summary>
        protected void Abort()
        {
            aborted = true;
            tcp?.Close();
        }

        public void Write(string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            lock (writeLock)
                stream.Write(bytes, 0, bytes.Length);
            OnWriteText?.Invoke(this, xml);
        }

        public void Write(XmlElement element)
        {
            Write(element.OuterXml);
        }

        /// <summary>Ends the stream; OnDisconnect follows when it was open.</summary>
        public void Close()
        {
            closing = true;
            try
            {
                Write("</stream:stream>");
            }
            catch { }
            tcp?.Close();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>Passes on what the server sends, and raises it as text for OnReadText.</summary>
        private class LoggedStream : Stream
        {
            private readonly Stream inner;
            private readonly XmppStream owner;
            private readonly Decoder decoder = Encoding.UTF8.GetDecoder();

            public LoggedStream(Stream inner, XmppStream owner)
            {
                this.inner = inner;
                this.owner = owner;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int read = inner.Read(buffer, offset, count);
                char[] chars = new char[read + 4];
                owner.OnReadText?.Invoke(owner, new string(chars, 0, decoder.GetChars(buffer, offset, read, chars, 0)));
                return read;
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
