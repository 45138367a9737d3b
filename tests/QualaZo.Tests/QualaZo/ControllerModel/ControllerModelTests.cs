/*
 * Tests drive the controller layer through its command factories, replacing interfaces with
 * recording proxies (Fake<T>) and reaching private members and fields through reflection. In
 * ModelControllersTests, xUnit builds a fresh instance per test, so Facade, CIds and the factories
 * are rebuilt each time; static state, such as PhoneCTIDatabaseController.IsLampEnabled or the
 * FindCmdQueue singleton, is not, so those tests reset it first. A test points Facade.Controller
 * at either a Fake or a real Ctip2Controller, executes commands, feeds results by invoking the
 * controller's private protocol handlers, and asserts on what was recorded or raised. Commands
 * reach a controller only through Facade, so Controller must be set before Execute.
 * GalroliaCryptoTests checks password encryption against a freshly generated RSA key, and
 * SIPControllerTests places and takes calls between a SIPController and a second phone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using QualaZo.Controller;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
using QualaZo.Controller.Model.BookCollectorControllerCommands;
using QualaZo.Controller.Model.Conferences;
using QualaZo.Controller.Model.PhoneCTI;
using QualaZo.Controller.Model.Redirector;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Controller.Model.SIP;
using QualaZo.Controller.Model.VoIP;
using QualaZo.Controller.Model.TerminalTypeController;
using QualaZo.Controller.Model.PhoneStateController;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController;
using QualaZo.Model.Actions;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using QualaZo.Model.ModelApi.DisplayableData;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi;
using Galrolia.Localization;
using SIPhone.Wrapper.Elements;
using Xunit;
using Phone = SIPhone.SIPhone;

namespace QualaZo.Tests.QualaZoControllerModel
{
    /// <summary>Fake of an interface: every call is recorded and answered by answer (else the return type's default).</summary>
    class Fake<T> : RealProxy
    {
        /// <summary>
        /// Each intercepted call in arrival order, under the runtime's method name: property
        /// getters and event subscriptions appear as get_X, add_X and remove_X, which is what the
        /// answer delegates in the tests match on.
        /// </summary>
        public readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();
        /// <summary>
        /// Given the method name and arguments, returns the value to hand back; returning null
        /// means the return type's default.
        /// </summary>
        readonly Func<string, object[], object> answer;

        /// <summary>
        /// The proxy takes the type T, so Object can be cast to T; with no answer, every call just
        /// gets a default.
        /// </summary>
        public Fake(Func<string, object[], object> answer = null) : base(typeof(T)) { this.answer = answer; }

        /// <summary>
        /// Every call through this object, including property and event accessors, is routed to
        /// Invoke on this instance.
        /// </summary>
        public T Object => (T)GetTransparentProxy();

        /// <summary>
        /// Single throws unless exactly one call of that name was recorded, so using Args also
        /// checks that the method ran exactly once.
        /// </summary>
        public object[] Args(string name) => Calls.Single(c => c.Name == name).Args;

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // The call is recorded before answer runs, so Calls also holds calls whose answer
            // throws.
            Calls.Add((call.MethodName, call.Args));
            var returns = ((MethodInfo)call.MethodBase).ReturnType;
            object result = answer?.Invoke(call.MethodName, call.Args);
            // Callers unbox value-type returns, so a null there would fail; Activator supplies the
            // default (false for bool, 0 for int). System.Void is itself a value type, hence the
            // explicit exclusion. For a Nullable return, CreateInstance still yields null.
            if (result == null && returns.IsValueType && returns != typeof(void)) result = Activator.CreateInstance(returns);
            // No out arguments are passed back; only the result and the call's logical context go
            // into the reply.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>The facade commands are served by: it hands each command to the given controller.</summary>
    class Facade : ICtip2ControllerTimeoutElement
    {
        /// <summary>
        /// Set by each test; every command served through this facade is visited on this
        /// controller.
        /// </summary>
        public ICtip2Controller Controller;
        /// <summary>
        /// Double dispatch: the command picks which controller method it calls, so a Fake
        /// controller records exactly that method.
        /// </summary>
        public void ServeCtip2Controller(ICtip2Cmd command) => command.VisitCtip2Controller(Controller);
        /// <summary>
        /// The cast requires the controller to also serve as ITimeoutResponder; a timeout command
        /// served while Controller cannot do so throws here.
        /// </summary>
        public void ServeTimeoutResponder(ITimeoutCmd command) => command.VisitTimeoutController((ITimeoutResponder)Controller);
    }

    /// <summary>
    /// Command ids from the generator. (Ctip2CommandsController, which adds a timeout per id, reads
    /// GalroliaSettings, which cannot load under Mono: one of its settings is a WPF GridLength.)
    /// </summary>
    class CIds : ICtip2CommandsController
    {
        /// <summary>
        /// One generator per instance, so ids handed out within a test differ until released or
        /// Reset.
        /// </summary>
        readonly CIdGenerator generator = new CIdGenerator();
        /// <summary>
        /// The timeout callback is dropped, so no per-id timeout is armed and results can arrive
        /// whenever a test feeds them.
        /// </summary>
        public ushort? GetCId(CIdTimeOut timeoutCallback) => generator.GetCid();
        /// <summary>
        /// Peeking, releasing and resetting map straight onto the generator.
        /// </summary>
        public ushort? FreeCid => generator.ShowFreeCid();
        public void ReleaseCId(ushort cid) => generator.FreeCid(cid);
        public void Reset() => generator.Reset();
    }

    public class ModelControllersTests
    {
        /// <summary>
        /// Both factories send commands through this facade, so retargeting Controller retargets
        /// every command they create.
        /// </summary>
        readonly Facade facade = new Facade();
        readonly CIds cids = new CIds();
        /// <summary>
        /// Built in the constructor because it needs the facade and cids instances of this test.
        /// </summary>
        readonly Ctip2ControllerCommandsFactory commands;
        /// <summary>
        /// CommandFactory is created without running its constructor, so only the members the tests
        /// assign (Ctip2ControllerCommandsFactory here, AppCommandFactory in one test) are set and
        /// every other field holds its default.
        /// </summary>
        readonly CommandFactory commandFactory = (CommandFactory)FormatterServices.GetUninitializedObject(typeof(CommandFactory));

        public ModelControllersTests()
        {
            // Commands from this factory are served by facade and take their ids from cids.
            commands = new Ctip2ControllerCommandsFactory(facade, cids);
            // Controllers built on commandFactory obtain their commands through this assignment.
            commandFactory.Ctip2ControllerCommandsFactory = commands;
        }

        /// <summary>The controller with the exchange link held by protocol; results are fed as the protocol raises them.</summary>
        Ctip2Controller Controller(IProtocolCtip2 protocol = null)
        {
            // A real controller on the shared factory; the private InitWaitingList is invoked
            // before any command or result reaches it.
            var controller = new Ctip2Controller(commandFactory);
            Private(controller, "InitWaitingList");
            // The protocol link is written straight into the private field; left null, the
            // controller receives only what the tests pass to its handlers.
            typeof(Ctip2Controller).GetField("protocolCtip2", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(controller, protocol);
            return controller;
        }

        /// <summary>
        /// Looks up a non-public instance method on the runtime type; if the name is missing the
        /// lookup gives null and Invoke throws, and an overloaded name makes GetMethod throw.
        /// </summary>
        static object Private(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        static DataEventArgs<ICmdResult> Result(ICmdResult result) => new DataEventArgs<ICmdResult>(result);

        [Fact]
        public void Commands_CarryTheirParam_AndAFreshCId_ToTheController()
        {
            // Reports logged in through the IsLogedIn getter; every other call gets null or a
            // default.
            var controller = new Fake<ICtip2Controller>((name, args) => name == "get_IsLogedIn" ? (object)true : null);
            facade.Controller = controller.Object;

            var park = commands.GetCallParkCmd();
            park.Param = new ParkParam { CR = "12", Channel = "3", Line_Id = "L1" };
            var change = commands.GetSendChangeReqCmd();
            // The factory already provides Param with a ChangeRow, so only the row type is set.
            change.Param.ChangeRow.RowType = ETypeOfRow.Update;
            var unregister = commands.GetUnregisterLampCmd();
            Assert.True(park.Execute());
            Assert.True(change.Execute());
            Assert.True(unregister.Execute());

            // The controller received the very ParkParam object, not a copy, stamped with the
            // command's CId.
            var sentPark = (ParkParam)controller.Args("PerformCallCmd")[0];
            Assert.Same(park.Param, sentPark);
            Assert.Equal("12", park.GetCR());
            Assert.Equal(park.CId.Value, sentPark.CId);
            Assert.Same(change.Param, controller.Args("PerformSendChangeReqCmd")[0]);
            Assert.Equal(change.CId.Value, change.Param.CId);
            Assert.Equal(unregister.CId.Value, ((UnregisterParam)controller.Args("StopObservation")[0]).CId);
            // Three commands, three distinct ids from the generator.
            Assert.Equal(3, new[] { park.CId, change.CId, unregister.CId }.Distinct().Count());
            // Each executed command registers itself exactly once with AddAsynCmdForProcess.
            Assert.Equal(3, controller.Calls.Count(c => c.Name == "AddAsynCmdForProcess"));
        }

        [Fact]
        public void Result_ReachesTheCommandWaitingWithItsCId_InvalidHoldIdSpreadsTheHeldCall()
        {
            var controller = Controller();
            // Commands now go to the real controller, whose protocol field is null.
            facade.Controller = controller;
            var reserve = commands.GetReserveReqCmd();
            reserve.Param = new ReserveReqParam { Channel = "1" };
            var unhold = new UnHoldCmd(facade, cids);
            unhold.Param = new UnHoldParam { CR = "21", Holded = new HoldedParam { CR = "20" } };
            var results = new List<object>();
            // Reserve's handler stores Data1 (the command), unhold's stores Data2 (the result),
            // which is how results[1] below can be compared with reserve itself.
            reserve.OnResult += (s, e) => results.Add(e.Data1);
            unhold.OnResult += (s, e) => results.Add(e.Data2);
            var invalid = new List<string>();
            controller.OnRemoveInvalidRoute += (s, e) => invalid.Add(e.Data);
            reserve.Execute();
            unhold.Execute();
            ushort unholdCId = unhold.CId.Value;

            // A refusal with InvalidHoldID for unhold's CId: the result goes to unhold only, the
            // route reported invalid is the held call's CR "20" rather than unhold's own "21", and
            // unhold's CId is cleared.
            var refused = new CmdNegativeResult(unholdCId, NACode.InvalidHoldID);
            Private(controller, "protocolCtip2_OnCallResult", null, Result(refused));
            Assert.Equal(new object[] { refused }, results);
            Assert.Equal(new[] { "20" }, invalid);
            Assert.Null(unhold.CId);

            // A second result for the same id finds no waiting command, so results stays at one
            // entry.
            Private(controller, "protocolCtip2_OnCallResult", null, Result(new CmdPositiveResult(unholdCId)));
            Assert.Single(results);
            // Reserve is still waiting under its own CId, so its later result reaches it.
            Private(controller, "protocolCtip2_OnCallResult", null, Result(new CmdPositiveResult(reserve.CId.Value)));
            Assert.Same(reserve, results[1]);
        }

        [Fact]
        public void ReceivedSms_IsAcknowledged_WhenItCarriesUserDataOrIsBuffered_NotASystemOrDisplayedNotice()
        {
            // The real controller receives the SMS, while acknowledgements go through the facade
            // to this fake exchange.
            var exchange = new Fake<ICtip2Controller>((name, args) => name == "get_IsLogedIn" ? (object)true : null);
            facade.Controller = exchange.Object;
            var controller = Controller();
            var received = new List<object>();
            controller.OnSMSReceive += (s, e) => received.Add(e.Data);

            // Five cases: SMS 5 carries user data, 6 is a displayed notice, 7 is buffered, 8 is a
            // system message, and the last has no SMSId; only 5 and 7 are acknowledged below.
            controller.ForceSendSMS(new SMSReceive { SMSId = "5", UserData = "hello" });
            controller.ForceSendSMS(new SMSReceive { SMSId = "6", UserData = "<Notify>Message displayed</Notify>" });
            controller.ForceSendSMS(new SMSReceive { SMSId = "7", Buffered = true });
            controller.ForceSendSMS(new SMSReceive { SMSId = "8", UserData = "hello", IsSystem = true });
            controller.ForceSendSMS(new SMSReceive { UserData = "hello" });
            // Only the buffered ACK (a1) is acknowledged back; a2 is not.
            Private(controller, "protocolCtip2_OnSMSAcknowledge", null, new DataEventArgs<object>(new SMSAck { ACKId = "a1", Buffered = true }));
            Private(controller, "protocolCtip2_OnSMSAcknowledge", null, new DataEventArgs<object>(new SMSAck { ACKId = "a2" }));

            // Every SMS is raised to subscribers, whether or not it is acknowledged.
            Assert.Equal(5, received.Count);
            Assert.Equal(new[] { "5", "7" }, exchange.Calls.Where(c => c.Name == "PerformSMSReceiveAckReq").Select(c => ((ReceiveAckReqParam)c.Args[0]).SMSId));
            Assert.Equal("a1", ((AcknowledgeAckReqParam)exchange.Args("PerformSMSAcknowledgeAckReq")[0]).ACKId);
        }

        [Fact]
        public void ProtocolResults_AreRaisedUnderTheControllerEvents_AndRequestsGoToTheirProtocolMethods()
        {
            // A fake protocol, so requests the controller forwards can be read back from its
            // Calls.
            var protocol = new Fake<IProtocolCtip2>();
            var controller = Controller(protocol.Object);
            var raised = new List<string>();
            controller.OnStopObservationResult += (s, e) => raised.Add("stop");
            controller.OnStartObservationResult += (s, e) => raised.Add("start");
            controller.OnLogStreamResult += (s, e) => raised.Add("log");
            controller.OnSMSRegisterReqCmdResult += (s, e) => raised.Add("smsRegister");
            controller.OnGroupDialREQResult += (s, e) => raised.Add("groupDial");
            controller.OnAutoChangeReqMarker += (s, e) => raised.Add("marker");
            // Distinguishes a closed event that carries data from one that does not.
            controller.OnConnectionClosedStateEvent += (s, e) => raised.Add(e.Data != null ? "closed" : "closed without data");

            // Handler names differ from event names: Release raises StopObservation, Register
            // raises StartObservation, and PhoneLog raises LogStream.
            Private(controller, "protocolCtip2_OnReleaseResult", null, Result(new CmdPositiveResult(1)));
            Private(controller, "protocolCtip2_OnRegisterResult", null, Result(new CmdPositiveResult(1)));
            Private(controller, "protocolCtip2_OnPhoneLogResult", null, Result(new CmdPositiveResult(1)));
            Private(controller, "protocolCtip2_OnSMSRegisterReqResult", null, Result(new CmdPositiveResult(1)));
            Private(controller, "protocolCtip2_OnGroupDialReqResult", null, Result(new CmdPositiveResult(1)));
            // Two marker records give one "marker" entry in the expected list, so the second does
            // not raise the event again.
            Private(controller, "protocolCtip2_OnMarkerRecord", null, new DataEventArgs<object>("m1"));
            Private(controller, "protocolCtip2_OnMarkerRecord", null, new DataEventArgs<object>("m2"));
            // Disconnecting raises the closed event with data, giving "closed".
            Private(controller, "DoOnDisconnected");
            Assert.Equal(new[] { "stop", "start", "log", "smsRegister", "groupDial", "marker", "closed" }, raised);

            var register = new SMSRegisterReqParam();
            controller.PerformSMSRegisterReqCmd(register);
            Assert.Same(register, protocol.Args("PerformSMSRegisterReqCmd")[0]);
            // Registering for SMS sends no receive acknowledgement along with it.
            Assert.DoesNotContain(protocol.Calls, c => c.Name == "PerformSMSReceiveAckReqCmd");
        }

        [Fact]
        public void ContactSync_EndsWithTheRowEndOfThePhoneBook_NotOfAnotherBatchOrTheHistory()
        {
            var controller = Controller();
            int ended = 0;
            controller.OnContactSyncEnded += (s, e) => ended++;
            // Each batch is an AddRow followed by a row of the given last type, both of one sync
            // type.
            DataEventArgs<ISyncReqResult> Batch(ETypeOfSync sync, ETypeOfRow last) => new DataEventArgs<ISyncReqResult>(new SyncReqResult(new List<Row>
            {
                new Row { RowType = ETypeOfRow.AddRow, SyncType = sync },
                new Row { RowType = last, SyncType = sync },
            }));

            // Book batch ending in AddRow: the sync is not over.
            Private(controller, "protocolCtip2_OnSyncReqRecordsFeedback", null, Batch(ETypeOfSync.Book, ETypeOfRow.AddRow));
            // A RowEnd of the call history does not end the contact sync.
            Private(controller, "protocolCtip2_OnSyncReqRecordsFeedback", null, Batch(ETypeOfSync.HistoryCall, ETypeOfRow.RowEnd));
            Assert.Equal(0, ended);
            // Only a Book batch ending in RowEnd raises OnContactSyncEnded, exactly once.
            Private(controller, "protocolCtip2_OnSyncReqRecordsFeedback", null, Batch(ETypeOfSync.Book, ETypeOfRow.RowEnd));
            Assert.Equal(1, ended);
        }

        [Fact]
        public void SyncCommands_EachForwardTheOneBatchOfTheirOwnSyncType()
        {
            var handlers = new List<EventHandler<DataEventArgs<ISyncReqResult>>>();
            // The fake keeps a real handler list in place of the event, so the commands' subscribe
            // and unsubscribe calls take effect.
            var exchange = new Fake<ICtip2Controller>((name, args) =>
            {
                if (name == "add_OnSyncReqRecordsFeedback") handlers.Add((EventHandler<DataEventArgs<ISyncReqResult>>)args[0]);
                if (name == "remove_OnSyncReqRecordsFeedback") handlers.Remove((EventHandler<DataEventArgs<ISyncReqResult>>)args[0]);
                return name == "get_IsLogedIn" ? (object)true : null;
            });
            facade.Controller = exchange.Object;
            // Both commands start from the factory's default sync type, which this test treats as
            // the book; the second is switched to the history on the next line.
            var book = commands.GetSyncReqCmd("m", 2);
            var history = commands.GetSyncReqCmd("h", 2);
            history.Param.SyncType = ETypeOfSync.HistoryCall;
            var got = new List<string>();
            book.OnRecordsFeedback += (s, e) => got.Add("book " + e.Data.Row[0].Marker);
            history.OnRecordsFeedback += (s, e) => got.Add("history " + e.Data.Row[0].Marker);
            book.Execute();
            history.Execute();
            void Batch(ETypeOfSync sync, string marker)
            {
                // Iterates over a copy because a handler may unsubscribe while running, which
                // removes it from handlers.
                foreach (var handler in handlers.ToList())
                    handler(exchange.Object, new DataEventArgs<ISyncReqResult>(new SyncReqResult(new List<Row> { new Row { SyncType = sync, Marker = marker } })));
            }

            // h1 reaches only the history command, b1 only the book command, and b2 reaches
            // neither, since each command forwards just one batch of its own type.
            Batch(ETypeOfSync.HistoryCall, "h1");
            Batch(ETypeOfSync.Book, "b1");
            Batch(ETypeOfSync.Book, "b2");
            Assert.Equal(new[] { "history h1", "book b1" }, got);
        }

        [Fact]
        public void BookSearch_FillsThePagedList_OfTheBookCollector()
        {
            // A fake with no answers, so IsLogedIn reads false.
            facade.Controller = new Fake<ICtip2Controller>().Object;
            var search = new BookSearchController(commandFactory);
            var collector = new BookCollectorController(15);
            search.Assign(new BookContentHandler(new BookCommandFactory(collector)));
            DataEventArgs<IDBResult> Found(string number) => new DataEventArgs<IDBResult>(new DBResult(0, new RowBook { PhoneNumber = number, Comment = "c" + number }));

            // Page size 2: records are held until two have arrived.
            search.NewSearch(new BookSearchCriteria { Size = 2 });
            search.DoOnIDBRecord(null, Found("201"));
            // A record event without data adds nothing, and the list stays empty after the first
            // record.
            search.DoOnIDBRecord(null, new DataEventArgs<IDBResult>(null));
            Assert.Empty(collector.DataSource.DataList);
            search.DoOnIDBRecord(null, Found("202"));

            // PhoneNumber comes out as PhoneNo, and Comment carries over unchanged.
            Assert.Equal(new[] { "201", "202" }, collector.DataSource.DataList.Select(i => i.PhoneNo));
            Assert.Equal("c202", collector.DataSource.DataList[1].Comment);
        }

        [Fact]
        public void TerminalType_AcceptsTheTelephoneTerminals_AndReportsTheOthers()
        {
            var controller = new TerminalTypeController(commandFactory);
            int invalid = 0;
            controller.OnInvalidTerminalEvent += (s, e) => invalid++;

            // Five terminal types are accepted without raising OnInvalidTerminalEvent.
            foreach (var type in new[] { ETerminalType.CTS, ETerminalType.Sub, ETerminalType.CTSoIP, ETerminalType.SuboIP, ETerminalType.SubISDN })
                Assert.True(controller.OnIdArrive(new ClientInfo { PhoneType = type }));
            Assert.Equal(0, invalid);
            // A GSM trunk and a missing ClientInfo are both refused, each raising the event once,
            // so the count is 2.
            Assert.False(controller.OnIdArrive(new ClientInfo { PhoneType = ETerminalType.TrGSM }));
            Assert.False(controller.OnIdArrive(null));
            Assert.Equal(2, invalid);
        }

        [Fact]
        public void RegisteringTheLamps_AsksForThemAndLetsTheStatusEventsThrough()
        {
            var exchange = new Fake<ICtip2Controller>();
            facade.Controller = exchange.Object;
            // A static flag shared across tests, so it is cleared before the check.
            PhoneCTIDatabaseController.IsLampEnabled = false;
            // Starting lamp registration sends StartObservation with a null Id and switches the
            // flag on.
            Private(Controller(new Fake<IProtocolCtip2>().Object), "protocolCtip2_OnStartRegisterLamps", null, EventArgs.Empty);
            Assert.Null(((RegisterParam)exchange.Args("StartObservation")[0]).Id);
            Assert.True(PhoneCTIDatabaseController.IsLampEnabled);
        }

        [Fact]
        public void NumberLookups_AreSentOneAfterAnother_UntilTheQueueIsEmpty()
        {
            var exchange = new Fake<ICtip2Controller>((name, args) => name == "get_IsLogedIn" ? (object)true : null);
            facade.Controller = exchange.Object;
            // A private nested singleton, shared across tests, so it is cleared first.
            var queueType = typeof(PhoneCTIDatabaseController).GetNestedType("FindCmdQueue", BindingFlags.NonPublic);
            var queue = queueType.GetMethod("Instance").Invoke(null, null);
            Private(queue, "Clear");
            bool ended = false;
            // DoOnResult is a public field; here it records that the queue has drained.
            queueType.GetField("DoOnResult").SetValue(queue, (EventHandler<DataEventArgs<ICmdResult>>)((s, e) => ended = true));
            var first = commands.GetFindSubCmd();
            var second = commands.GetFindSubCmd();
            queueType.GetMethod("Add").Invoke(queue, new object[] { first });
            queueType.GetMethod("Add").Invoke(queue, new object[] { second });

            // Two lookups queued, only the first is sent.
            Assert.Single(exchange.Calls, c => c.Name == "PerformDBCmd");
            first.Result(new CmdPositiveResult(first.CId.Value));
            // The first result releases the second lookup: two PerformDBCmd calls in all.
            Assert.Equal(2, exchange.Calls.Count(c => c.Name == "PerformDBCmd"));
            second.Result(new CmdPositiveResult(second.CId.Value));
            // The second result empties the queue, which triggers DoOnResult.
            Assert.True(ended);
        }

        [Fact]
        public void DiallingALocalConferenceWithoutParts_DialsItOnceTheExchangeReportsIt()
        {
            var exchange = new Fake<ICtip2Controller>();
            facade.Controller = exchange.Object;
            var conferences = new ConferencesController(commandFactory);
            // The controller is told it may cooperate before any dialling.
            conferences.DoOnReadyForCooperation(null, null);
            int added = 0;
            conferences.OnNewConference += (s, e) => added++;

            // Dialling "300" with no conference id sends BEGIN; the exchange's report of
            // conference "9" then sends DIAL for "9", the command name being the second argument
            // of PerformConfCmd.
            conferences.Dial(new Conference { Number = "300" }, null);
            conferences.CreateConference(new Conference { ConfId = new ConferenceId("9") });
            Assert.Equal(new[] { "BEGIN", "DIAL" }, exchange.Calls.Where(c => c.Name == "PerformConfCmd").Select(c => c.Args[1].ToString()));
            Assert.Equal("9", ((ConfDialParam)exchange.Calls.Last(c => c.Name == "PerformConfCmd").Args[0]).ConfId);

            // Across the two reports ("9" and "10"), OnNewConference is raised once.
            conferences.CreateConference(new Conference { ConfId = new ConferenceId("10") });
            Assert.Equal(1, added);
        }

        /// <summary>
        /// Keeps the last services handed over and observes one fixed line id.
        /// </summary>
        class ServicesObserver : IServicesObserver
        {
            public IServicesCollection Received;
            public ServicesObserver(string id) { ObservedObjectId = new ProtocolObjectId(id); }
            public IProtocolObjectId ObservedObjectId { get; }
            public void DoOnServices(object sender, DataEventArgs<IServicesCollection> e) => Received = e.Data;
        }

        /// <summary>A sent GET reports success, and a further observer of an observed line gets that line's services.</summary>
        [Fact]
        public void Services_GetIsReportedSent_AndAnObserverGetsTheServicesOfItsOwnLine()
        {
            facade.Controller = new Fake<ICtip2Controller>().Object;
            var services = new ServicesController(commandFactory);
            var first = new ServicesObserver("100");
            Assert.True(services.AddServicesObserver(first));
            Assert.True(services.AddServicesObserver(new ServicesObserver("200")));
            // GetServices returns true once the GET has gone out.
            Assert.True(services.GetServices(first));

            var second = new ServicesObserver("200");
            Assert.True(services.AddServicesObserver(second));
            Assert.Equal(new ProtocolObjectId("200"), second.Received.Id);
        }

        [Fact]
        public void Services_AGetTheExchangeAnswers_GivesTheWaitingObserverItsLinesServices()
        {
            var protocol = new Fake<IProtocolCtip2>();
            var controller = Controller(protocol.Object);
            facade.Controller = controller;
            var services = new ServicesController(commandFactory);
            var observer = new ServicesObserver("100");
            Assert.True(services.AddServicesObserver(observer));
            Assert.True(services.GetServices(observer));
            // Nothing reaches the observer before the exchange answers.
            Assert.Null(observer.Received);

            // The answer is matched by the CId stamped on the GetServiceParam that was sent to the
            // protocol.
            Private(controller, "protocolCtip2_OnServicesResult", null, Result(new CmdPositiveResult(((GetServiceParam)protocol.Args("GetServices")[0]).CId)));
            Assert.Equal(new ProtocolObjectId("100"), observer.Received.Id);
        }

        [Fact]
        public void SettingTheAudioDevices_SetsThemAndReportsSuccess()
        {
            var voip = new Fake<IVoIPController>();
            // The content fake visits each VoIP command on the voip fake, standing in for the real
            // dispatch.
            var content = new Fake<IContentFacade>((name, args) =>
            {
                if (name == "ServeVoIPController") ((IVoIPCmd)args[0]).VisitVoIPController(voip.Object);
                return null;
            });
            Assert.True(new SetMultimediaDeviceCmd(content.Object) { InputDevice = 2, OutputDevice = 3 }.Execute());
            // The input and output devices reach SetAudioDevice in that order, 2 then 3.
            Assert.Equal(new object[] { 2, 3 }, voip.Args("SetAudioDevice"));
        }

        [Fact]
        public void SaltFeedback_ReachesASubscriberThatSubscribedBeforeTheParamWasSet()
        {
            EventHandler<DataEventArgs<object>> feedback = null;
            var exchange = new Fake<ICtip2Controller>((name, args) =>
            {
                // The fake keeps the handler the command subscribes, so the test can raise the
                // feedback itself.
                if (name == "add_OnGetSaltREQFeedback") feedback = (EventHandler<DataEventArgs<object>>)args[0];
                return null;
            });
            facade.Controller = exchange.Object;
            var salt = commands.GetGetSaltCmd();
            object got = null;
            // Subscribing before Param is set must still work: the feedback raised after Execute
            // reaches this handler.
            salt.OnGetSaltFeedback += (s, e) => got = e.Data;
            salt.Param = new GetSaltREQParam { Login = "204" };
            Assert.True(salt.Execute());
            feedback(exchange.Object, new DataEventArgs<object>("salt"));
            Assert.Equal("salt", got);
        }

        /// <summary>A forwarding report with on/off but no ring count, status or type still switches the button.</summary>
        [Fact]
        public void ForwardingReport_WithoutRingCountStatusOrType_SwitchesTheButton()
        {
            // The report carries only on/off and a number; ring count, status and type are left
            // unset.
            var report = new Fake<IServicesCollection>((name, args) => name == "get_Fwd" ? new FwdParam { OnOff = EOnOff.On, Number = "200" } : null).Object;
            var button = new SeldaRix.Data.ContactFwd { RingCount = 3, Status = "Busy", Type = "All" };
            // Private static method, invoked with the report and the button.
            typeof(PhoneCTIContactServiceSupervisor).GetMethod("ModifyServiceState", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { report, button });
            Assert.True(button.IsOn);
            // The number is taken from the report, while the button's ring count 3, status and
            // type stay as they were.
            Assert.Equal(new object[] { "200", 3, "Busy", "All" }, new object[] { button.Number, button.RingCount, button.Status, button.Type });
        }

        /// <summary>A speaker request the exchange refuses asks the user to move the handset himself.</summary>
        [Fact]
        public void RefusedSpeakerRequest_AsksTheUserToMoveTheHandset()
        {
            var shown = new List<IDisplayData>();
            var view = new Fake<IAppContentFacade>((name, args) =>
            {
                // Collects the data of every PutOnDisplayCmd the view is asked to serve.
                if (name == "ServeStateController") shown.Add(((PutOnDisplayCmd)args[0]).Data);
                return null;
            });
            commandFactory.AppCommandFactory = new AppCommandFactory(view.Object, new Fake<IGUIDialog>().Object);
            // Built without its constructor; only cFactory is set, which is all the result handler
            // below uses.
            var phone = FormatterServices.GetUninitializedObject(typeof(PhoneStateController));
            typeof(PhoneStateController).GetField("cFactory", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(phone, commandFactory);
            var speaker = commands.GetSpeakerReqCmd();
            speaker.Param.OnOff = EOnOff.On;

            // The exchange refuses switching the speaker on with a plain ERROR.
            Private(phone, "cmdPick_OnResult", null, new DataEventMultiArgs<ISpeakerReqCmd, ICmdResult>(speaker, new CmdNegativeResult(NACode.ERROR)));
            // Exactly one message is shown, with the localized handset text as its support info.
            Assert.Equal(I18N._("Pick the handset down"), Assert.Single(shown).SupportInfo);
        }
    }

    public class GalroliaCryptoTests
    {
        [Fact]
        public void Password_EncryptedWithThePublicKey_IsTheSaltAndPasswordForThePrivateKey()
        {
            var generator = new RsaKeyPairGenerator();
            // A fresh 1024-bit RSA key each run; only the public half is given to the code, as
            // PEM.
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
            var pem = new StringWriter();
            new PemWriter(pem).WriteObject(keys.Public);

            // Password "1234" with salt "salt9"; the result is Base64 text.
            string sent = GalroliaCrypto.EncryptGalroliaPassword("1234", "salt9", pem.ToString(), true);

            // PKCS#1 v1.5 RSA decryption with the private key reverses the encryption.
            var cipher = new Pkcs1Encoding(new RsaEngine());
            cipher.Init(false, keys.Private);
            byte[] data = Convert.FromBase64String(sent);
            // The plaintext is the salt followed directly by the password: "salt9" + "1234" =
            // "salt91234".
            Assert.Equal("salt91234", Encoding.UTF8.GetString(cipher.ProcessBlock(data, 0, data.Length)));
        }
    }

    /// <summary>SIPController over SIPhone and the pjsua2 stand-in, whose registrar is in-process.</summary>
    [Collection("pjsua2 stand-in")]
    public class SIPControllerTests : IDisposable
    {
        /// <summary>
        /// The controller gets a CommandFactory with no constructor run, as in the other tests.
        /// </summary>
        readonly SIPController sip = new SIPController((CommandFactory)FormatterServices.GetUninitializedObject(typeof(CommandFactory)));
        readonly Phone peer = new Phone();

        /// <summary>
        /// Runs after each test, shutting down both the controller and the peer's library.
        /// </summary>
        public void Dispose() { sip.Close(); peer.CloseLibrary(); }

        [Fact]
        public void Calls_AreFoundByTheirExchangeReference_AndIncomingCallsHandedOn()
        {
            sip.Init();
            sip.Connect("3301@pbx.test", "secret");
            // The peer answers every incoming call by its call id.
            peer.OnIncomingCall += (s, e) => peer.AnswerCall(e.Data.CallObject.getId().Value);
            peer.CreateAccount("3302@pbx.test", "secret");
            peer.ReRegisterAccount();
            var incoming = new List<CallElement>();
            sip.OnIncomingCall += (s, e) => incoming.Add(e.Data);
            Assert.True(sip.IsSIPConnected);

            // MakeCall returns the call id and files it under the exchange reference "17".
            int id = sip.MakeCall("sip:3302@pbx.test", "17").Value;
            Assert.Equal(id, sip.GetCallIDFromCR("17"));
            Assert.Equal(id, sip.FirstCR);
            // An unknown reference gives null rather than throwing.
            Assert.Null(sip.GetCallIDFromCR("18"));
            sip.DropCall(id, pjsip_status_code.PJSIP_SC_DECLINE);
            // Dropping the call removes its reference.
            Assert.Null(sip.GetCallIDFromCR("17"));

            peer.MakeCall("sip:3301@pbx.test");
            // A call from the peer is handed on through OnIncomingCall exactly once.
            Assert.Single(incoming);

            // Losing readiness for cooperation disconnects SIP.
            sip.DoOnNoLongerReadyForCooperation(null, EventArgs.Empty);
            Assert.False(sip.IsSIPConnected);
        }
    }
}
