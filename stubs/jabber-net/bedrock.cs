// Part of a small replacement for the jabber-net library (not served by NuGet), written from
// QualaZo's callers: the handler delegates of the bedrock namespace and bedrock.net's Address.
using System;
using System.Linq;
using System.Net;

namespace bedrock
{
    public delegate void ObjectHandler(object sender);
    public delegate void ExceptionHandler(object sender, Exception ex);
    public delegate void TextHandler(object sender, string txt);
}

namespace bedrock.net
{
    /// <summary>
    /// A failed connection attempt. This replacement reports connection failures as the
    /// SocketException itself, so nothing throws this type; callers test for it.
    /// </summary>
    public class AsyncSocketConnectionException : Exception
    {
    }

    /// <summary>A host name and port, resolved on demand.</summary>
    public class Address
    {
        private readonly string hostname;
        private readonly int port;

        public Address(string hostname, int port)
        {
            this.hostname = hostname;
            this.port = port;
        }

        /// <summary>Null until Resolve finds an address.</summary>
        public IPAddress IP { get; private set; }

        public IPEndPoint Endpoint { get; private set; }

        /// <summary>Throws as Dns does when the name cannot be resolved.</summary>
        public void Resolve()
        {
            IP = Dns.GetHostAddresses(hostname).FirstOrDefault();
            Endpoint = IP == null ? null : new IPEndPoint(IP, port);
        }

        /// <summary>
        /// This replacement has no DNS SRV resolver: it gives the fallback RFC 6120 prescribes when
        /// a domain has no SRV record, the domain itself as host, with the port left as passed.
        /// </summary>
        public static void LookupSRV(string prefix, string domain, ref string host, ref int port)
        {
            host = domain;
        }
    }
}
