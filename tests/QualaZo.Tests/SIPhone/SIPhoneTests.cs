/*
 * Tests the SIPhone wrapper against an in-process SIP endpoint whose registrar connects the phones
 * registered in the same process, covering registration, the call life cycle, transfers, DTMF and
 * buddies. Register creates each phone, remembers it so that Dispose closes its library, and
 * copies every logged SIP message into a shared list. Sent filters that list down to outgoing
 * requests of one method, and that is how the tests check what was sent. Call state is checked
 * through events, through the phone's State, or through the SIPCall found by id on the account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SIPhone.Wrapper;
using SIPhone.Wrapper.Elements;
using Xunit;
using Phone = SIPhone.SIPhone;

namespace QualaZo.Tests.SIPhone
{
    /// <summary>
    /// SIPhone over the pjsua2 stand-in, whose registrar is in-process: phones registered here call
    /// each other; the SIP messages sent are read from the log SIPhone raises. The stand-in is one
    /// per process, so the classes that use it share a collection and never run side by side.
    /// </summary>
    [Collection("pjsua2 stand-in")]
    public class SIPhoneTests : IDisposable
    {
        /// <summary>
        /// Every phone a test creates; xUnit calls Dispose after each test, which closes all of
        /// them.
        /// </summary>
        readonly List<Phone> phones = new List<Phone>();
        /// <summary>
        /// Raw log lines from all phones in the test. Register's handler and Sent lock it, because
        /// the DTMF test polls it while INFO messages are still being logged.
        /// </summary>
        readonly List<string> log = new List<string>();

        public void Dispose() { foreach (var p in phones) p.CloseLibrary(); }

        /// <summary>A phone for user@pbx.test, registered; with autoAnswer it answers 200 on every incoming call.</summary>
        Phone Register(string user, bool autoAnswer = false)
        {
            var phone = new Phone();
            phones.Add(phone);
            // The sender is the LogEntry itself, and its msg holds the text that Sent matches
            // against.
            phone.OnLogMessageIncoming += (s, e) => { lock (log) log.Add(((LogEntry)s).msg); };
            // Answers by the incoming call's id with AnswerCall's default status.
            if (autoAnswer) phone.OnIncomingCall += (s, e) => phone.AnswerCall(e.Data.CallObject.getId().Value);
            // CreateAccount on its own does not register; ReRegisterAccount sends the REGISTER.
            phone.CreateAccount(user + "@pbx.test", "secret");
            phone.ReRegisterAccount();
            return phone;
        }

        /// <summary>
        /// The trailing space keeps the method name whole. The result is a snapshot in log order,
        /// so [0] and [1] are the first and second such request.
        /// </summary>
        string[] Sent(string method) { lock (log) return log.Where(m => m.StartsWith("TX Request msg " + method + " ")).ToArray(); }

        /// <summary>
        /// Fetches the underlying SIPCall through the account so a test can read its State and
        /// PreviousState directly.
        /// </summary>
        SIPCall CallOf(Phone phone, int id) => (SIPCall)phone.AccountObject.GetCall(id).CallObject;

        [Fact]
        public void CreateAccount_RegistersOnlyWhenAsked_AndUnregisters()
        {
            var phone = new Phone();
            phones.Add(phone);
            int changes = 0;
            phone.OnRegisterStateChange += (s, e) => changes++;
            phone.OnLogMessageIncoming += (s, e) => log.Add(((LogEntry)s).msg);
            phone.CreateAccount("1101@pbx.test", "secret");
            Assert.False(phone.AccountObject.Registered);
            Assert.Empty(Sent("REGISTER"));

            phone.ReRegisterAccount();
            Assert.True(phone.AccountObject.Registered);
            Assert.Equal(pjsip_status_code.PJSIP_SC_OK, phone.AccountObject.getInfo().regStatus);
            Assert.Contains("REGISTER sip:pbx.test SIP/2.0", Sent("REGISTER")[0]);
            Assert.Contains("Expires: 120", Sent("REGISTER")[0]);

            phone.UnRegisterAccount();
            Assert.False(phone.AccountObject.Registered);
            Assert.Contains("Expires: 0", Sent("REGISTER")[1]);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void MakeCall_Hold_UnHold_HangUp_GoThroughTheStatesInOrder()
        {
            var a = Register("1201");
            var b = Register("1202", autoAnswer: true);
            var states = new List<pjsip_inv_state>();
            pjsip_inv_state beforeUnhold = 0;
            // Records a state only when it differs from the last one recorded, so repeated events
            // for the same state count once.
            a.OnCallStateChange += (s, e) =>
            {
                var call = (SIPCall)s;
                if (states.LastOrDefault() != call.State) states.Add(call.State);
                // UNHOLDING never appears as the current state in the list below; it is seen only
                // as PreviousState, on the way back to CONFIRMED.
                if (call.PreviousState == pjsip_inv_state.PJSIP_INV_STATE_UNHOLDING) beforeUnhold = call.PreviousState;
            };

            int id = a.MakeCall("sip:1202@pbx.test").Value;
            Assert.True(a.ReturnCalls().Single().AudioOn);
            a.HoldCall(id);
            a.UnHoldCall(id);
            a.HangUpCall(id);

            Assert.Equal(new[]
            {
                pjsip_inv_state.PJSIP_INV_STATE_CALLING, pjsip_inv_state.PJSIP_INV_STATE_CONFIRMED,
                pjsip_inv_state.PJSIP_INV_STATE_HOLDING, pjsip_inv_state.PJSIP_INV_STATE_CONFIRMED,
                pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED,
            }, states.ToArray());
            Assert.Equal(pjsip_inv_state.PJSIP_INV_STATE_UNHOLDING, beforeUnhold);
            Assert.Single(Sent("BYE"));
            // After hang-up, ReturnCalls gives null on both sides, not an empty list.
            Assert.Null(a.ReturnCalls());
            Assert.Null(b.ReturnCalls());
        }

        [Fact]
        public void MakeCall_IsRefusedWhileAnotherRings_AndEndsOnAnUnknownNumber()
        {
            var a = Register("1301");
            var b = Register("1302");
            b.OnIncomingCall += (s, e) => b.AnswerCall(e.Data.CallObject.getId().Value, (pjsip_status_code)180);

            Assert.NotNull(a.MakeCall("sip:1302@pbx.test"));
            Assert.Equal(pjsip_inv_state.PJSIP_INV_STATE_EARLY, a.State);
            Assert.Null(a.MakeCall("sip:1302@pbx.test"));

            var c = Register("1303");
            Assert.NotNull(c.MakeCall("sip:1999@pbx.test"));
            Assert.Equal(pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED, c.State);
            Assert.Null(c.ReturnCalls());
        }

        [Fact]
        public void MakeCall_StaysRefusedWhileAnotherRings()
        {
            var a = Register("1311");
            var b = Register("1312");
            b.OnIncomingCall += (s, e) => b.AnswerCall(e.Data.CallObject.getId().Value, (pjsip_status_code)180);

            Assert.NotNull(a.MakeCall("sip:1312@pbx.test"));
            Assert.Null(a.MakeCall("sip:1312@pbx.test"));
            Assert.Equal(pjsip_inv_state.PJSIP_INV_STATE_EARLY, a.State);
            Assert.Null(a.MakeCall("sip:1312@pbx.test"));
        }

        [Fact]
        public void IncomingCall_IsReportedAndAnswered()
        {
            var a = Register("1401");
            CallElement incoming = null;
            int answered = 0;
            a.OnIncomingCall += (s, e) => incoming = e.Data;
            a.OnCallAnswer += (s, e) => answered++;

            // Delivers an incoming call from an unregistered caller straight through the endpoint
            // and returns its id, which also appears in the call text.
            int id = Endpoint.instance().deliverIncomingCall("sip:2401@pbx.test", "sip:1401@pbx.test");
            Assert.True(incoming.IsIncoming());
            Assert.Equal("Call " + id + " : <sip:2401@pbx.test>; INCOMING", incoming.GetCallText());

            a.AnswerCall(id);
            Assert.Equal(pjsip_inv_state.PJSIP_INV_STATE_CONFIRMED, CallOf(a, id).State);
            Assert.True(incoming.AudioOn);
            Assert.Equal(1, answered);
            Assert.Contains(log, m => m.StartsWith("TX Response msg 200/INVITE"));

            a.HangUpCall(id);
            Assert.Single(Sent("BYE"));
            Assert.Null(a.ReturnCalls());
        }

        [Fact]
        public void Transfers_SendReferWithReferSubFalse_AndEndTheCalls()
        {
            var a = Register("1501");
            Register("1502", autoAnswer: true);
            Register("1503", autoAnswer: true);

            int blind = a.MakeCall("sip:1502@pbx.test").Value;
            a.XferCall(blind, "sip:1503@pbx.test");
            string refer = Sent("REFER").Single();
            Assert.Contains("Refer-To: <sip:1503@pbx.test>\r\n", refer);
            Assert.Contains("Refer-Sub: false\r\n", refer);
            Assert.Null(a.ReturnCalls());

            // The attended transfer sends its REFER to the held party, with Refer-To naming the
            // consult target and a Replaces parameter. The consult call passes through
            // TRANSFERRING to DISCONNECTED.
            int held = a.MakeCall("sip:1502@pbx.test").Value;
            int consult = a.MakeCall("sip:1503@pbx.test").Value;
            // Taken before the transfer, while the consult call can still be looked up; afterwards
            // ReturnCalls is null.
            var replaced = CallOf(a, consult);
            a.XferCallReplaces(held, consult);
            refer = Sent("REFER").Last();
            Assert.StartsWith("TX Request msg REFER to sip:1502@pbx.test:", refer);
            Assert.Contains("Refer-To: <sip:1503@pbx.test?Replaces=", refer);
            Assert.Contains("Refer-Sub: false\r\n", refer);
            Assert.Equal(pjsip_inv_state.PJSIP_INV_STATE_TRANSFERRING, replaced.PreviousState);
            Assert.Equal(pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED, replaced.State);
            Assert.Null(a.ReturnCalls());
        }

        [Fact]
        public void SendDTMFInfo_SendsOneInfoPerDigit()
        {
            var a = Register("1601");
            Register("1602", autoAnswer: true);
            int id = a.MakeCall("sip:1602@pbx.test").Value;

            a.SendDTMFInfo(id, "4#");
            // INFO requests are logged without waiting, so the test polls up to 50 times at 100
            // ms, about 5 seconds in all, until two appear.
            for (int i = 0; i < 50 && Sent("INFO").Length < 2; i++) Thread.Sleep(100);

            var info = Sent("INFO");
            Assert.Equal(2, info.Length);
            // Each digit gets its own INFO with a dtmf-relay body giving Signal and a Duration of
            // 160.
            Assert.All(info, m => Assert.Contains("Content-Type: application/dtmf-relay\r\n", m));
            Assert.EndsWith("\r\n\r\nSignal=4\r\nDuration=160", info[0]);
            Assert.EndsWith("\r\n\r\nSignal=#\r\nDuration=160", info[1]);
        }

        [Fact]
        public void Buddies_AreAddedFoundAndRemoved()
        {
            var a = Register("1701");
            a.AddBuddy("sip:2701@pbx.test");
            a.AddBuddy("sip:2702@pbx.test");
            Assert.Equal(2, a.ReturnBuddies().Count);
            Assert.NotNull(a.BuddyFind("sip:2702@pbx.test"));

            // RemoveBuddy takes a list index: 0 removes the first buddy added (2701), and the
            // out-of-range 5 changes nothing.
            a.RemoveBuddy(0);
            Assert.Null(a.BuddyFind("sip:2701@pbx.test"));
            Assert.Same(a.BuddyFind("sip:2702@pbx.test"), a.ReturnBuddies().Single().BuddyObject);
            a.RemoveBuddy(5);
            Assert.Single(a.ReturnBuddies());
        }

        [Fact]
        public void CallsOnAnUnknownId_AreRefused()
        {
            var a = Register("1801");
            Register("1802", autoAnswer: true);
            int id = a.MakeCall("sip:1802@pbx.test").Value;
            // Counts every logged line, not only requests, so any message at all from the calls
            // below would fail the check.
            int sent = log.Count;

            // Each operation uses an id 100 past the live call. XferCallReplaces pairs the live id
            // with an unknown one and is refused as well.
            a.HoldCall(id + 100);
            a.UnHoldCall(id + 100);
            a.XferCall(id + 100, "sip:1803@pbx.test");
            a.XferCallReplaces(id, id + 100);
            a.HangUpCall(id + 100);
            a.AnswerCall(id + 100);

            Assert.Equal(sent, log.Count);
            Assert.Equal(pjsip_inv_state.PJSIP_INV_STATE_CONFIRMED, CallOf(a, id).State);
        }
    }
}
