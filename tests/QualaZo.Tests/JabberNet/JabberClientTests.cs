/*
 * Checks the XMPP client against a server that the test plays on a loopback socket. Expect reads
 * the client's output up to a token, Send writes the server's stanzas, and Next reads back, in
 * order, the events that the handlers queue as text. Each test follows the client's order of steps
 * (stream header, SASL PLAIN, stream restart, resource bind, roster request and presence),
 * expecting each output before sending the reply that lets the client go on.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using jabber.client;
using jabber.protocol.client;
using jabber.protocol.iq;
using Xunit;

namespace QualaZo.Tests.JabberNet
{
    /// <summary>The jabber-net replacement against a minimal XMPP server played by the test on 127.0.0.1.</summary>
    public class JabberClientTests
    {
        /// <summary>
        /// This is the server's stream opening; it is sent again after SASL success, because the
        /// client restarts its stream then.
        /// </summary>
        const string Header = "<?xml version='1.0'?><stream:stream xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams' id='s' from='127.0.0.1' version='1.0'>";
        /// <summary>
        /// Offers PLAIN as the only SASL mechanism, so the client's next output is an auth element.
        /// </summary>
        const string Plain = "<stream:features><mechanisms xmlns='urn:ietf:params:xml:ns:xmpp-sasl'><mechanism>PLAIN</mechanism></mechanisms></stream:features>";

        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// A thread-safe queue that Next can wait on, with a timeout, for each event the handlers
        /// add.
        /// </summary>
        readonly BlockingCollection<string> events = new BlockingCollection<string>();
        NetworkStream peer;
        /// <summary>
        /// Holds text read from the client that lies past the last token Expect returned, kept for
        /// the next call.
        /// </summary>
        string received = "";

        JabberClient Client()
        {
            listener.Start();
            var jc = new JabberClient { User = "alice", Password = "secret", Resource = "desk", Server = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            jc.OnAuthenticate += s => events.Add("authenticated");
            jc.OnAuthError += (s, e) => events.Add("auth error");
            jc.OnDisconnect += s => events.Add("disconnected");
            jc.OnError += (s, e) => events.Add("error " + e.Message);
            jc.Connect();
            // The connection is accepted only after Connect; the 5 s read timeout makes a missing
            // output fail the test with an IOException instead of hanging.
            peer = listener.AcceptTcpClient().GetStream();
            peer.ReadTimeout = 5000;
            return jc;
        }

        /// <summary>Reads from the client until the text holds token; returns what came up to it.</summary>
        string Expect(string token)
        {
            var buffer = new byte[4096];
            while (!received.Contains(token))
                received += Encoding.UTF8.GetString(buffer, 0, peer.Read(buffer, 0, buffer.Length));
            // For received "a</iq>b" and token "</iq>", end is 6: "a</iq>" is returned and "b" is
            // kept.
            int end = received.IndexOf(token) + token.Length;
            string text = received.Substring(0, end);
            received = received.Substring(end);
            return text;
        }

        void Send(string xml) => peer.Write(Encoding.UTF8.GetBytes(xml), 0, Encoding.UTF8.GetByteCount(xml));

        /// <summary>
        /// Waits up to 5 s for the next event; "nothing" stands for none, which lets a test assert
        /// that no further event came.
        /// </summary>
        string Next() => events.TryTake(out string e, 5000) ? e : "nothing";

        [Fact]
        public void LogsInThenKeepsRosterPresenceSubscriptionsAndMessages()
        {
            JabberClient jc = Client();
            var rm = new RosterManager { Stream = jc };
            rm.OnRosterItem += (s, i) => events.Add("item " + i.JID.Bare + " " + i.Subscription + " " + i.Nickname);
            rm.OnSubscription += (m, i, p) => { events.Add("subscribe " + p.From.Bare); m.ReplyAllow(p); };
            jc.OnPresence += (s, p) => events.Add("presence " + p.From + " " + p.Type);
            jc.OnMessage += (s, m) => events.Add("message " + m.From.Bare + " " + m.Body);

            Expect("version='1.0'>");
            Send(Header + Plain);
            // PLAIN credentials are an empty authorization identity, the user and the password,
            // separated by NULs and encoded in Base64.
            Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("\0alice\0secret")), Expect("</auth>"));
            Send("<success xmlns='urn:ietf:params:xml:ns:xmpp-sasl'/>");
            Expect("version='1.0'>");
            Send(Header + "<stream:features><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'/></stream:features>");
            Assert.Contains("<resource>desk</resource>", Expect("</iq>"));
            Send("<iq type='result' id='bind'><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'><jid>alice@127.0.0.1/desk</jid></bind></iq>");
            Assert.Equal("authenticated", Next());
            Assert.Contains("jabber:iq:roster", Expect("</iq>"));
            Expect("<presence/>");
            Assert.Equal("alice@127.0.0.1/desk", jc.JID.ToString());

            Send("<iq type='result' id='x'><query xmlns='jabber:iq:roster'><item jid='bob@127.0.0.1' name='Bob' subscription='both'/></query></iq>" +
                 "<presence from='bob@127.0.0.1/home'/><presence from='carol@127.0.0.1' type='subscribe'/>" +
                 "<message from='bob@127.0.0.1/home' type='chat'><body>hi &amp; bye</body></message>");
            Assert.Equal("item bob@127.0.0.1 both Bob", Next());
            // A presence with no type attribute is reported as available.
            Assert.Equal("presence bob@127.0.0.1/home available", Next());
            Assert.Equal("subscribe carol@127.0.0.1", Next());
            // The subscription handler's ReplyAllow answers carol with a subscribed presence.
            Assert.Contains("to='carol@127.0.0.1' type='subscribed'", Expect("/>"));
            Assert.Equal("message bob@127.0.0.1 hi & bye", Next());

            jc.Write(new Message(jc.Document) { To = "bob@127.0.0.1", Type = MessageType.chat, Body = "a<b" });
            // The client escapes the body and writes attributes in double quotes, id first; the id
            // is generated, so it is matched by a pattern.
            Assert.Matches("<message id=\"[^\"]+\" to=\"bob@127.0.0.1\" type=\"chat\" xmlns=\"jabber:client\"><body>a&lt;b</body></message>", Expect("</message>"));

            jc.Close();
            Assert.Equal("disconnected", Next());
            listener.Stop();
        }

        [Fact]
        public void RefusedLoginRaisesOnlyTheAuthError()
        {
            JabberClient jc = Client();
            Expect("version='1.0'>");
            Send(Header + Plain);
            Expect("</auth>");
            Send("<failure xmlns='urn:ietf:params:xml:ns:xmpp-sasl'><not-authorized/></failure>");
            Assert.Equal("auth error", Next());
            // No disconnect or error event follows a refused login within the 5 s wait.
            Assert.Equal("nothing", Next());
            Assert.False(jc.IsAuthenticated);
            listener.Stop();
        }
    }
}
