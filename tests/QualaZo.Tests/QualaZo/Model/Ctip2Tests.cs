/*
 * Tests the CTIP2 client layers from raw bytes upward: frame reading and writing, parsing of
 * received frames into result objects, and the XML bodies built for outgoing requests.
 * FakeConnection plays the server side. Its Receive encodes text in code page 852 and raises
 * onRead at once, and its Send keeps every outgoing buffer. Pipeline puts a frame reader, a
 * ParsingManager and the given parsers over one FakeConnection and records each non-null parser
 * result, so a test feeds a whole frame and checks what came out. The parameter tests reach the
 * non-public CreateXml through reflection and compare request bodies as exact strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using Xunit;
using RecordsParser = QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SyncReq.PResult;
using StatusParser = QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Status.Status;
using DBResultParser = QualaZo.Model.Communication.Protocols.Ctip2.Parsers.DataBase.PResult;

namespace QualaZo.Tests.QualaZoModel
{
    /// <summary>The server side of the TCP link: records what the client sends, delivers bytes as received.</summary>
    class FakeConnection : IConnection
    {
        /// <summary>
        /// Shared by the fake and the tests so that bytes written and bytes read back use the same
        /// single-byte mapping for characters such as Ł or ř.
        /// </summary>
        public static readonly Encoding Cp852 = Encoding.GetEncoding(852);
        /// <summary>
        /// Holds every buffer passed to Send, in call order; tests read the single or last frame
        /// from here.
        /// </summary>
        public readonly List<byte[]> Sent = new List<byte[]>();
        /// <summary>
        /// Of the declared events, only onRead is raised by this class; the rest exist to satisfy
        /// IConnection.
        /// </summary>
        public event ConnectHandler onConnected;
        public event DisconnectHandler onDisconnected;
        public event ReadHandler onRead;
        public event ErrorHandler onError;
        public event LogHandler onLog;
        /// <summary>
        /// Connection state always reports success, so code under test never takes a connect or
        /// disconnect failure path.
        /// </summary>
        public bool Connect() => true;
        public bool Disconnect() => true;
        public bool Connected => true;
        public bool Send(byte[] buff) { Sent.Add(buff); return true; }
        public void SendFrame(string message) { }
        public void Dispose() { }
        /// <summary>
        /// Delivers the whole array as one read, synchronously, so a test decides how bytes are
        /// split across reads by how it calls Receive. A reader must be attached first, because
        /// raising an event with no subscriber throws.
        /// </summary>
        public void Receive(byte[] bytes) => onRead(bytes, bytes.Length);
        public void Receive(string text) => Receive(Cp852.GetBytes(text));
    }

    /// <summary>Received bytes → CTIP2FrameReader → ParsingManager → the given parsers; keeps what each parser reports.</summary>
    class Pipeline
    {
        /// <summary>
        /// The connection whose Receive drives the whole chain below.
        /// </summary>
        public readonly FakeConnection Connection = new FakeConnection();
        public readonly ParsingManager Manager;
        /// <summary>
        /// One entry per non-null result, in the order the parsers raised them, tagged with the
        /// parser that produced it.
        /// </summary>
        public readonly List<(Parser Parser, object Data)> Results = new List<(Parser, object)>();

        public Pipeline(params Parser[] parsers)
        {
            // Building the reader over Connection hooks it to that connection's reads; the frame
            // tests show that a reader built this way is fed by Receive with no further call.
            Manager = new ParsingManager(new CTIP2FrameReader(Connection)) { ValidationParser = new ValidationParser() };
            foreach (Parser parser in parsers)
            {
                // Results with null Data are dropped, so a frame that a parser consumes without
                // producing anything, such as a keep-alive, leaves Results empty.
                parser.ParsingResult += (s, e) => { if (e.Data != null) Results.Add((parser, e.Data)); };
                Manager.AddParser(parser);
            }
        }

        /// <summary>
        /// Clears earlier results first. Enumerable.Single throws when the frame yields zero
        /// results or more than one, so each call also asserts that exactly one parser reported.
        /// </summary>
        public T Single<T>(string frame)
        {
            Results.Clear();
            Connection.Receive(frame);
            return (T)Results.Single().Data;
        }
    }

    public class Ctip2FrameTests
    {
        [Fact]
        public void FrameReader_JoinsAFrameSplitOverReads_AndSplitsFramesReadTogether()
        {
            var connection = new FakeConnection();
            var reader = new CTIP2FrameReader(connection);
            var frames = new List<string>();
            reader.OnXMLReceived += (s, e) => frames.Add(e.Data2);

            connection.Receive("<XCTIP><Log><Answer><CId>7</CId>");
            Assert.Empty(frames);
            connection.Receive("</Answer></Log></XCTIP>\r\n<XCTIP><Sync/></XCTIP>\r\n<XCTIP><DB/></XCTIP>\r\n");

            Assert.Equal(new[] { "<Log><Answer><CId>7</CId></Answer></Log>", "<Sync/>", "<DB/>" }, frames);
        }

        [Fact]
        public void FrameWriter_SendsIndentedCP852Frame_ThatTheReaderReadsBack()
        {
            var connection = new FakeConnection();
            // The sent bytes are expected to gain an XML declaration, tab indentation and a
            // closing XCTIP followed by CRLF.
            new CTIP2FrameWriter(connection).SendFrame("<Log><MakeLog><Login>Łódź ěščř</Login></MakeLog></Log>", true);

            byte[] bytes = connection.Sent.Single();
            string text = FakeConnection.Cp852.GetString(bytes);
            Assert.StartsWith("<?xml version=\"1.0\"?>", text);
            Assert.Contains("\t<Log>", text);
            Assert.EndsWith("</XCTIP>\r\n", text);
            Assert.Contains((byte)0x9D, bytes); // Ł in code page 852

            // A second reader fed the exact bytes must give back the non-ASCII login unchanged,
            // which proves the writer and the reader agree on code page 852.
            var back = new FakeConnection();
            var frames = new List<string>();
            new CTIP2FrameReader(back).OnXMLReceived += (s, e) => frames.Add(e.Data2);
            back.Receive(bytes);
            Assert.Contains("<Login>Łódź ěščř</Login>", frames.Single());
        }

        [Fact]
        public void LinkServiceFrameReader_FindsWDOk_IndentedOrSplitOverShortReads()
        {
            var connection = new FakeConnection();
            int count = 0;
            new LinkServiceFrameReader(connection).OnTimeOutFrameReceived += (s, e) => count++;

            connection.Receive("<XCTIP><Log><Answer><CId>1</CId></Answer></Log></XCTIP>\r\n");
            Assert.Equal(0, count);
            connection.Receive("<XCTIP>\r\n <Stream>\r\n  <WDOk></WDOk>\r\n </Stream>\r\n</XCTIP>\r\n");
            Assert.Equal(1, count);
            // The tag name is cut between "WD" and "Ok" and the frame has no trailing CRLF, yet it
            // is still counted, so the reader keeps partial input between reads.
            connection.Receive("<XCTIP><Stream><WD");
            connection.Receive("Ok></WDOk></Stream></XCTIP>");
            Assert.Equal(2, count);
        }
    }

    public class Ctip2ParsingTests
    {
        [Fact]
        public void Answer_IsPositiveWithoutError_NegativeWithIt_AndGoesToTheFirstParserRegistered()
        {
            var first = new PAnswer("Log");
            // PLog and two identical PAnswer parsers are registered; the single result below comes
            // from the first PAnswer, so neither of the other two reports for this frame.
            var pipeline = new Pipeline(new PLog(), first, new PAnswer("Log"));

            var positive = pipeline.Single<ICmdResult>("<XCTIP><Log><Answer><CId>7</CId></Answer></Log></XCTIP>\r\n");
            Assert.IsType<CmdPositiveResult>(positive);
            Assert.Equal(7, positive.CId);
            Assert.Same(first, pipeline.Results.Single().Parser);

            var negative = pipeline.Single<ICmdNegativeResult>("<XCTIP><Log><Answer><CId>8</CId><Error>LoginFailed</Error></Answer></Log></XCTIP>\r\n");
            Assert.Equal(8, negative.CId);
            Assert.Equal(NACode.LoginFailed, negative.Code);
        }

        [Fact]
        public void LogInfo()
        {
            // Comment keeps its non-ASCII text, Number stays a string, Id is read as an int, and
            // Licence text "CTI.User" maps to ELogLicenceType.CTI_User.
            var pipeline = new Pipeline(new PLog(), new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Log.PLogInfo("Log"));

            var info = pipeline.Single<ILogInfo>("<XCTIP><Log><LogInfo_ANS><Comment>Anna Łódź</Comment><Number>204</Number><Id>12</Id>" +
                "<Licence>CTI.User</Licence></LogInfo_ANS></Log></XCTIP>\r\n");

            Assert.Equal("Anna Łódź", info.Comment);
            Assert.Equal("204", info.Number);
            Assert.Equal(12, info.Id);
            Assert.Equal(ELogLicenceType.CTI_User, info.Licence);
        }

        [Fact]
        public void RecordsAnswer_GivesTheRows_CompleteOnlyWhenTheLastIsRowEnd()
        {
            var pipeline = new Pipeline(new PSyncReq(), new RecordsParser());

            var rows = pipeline.Single<ISyncReqResult>("<XCTIP><Sync><Records_ANS>" +
                "<Row><RowType>AddRow</RowType><SyncType>Book</SyncType><Contact><ContactId>4</ContactId><Name>Anna</Name><ExtNo>204</ExtNo></Contact></Row>" +
                "<Row><RowType>RowEnd</RowType><SyncType>Book</SyncType><Marker>m2</Marker></Row>" +
                "</Records_ANS></Sync></XCTIP>\r\n");
            Assert.Equal(2, rows.Row.Count);
            Assert.Equal(ETypeOfRow.AddRow, rows.Row[0].RowType);
            Assert.Equal(ETypeOfRow.RowEnd, rows.Row[1].RowType);
            Assert.Equal("Anna", rows.Row[0].Contact.Name);
            Assert.Equal("204", rows.Row[0].Contact.ExtNo);
            Assert.Equal("m2", rows.Row[1].Marker);
            Assert.Equal(ETypeOfSync.Book, rows.SyncType);
            Assert.Equal(NACode.NO_ERROR, rows.ExecutionRes.Code);

            // One AddRow that carries a Group instead of a Contact, and no RowEnd row, so more
            // rows are still expected.
            var part = pipeline.Single<ISyncReqResult>("<XCTIP><Sync><Records_ANS><Row><RowType>AddRow</RowType><SyncType>Book</SyncType>" +
                "<Group><GroupId>3</GroupId><Name>Sales</Name></Group></Row></Records_ANS></Sync></XCTIP>\r\n");
            Assert.Equal("Sales", part.Row.Single().Group.Name);
            Assert.Equal(NACode.IN_PROGRESS, part.ExecutionRes.Code);
        }

        [Fact]
        public void RefreshAndChangeEvents_GiveRoutes()
        {
            var pipeline = new Pipeline(new PCalls(), new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls.PRefreshEvent(),
                new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls.PChangeEvent());

            var refresh = pipeline.Single<IRoute>("<XCTIP><Calls><Refresh_EV><CR>12</CR><CallsState>Connect_ST</CallsState>" +
                "<Src_Id>5</Src_Id><Dst_Id>7</Dst_Id><PTY3/></Refresh_EV></Calls></XCTIP>\r\n");
            Assert.Equal(12u, refresh.CallRef);
            Assert.Equal(ECallState.CONNECT, refresh.State);
            Assert.Equal("5", refresh.Src_Id);
            Assert.Equal("7", refresh.Dst_Id);
            Assert.True(refresh.Is3PTY);

            // A Change_EV may carry only CR and the state; both are still read.
            var change = pipeline.Single<IRoute>("<XCTIP><Calls><Change_EV><CR>12</CR><CallsState>Release_ST</CallsState></Change_EV></Calls></XCTIP>\r\n");
            Assert.Equal(12u, change.CallRef);
            Assert.Equal(ECallState.RELEASE, change.State);
        }

        [Fact]
        public void LineListAnswer_KeepsALineThatHasText_AsWellAsAnEmptyOne()
        {
            var pipeline = new Pipeline(new PCalls(), new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Calls.PLineListAns());

            var list = pipeline.Single<QualaZo.Model.CallsState.LineList>("<XCTIP><Calls><LineList_ANS>" +
                "<Line Id=\"1\" Comment=\"Office\"/><Line Id=\"2\" Comment=\"Shop\">Shop</Line><Line Id=\"3\" Comment=\"Desk\"/>" +
                "</LineList_ANS></Calls></XCTIP>\r\n");
            Assert.Equal(new[] { "1", "2", "3" }, list.Lines.Select(l => l.Id));
            Assert.Equal(new[] { "Office", "Shop", "Desk" }, list.Lines.Select(l => l.Comment));
        }

        [Fact]
        public void StatusEvents_GiveTheSubscriber_AndTheDeletedId()
        {
            var pipeline = new Pipeline(new StatusParser(), new PSubscriberRefresh("Status"),
                new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Status.PIdDeleted());

            var subscriber = pipeline.Single<ISubscriber>("<XCTIP><Status><Refresh_EV><Id>12</Id><Number>204</Number><Comment>Anna</Comment>" +
                "<State>BUSY</State></Refresh_EV></Status></XCTIP>\r\n");
            Assert.Equal("12", subscriber.Id.Id);
            Assert.Equal("204", subscriber.PhoneNumber);
            Assert.Equal(ESubscriberState.BUSY, subscriber.State);

            var deleted = pipeline.Single<IProtocolObjectId>("<XCTIP><Status><IdDeleted><Id>12</Id></IdDeleted></Status></XCTIP>\r\n");
            Assert.Equal(subscriber.Id, deleted);
            Assert.Equal(subscriber.Id.GetHashCode(), deleted.GetHashCode());
        }

        [Fact]
        public void StatusEvents_AnEmptyFacilityElement_LeavesTheNextNoticeToBeRead()
        {
            var pipeline = new Pipeline(new StatusParser(), new PSubscriberRefresh("Status"), new PSubscriberEvent("Status"));

            // One frame with two Change_EV gives two results, so Results is read directly rather
            // than through Single.
            pipeline.Connection.Receive("<XCTIP><Status><Change_EV><Id>12</Id><Dnd/><State>BUSY</State></Change_EV>" +
                "<Change_EV><Id>13</Id><State>RING</State></Change_EV></Status></XCTIP>\r\n");
            var changed = pipeline.Results.Select(r => (ISubscriber)r.Data).ToList();
            Assert.Equal(new[] { "12", "13" }, changed.Select(s => s.Id.Id));
            Assert.Equal(new ESubscriberState?[] { ESubscriberState.BUSY, ESubscriberState.RING }, changed.Select(s => s.State));

            pipeline.Results.Clear();
            pipeline.Connection.Receive("<XCTIP><Status><Refresh_EV><Id>12</Id><Lock/><State>BUSY</State></Refresh_EV>" +
                "<Refresh_EV><Id>13</Id><State>RING</State></Refresh_EV></Status></XCTIP>\r\n");
            var refreshed = pipeline.Results.Select(r => (ISubscriber)r.Data).ToList();
            Assert.Equal(new[] { "12", "13" }, refreshed.Select(s => s.Id.Id));
            Assert.Equal(new ESubscriberState?[] { ESubscriberState.BUSY, ESubscriberState.RING }, refreshed.Select(s => s.State));
        }

        [Fact]
        public void DBResult_WithoutARowBook_KeepsNoRowFromTheResultBefore()
        {
            var pipeline = new Pipeline(new PDB(), new DBResultParser());

            var first = pipeline.Single<IDBResult>("<XCTIP><DB><Result><Index>1</Index><RowBook><Id>4</Id><Number>204</Number></RowBook></Result></DB></XCTIP>\r\n");
            Assert.Equal(1, first.Position);
            Assert.Equal("204", first.RowBook.PhoneNumber);

            pipeline.Results.Clear();
            pipeline.Connection.Receive("<XCTIP><DB><Result><Index>2</Index></Result></DB></XCTIP>\r\n");
            Assert.Empty(pipeline.Results);
        }

        [Fact]
        public void ReceivedSms_NotBuffered_IsStampedWithTheLocalTimeBeforeListenersSeeIt()
        {
            var parser = new QualaZo.Model.Communication.Protocols.Ctip2.Parsers.SMSReceive.PResult();
            var pipeline = new Pipeline(new PSMSRegisterReq(), parser);
            DateTime seen = default(DateTime);
            // This handler is added after the one Pipeline attached, and it reads RecvTime at the
            // moment the event is raised. Matching the recorded object therefore shows that the
            // stamp is set before the event, not afterwards.
            parser.ParsingResult += (s, e) => seen = ((SMSReceive)e.Data).RecvTime;

            var sms = pipeline.Single<SMSReceive>("<XCTIP><SMS><Receive_EV><SMSId>5</SMSId><RecvTime>2020-01-02 03:04:05</RecvTime>" +
                "<Buffered>0</Buffered></Receive_EV></SMS></XCTIP>\r\n");
            Assert.Equal(sms.RecvTime, seen);
            // The frame's year is 2020, so a different year shows the frame's time was not kept.
            Assert.NotEqual(2020, seen.Year);
        }

        [Fact]
        public void VersionReply_GivesTheProtocolVersionThenTheServerInfo_KeepAliveGivesNothing()
        {
            var pipeline = new Pipeline(new PStream());

            var parts = pipeline.Single<List<IServerInfoPart>>("<XCTIP><Stream><Protocol><Main>3</Main><Sub>2</Sub></Protocol>" +
                "<ServerInfo><Version>7.1</Version><Type>NCP</Type><SerialNumber>S42</SerialNumber></ServerInfo></Stream></XCTIP>\r\n");
            var version = (IVersionCTIP2)parts[0];
            Assert.Equal(3, version.Main);
            Assert.Equal(2, version.Sub);
            Assert.Equal("3.2", version.ToString());
            var info = (IServerInfo)parts[1];
            Assert.Equal("NCP", info.Type);
            Assert.Equal("S42", info.SerialNumber);

            pipeline.Results.Clear();
            pipeline.Connection.Receive("<XCTIP><Stream><WDOk></WDOk></Stream></XCTIP>\r\n");
            Assert.Empty(pipeline.Results);
        }
    }

    public class Ctip2ParamXmlTests
    {
        /// <summary>The request body Base.Send wraps in its tag and sends (Base.CreateXml).</summary>
        static string Xml(IParam param)
        {
            var connection = new FakeConnection();
            var request = new LogStream(new ParsingManager(new CTIP2FrameReader(connection)), new CTIP2FrameWriter(connection), null);
            MethodInfo createXml = typeof(Base).GetMethod("CreateXml", BindingFlags.NonPublic | BindingFlags.Instance);
            return (string)createXml.Invoke(request, new object[] { param });
        }

        /// <summary>
        /// A true Crypt is written as the empty element &lt;Crypt /&gt;, after the value elements.
        /// </summary>
        [Fact]
        public void Log_MakeLog()
        {
            Assert.Equal("<MakeLog><CId>1</CId><Login>201</Login><Pass>x</Pass><AppType>CTI</AppType><Crypt /></MakeLog>",
                Xml(new LoginParam { CId = 1, Login = "201", Pass = "x", AppType = "CTI", Crypt = true }));
        }

        [Fact]
        public void Calls_Dial_FlagsAreEmptyElements_UnsetOnesLeftOut()
        {
            Assert.Equal("<Dial_REQ><CId>3</CId><SpkOn /><Number>123</Number><Clir /></Dial_REQ>",
                Xml(new DialParam { CId = 3, SpkOn = true, Number = "123", Clir = new FalseHideField() }));
            Assert.Equal("<Dial_REQ><CId>3</CId><Number>123</Number></Dial_REQ>",
                Xml(new DialParam { CId = 3, SpkOn = false, Number = "123" }));
        }

        /// <summary>
        /// The nested AccParam becomes a nested Acc element, with the enum written by its name.
        /// </summary>
        [Fact]
        public void Service_SetAcc()
        {
            Assert.Equal("<Set_REQ><CId>4</CId><Acc><OnOff>On</OnOff><Number>200</Number></Acc></Set_REQ>",
                Xml(new SetServiceParam { CId = 4, Acc = new AccParam { OnOff = EOnOff.On, Number = "200" } }));
        }

        /// <summary>
        /// The row is written in the same element shape as the Records_ANS rows that the parsing
        /// tests read. ChangeRow is used without being assigned, so the param creates it.
        /// </summary>
        [Fact]
        public void Sync_SendChange_WritesTheRowAsPRowReadsIt()
        {
            var param = new SendChangeParam { CId = 2 };
            param.ChangeRow.RowType = ETypeOfRow.Update;
            param.ChangeRow.SyncType = ETypeOfSync.Book;
            param.ChangeRow.Contact = new RowContact { ContactId = 4, Name = "Anna", ExtNo = "204" };

            Assert.Equal("<SendChange_REQ><CId>2</CId><Row><RowType>Update</RowType><SyncType>Book</SyncType>" +
                "<Contact><ContactId>4</ContactId><Name>Anna</Name><ExtNo>204</ExtNo></Contact></Row></SendChange_REQ>", Xml(param));
        }
    }
}
