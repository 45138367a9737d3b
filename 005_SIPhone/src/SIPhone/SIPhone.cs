/*
 * Wraps a PJSIP pjsua2 endpoint and one SIP account behind a single facade that the application
 * drives by call ids and buddy indexes. CreateAccount creates and starts the endpoint through
 * Initialize on first use, then builds the account and relays its events through this class's own
 * events. Later call, buddy and presence operations go through AccountObject, and many of them
 * swallow exceptions. The State property gates MakeCall so that only one outgoing call is set up
 * at a time. CloseLibrary tears down in a fixed order: calls and buddies, then the library, then
 * the endpoint object.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using SIPhone.Tools;
using SIPhone.Wrapper;
using SIPhone.Wrapper.Elements;

namespace SIPhone
{
    public class SIPhone
    {
        /// <summary>
        /// Presence choices that AccountSetOnlineStatus maps onto an RPID activity and note. Each
        /// member's ordinal is also sent as rpidId, so reordering the members changes what peers
        /// receive.
        /// </summary>
        public enum AccountState
        {
            /// <summary>
            /// User is available.
            /// </summary>
            AVAILABLE,
            /// <summary>
            /// User is busy.
            /// </summary>
            BUSY,
            /// <summary>
            /// User is on the phone.
            /// </summary>
            OTP,
            /// <summary>
            /// User is idle.
            /// </summary>
            IDLE,
            /// <summary>
            /// User has been inactive for a long period of time.
            /// </summary>
            AWAY,
            /// <summary>
            /// User will be back, means still listening to incoming calls and messages.
            /// </summary>
            BRB,
            /// <summary>
            /// Client is offline.
            /// </summary>
            OFFLINE,
        }
        #region Static Variables
        public static string PlaybackAudio = "";
        public static string RecordAudio = "";
        public static string RingAudio = "";

        public static bool StartVideoCall = true;
        public static bool ShowIncomingVideo = true;
        public static bool ShowOutgoingVideo = true;

        public static int AECTail;
        public static pjmedia_echo_flag AECType = pjmedia_echo_flag.PJMEDIA_ECHO_DEFAULT;
        public static bool AECEnabled;
        public static bool CNGEnabled;
        public static bool PLCEnabled;
        public static bool VADEnabled;
        #endregion

        #region Events
        /// <summary>
        /// Relayed unchanged from the account's registration callback, with the account's sender
        /// and arguments.
        /// </summary>
        public event EventHandler OnRegisterStateChange;

        /// <summary>
        /// Relayed from the account, carrying the CallElement of the new incoming call.
        /// </summary>
        public event EventHandler<DataEventArgs<CallElement>> OnIncomingCall;

        /// <summary>
        /// Raised when the account reports an answer, and also by AnswerCall, with this instance as
        /// sender, before it answers locally.
        /// </summary>
        public event EventHandler OnCallAnswer;

        /// <summary>
        /// Raised for every log entry the Writer reports. The sender is the writer's sender,
        /// normally the LogEntry.
        /// </summary>
        public event EventHandler OnLogMessageIncoming;

        /// <summary>
        /// Raised only when OnLogMessageIncoming also has a subscriber, because the check sits
        /// inside that handler's null test.
        /// </summary>
        public event EventHandler OnOptionsMessageIncoming;

        /// <summary>
        /// Raised after State has been copied from the SIPCall that sent the update.
        /// </summary>
        public event EventHandler OnCallStateChange;

        public event EventHandler OnCallVideoState;

        public event EventHandler OnCallPreviewVideoState;

        #endregion

        #region Properties

        /// <summary>
        /// Last known invite state. MakeCall sets it to CALLING or NULL, and call-state callbacks
        /// overwrite it. MakeCall refuses to start while it is CALLING or EARLY.
        /// </summary>
        public pjsip_inv_state State { get; set; }

        #endregion

        #region Variables
        /// <summary>
        /// Null until CreateAccount succeeds. It is reset to null when account creation throws and
        /// by CloseLibrary. The buddy and call methods that do not test it depend on their catch
        /// blocks instead.
        /// </summary>
        public SIPAccount AccountObject;
        /// <summary>
        /// Created once by CreateAccount and set back to null by CloseLibrary, so the next
        /// CreateAccount builds and starts a fresh endpoint.
        /// </summary>
        public Endpoint EndPointObject;
        #endregion

        /// <summary>
        /// Log sink passed into the endpoint's log configuration. A new one is created on every
        /// Initialize.
        /// </summary>
        public SIPWriterLog Writer = null;

        /// <summary>
        /// Expects EndPointObject to exist and libCreate to have been called already, as
        /// CreateAccount does. The library is configured, given a UDP transport and started in that
        /// order, and codec priorities are changed only after libStart.
        /// </summary>
        public void Initialize(bool oneCodec = false, uint port = 0)
        {
            Writer = new SIPWriterLog();
            Writer.OnLogMessageIncoming += OnLogMessageIncomingWriter;

            // Reset so that a fresh library never begins with MakeCall blocked by a stale CALLING
            // or EARLY state.
            State = pjsip_inv_state.PJSIP_INV_STATE_NULL;

            // msgLogging = 1 puts whole SIP messages into the log, which
            // OnLogMessageIncomingWriter scans for OPTIONS responses. The sound device clock is
            // set to 16000 Hz.
            var epConfig = new EpConfig { logConfig = { level = 5, msgLogging = 1, consoleLevel = 4, writer = Writer }, medConfig = { sndClockRate = 16000 } };
            EndPointObject.libInit(epConfig);
            var transportConfig = new TransportConfig { port = port };
            EndPointObject.transportCreate(pjsip_transport_type_e.PJSIP_TRANSPORT_UDP, transportConfig);
            EndPointObject.libStart();
            // With oneCodec, PCMA/8000/1 gets the top priority of 255 and every other codec gets
            // 0, which PJSIP treats as disabled. Outgoing offers then carry PCMA only.
            if (oneCodec)
                foreach (var codecInfo in ReturnCodecs())
                    if (codecInfo.codecId == "PCMA/8000/1") { SetCodecPriority(codecInfo.codecId, 255); }
                    else { SetCodecPriority(codecInfo.codecId, 0); }
        }

        /// <summary>
        /// Forwards every log entry, then treats an entry as an OPTIONS response when its text
        /// contains both "Response msg" and "OPTIONS" anywhere.
        /// </summary>
        void OnLogMessageIncomingWriter(object sender, EventArgs e)
        {
            if (OnLogMessageIncoming != null)
            {
                OnLogMessageIncoming(sender, EventArgs.Empty);
                //Determine SIP Packet
                if (sender != null && sender is LogEntry &&
                    (sender as LogEntry).msg.Contains("Response msg") &&
                    (sender as LogEntry).msg.Contains("OPTIONS"))
                {
                    if (OnOptionsMessageIncoming != null)
                        OnOptionsMessageIncoming(sender, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Uses the Endpoint.instance() singleton rather than EndPointObject. The capture device is
        /// set first, so if that throws, the playback device is never set, and the error is
        /// swallowed.
        /// </summary>
        public void SetDevices(int playback, int record)
        {
            try
            {
                Endpoint.instance().audDevManager().setCaptureDev(record);
                Endpoint.instance().audDevManager().setPlaybackDev(playback);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Expects "user@host" or "user@host:port". For "user@host:5070" the split gives ["user",
        /// "host", "5070"]: "user" becomes the auth name, "sip:host" becomes the registrar, and
        /// 5070 becomes the local UDP transport port. The endpoint is built only when none exists,
        /// so the port and oneCodec arguments of later calls have no effect.
        /// </summary>
        public void CreateAccount(string account, string password, bool oneCodec = false)
        {
            string[] split = account.Split(new char[] { '@', ':' });
            if (EndPointObject == null)
            {
                // uint.TryParse writes 0 on failure, so an unparsable port falls back to 0.
                uint loc = 0;
                if (split != null && split.Count() > 2 && !string.IsNullOrEmpty(split[2]))
                    uint.TryParse(split[2], out loc);
                EndPointObject = new Endpoint();
                EndPointObject.libCreate();
                Initialize(oneCodec, loc);
            }

            // With fewer than two parts, no account is created and AccountObject keeps whatever
            // value it had.
            if (split != null && split.Count() >= 2)
            {
                try
                {
                    var accountConfig = new AccountConfig();
                    // The identity keeps the whole input, port included, for example
                    // "sip:user@host:5070". The registrar uses split[1] only, so it has no port.
                    accountConfig.idUri = "sip:" + account;
                    // Registration is not sent when the account is created. ReRegisterAccount has
                    // to be called to register for the first time.
                    accountConfig.regConfig.registerOnAdd = false;
                    accountConfig.regConfig.registrarUri = "sip:" + split[1];
                    accountConfig.regConfig.retryIntervalSec = 120;
                    accountConfig.regConfig.timeoutSec = 120;

                    // Realm "*" lets this credential answer a challenge from any realm. Data type
                    // 0 means the password is given as plain text.
                    var cred = new AuthCredInfo("digest", "*", split[0], 0, password);
                    accountConfig.sipConfig.authCreds.Add(cred);

                    // Video is neither shown nor transmitted automatically. The application
                    // decides per call.
                    accountConfig.videoConfig.autoShowIncoming = false;
                    accountConfig.videoConfig.autoTransmitOutgoing = false;
                    accountConfig.videoConfig.windowFlags = 3;

                    AccountObject = new SIPAccount();
                    AccountObject.create(accountConfig);
                    // The handlers are attached only after create succeeds, so a failed creation
                    // leaves no subscriptions behind.
                    AccountObject.OnRegisterStateChange += OnAccountRegisterStateChange;
                    AccountObject.OnIncomingCall += OnAccountIncomingCall;
                    AccountObject.OnCallAnswer += OnAccountCallAnswer;
                    AccountObject.OnCallStateChange += OnCallStateUpdated;
                    AccountObject.OnCallVideoState += OnCallVideoStateUpdated;
                    AccountObject.OnCallPreviewVideoState += OnCallPreviewVideoStateUpdated;
                }
                catch
                {
                    // Leaving null makes the later methods that test AccountObject do nothing.
                    AccountObject = null;
                }
            }
        }

        void OnCallPreviewVideoStateUpdated(object sender, EventArgs e)
        {
            if (OnCallPreviewVideoState != null)
                OnCallPreviewVideoState(sender, e);
        }

        void OnCallVideoStateUpdated(object sender, EventArgs e)
        {
            if (OnCallVideoState != null)
                OnCallVideoState(sender, e);
        }

        /// <summary>
        /// Assumes the sender is a SIPCall. Any other sender would throw before subscribers are
        /// notified.
        /// </summary>
        void OnCallStateUpdated(object sender, EventArgs e)
        {
            State = (sender as SIPCall).State;
            if (OnCallStateChange != null)
                OnCallStateChange(sender, e);
        }

        void OnAccountCallAnswer(object sender, EventArgs e)
        {
            if (OnCallAnswer != null)
                OnCallAnswer(sender, e);
        }

        void OnAccountIncomingCall(object sender, DataEventArgs<CallElement> e)
        {
            if (OnIncomingCall != null)
                OnIncomingCall(sender, e);
        }

        private void OnAccountRegisterStateChange(object sender, EventArgs e)
        {
            if (OnRegisterStateChange != null)
                OnRegisterStateChange(sender, e);
        }

        /// <summary>
        /// Example: OTP sends status ONLINE, activity BUSY, note and statusText "On the phone", and
        /// rpidId "2". AVAILABLE keeps the default activity and note. OFFLINE sets only the status
        /// to OFFLINE. Any exception, including one from an undefined enum value reaching the
        /// default branch, is swallowed.
        /// </summary>
        public void AccountSetOnlineStatus(AccountState state)
        {
            if (AccountObject != null)
            {
                var accInfo = AccountObject.getInfo();
                try
                {
                    bool online = true;
                    var pInfo = new PresenceStatus();
                    switch (state)
                    {
                        case AccountState.AVAILABLE:
                            break;
                        case AccountState.BUSY:
                            pInfo.activity = pjrpid_activity.PJRPID_ACTIVITY_BUSY;
                            pInfo.note = "Busy";
                            break;
                        case AccountState.OTP:
                            pInfo.activity = pjrpid_activity.PJRPID_ACTIVITY_BUSY;
                            pInfo.note = "On the phone";
                            break;
                        case AccountState.IDLE:
                            pInfo.activity = pjrpid_activity.PJRPID_ACTIVITY_UNKNOWN;
                            pInfo.note = "Idle";
                            break;
                        case AccountState.AWAY:
                            pInfo.activity = pjrpid_activity.PJRPID_ACTIVITY_AWAY;
                            pInfo.note = "Away";
                            break;
                        case AccountState.BRB:
                            pInfo.activity = pjrpid_activity.PJRPID_ACTIVITY_UNKNOWN;
                            pInfo.note = "Be right back";
                            break;
                        case AccountState.OFFLINE:
                            online = false; break;
                        default:
                            throw new Exception();
                    }
                    pInfo.status = online ? pjsua_buddy_status.PJSUA_BUDDY_STATUS_ONLINE : pjsua_buddy_status.PJSUA_BUDDY_STATUS_OFFLINE;
                    pInfo.rpidId = ((int)state).ToString();
                    pInfo.statusText = pInfo.note;
                    AccountObject.setOnlineStatus(pInfo);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads the current online flag and sends the opposite. The new PresenceStatus carries no
        /// activity or note, so a note set earlier by AccountSetOnlineStatus is not kept.
        /// </summary>
        public void AccountToggleStatus() 
        {
            if (AccountObject != null)
            {
              AccountInfo accInfo = AccountObject.getInfo();
              bool onlineStatus = !accInfo.onlineStatus;
              AccountObject.setOnlineStatus(new PresenceStatus() { status = onlineStatus ? pjsua_buddy_status.PJSUA_BUDDY_STATUS_ONLINE : pjsua_buddy_status.PJSUA_BUDDY_STATUS_OFFLINE });
            }
        }

        /// <summary>
        /// Unregisters from the registrar without destroying the account. ReRegisterAccount can
        /// register again later.
        /// </summary>
        public void UnRegisterAccount()
        {
            if (AccountObject != null)
                AccountObject.setRegistration(false);
        }

        public void ReRegisterAccount()
        {
            if (AccountObject != null)
                AccountObject.setRegistration(true);
        }

        /// <summary>
        /// Requires the endpoint to exist, because it calls codecEnum on EndPointObject directly.
        /// Priority changes swallow errors, for example an unknown codec id.
        /// </summary>
        public System.Collections.Generic.List<CodecInfo> ReturnCodecs() { return EndPointObject.codecEnum().ToList(); }
        public void SetCodecPriority(string codecID, byte priority) { try { EndPointObject.codecSetPriority(codecID, priority); } catch { } }


        /// <summary>
        /// These attributes let the catch block receive corrupted-state exceptions raised from
        /// native code under .NET Framework. The default status is 603 Decline. When GetCall
        /// returns null, nothing is sent.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void HangUpCall(int callID, pjsip_status_code state = pjsip_status_code.PJSIP_SC_DECLINE)
        {
            try
            {
                if (AccountObject != null)
                {
                    var callObj = AccountObject.GetCall(callID);
                    if (callObj != null)
                    {
                        var op = new CallOpParam();
                        op.statusCode = state;
                        callObj.CallObject.hangup(op);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The buddy is registered with the library through addBuddy and recorded in the account's
        /// own list through CollectBuddy. There is no try block here, so failures reach the caller.
        /// </summary>
        public void AddBuddy(string url)
        {
            if (AccountObject != null)
            {
                //add new buddy
                var buddyConfig = new BuddyConfig();
                buddyConfig.uri = url;
                var sipBuddy = new SIPBuddy(AccountObject, buddyConfig);
                AccountObject.addBuddy(sipBuddy);
                AccountObject.CollectBuddy(sipBuddy);
            }
        }
        /// <summary>
        /// id is a position in enumBuddies, not a buddy id, and an index out of range is swallowed.
        /// The buddy is removed from the library first and then from the account's list. A buddy
        /// that is not a SIPBuddy reaches RemoveBuddy as null.
        /// </summary>
        public void RemoveBuddy(int id)
        {
            try
            {
                //find buddy
                var buddyLst = AccountObject.enumBuddies();
                var buddy = buddyLst[id];

                //remove buddy
                AccountObject.removeBuddy(buddy);

                //remove buddy from list
                AccountObject.RemoveBuddy(buddy as SIPBuddy);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends msg as text/plain to the buddy at position id in enumBuddies. Errors, including a
        /// missing account, are swallowed.
        /// </summary>
        public void BuddySendIM(int id, string msg)
        {
            try
            {
                //find buddy
                var buddyLst = AccountObject.enumBuddies();
                var buddy = buddyLst[id];

                //send Instant message
                var prm = new SendInstantMessageParam();
                prm.contentType = "text/plain";
                prm.content = msg;
                buddy.sendInstantMessage(prm);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends an is-typing or stopped-typing indication to the buddy at that position.
        /// </summary>
        public void BuddySendTypingIndication(int id, bool typing)
        {
            try
            {
                //find buddy
                var buddyLst = AccountObject.enumBuddies();
                var buddy = buddyLst[id];

                //send typing indication
                var prm = new SendTypingIndicationParam();
                prm.isTyping = typing;
                buddy.sendTypingIndication(prm);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null when no buddy matches or when the lookup throws, which includes a null
        /// AccountObject.
        /// </summary>
        public Buddy BuddyFind(string url)
        {
            Buddy buddy = null;
            try
            {
                buddy = AccountObject.findBuddy(url);
            }
            catch
            {
            }
            return buddy;
        }

        /// <summary>
        /// true subscribes to the buddy's presence and false unsubscribes. The buddy is chosen by
        /// position, as in RemoveBuddy.
        /// </summary>
        public void BuddySubscribePresence(int id, bool subscribe)
        {
            try
            {
                //find buddy
                var buddyLst = AccountObject.enumBuddies();
                var buddy = buddyLst[id];
                buddy.subscribePresence(subscribe);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Asks the library to refresh the presence of the buddy at position id.
        /// </summary>
        public void BuddyUpdatePresence(int id)
        {
            try
            {
                //find buddy
                var buddyLst = AccountObject.enumBuddies();
                var buddy = buddyLst[id];
                buddy.updatePresence();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The SIPCall's own State is marked HOLDING before setHold, so code that reads the call's
        /// state sees the hold at once. This class's State is not touched.
        /// </summary>
        public void HoldCall(int id)
        {
            try
            {
                var call = AccountObject.GetCall(id);
                if (call != null)
                {
                    if (call.CallObject != null && call.CallObject is SIPCall)
                    {
                        (call.CallObject as SIPCall).State = pjsip_inv_state.PJSIP_INV_STATE_HOLDING;
                    }

                    call.CallObject.setHold(new CallOpParam());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Blind transfer: sends a REFER to dest. The Refer-Sub: false header (RFC 4488) asks that
        /// no implicit subscription be created, so no NOTIFY progress reports are expected. An
        /// unknown id ends in an exception that is swallowed.
        /// </summary>
        public void XferCall(int id, string dest)
        {
            try
            {
                CallElement callID = AccountObject.GetCall(id);
                { //Blind Transfer
                    CallOpParam prm=new CallOpParam();
                    prm.txOption = new SipTxOption();
                    prm.txOption.headers = new SipHeaderVector();
                    SipHeader header1=new SipHeader();
                    
                    header1.hName = "Refer-Sub";
                    header1.hValue = "false";
                    prm.txOption.headers.Add(header1);

                    callID.CallObject.xfer(dest,prm);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Attended transfer: the REFER for call id carries a Replaces reference to call dest. Both
        /// calls must exist. The other call is marked TRANSFERRING first so that its state shows
        /// the handover.
        /// </summary>
        public void XferCallReplaces(int id, int dest)
        {
            try
            {
                CallElement callID = AccountObject.GetCall(id);
                CallElement otherCall = AccountObject.GetCall(dest);
                if (callID != null && otherCall != null)
                {

                    if (otherCall.CallObject != null && otherCall.CallObject is SIPCall)
                    {
                        (otherCall.CallObject as SIPCall).State = pjsip_inv_state.PJSIP_INV_STATE_TRANSFERRING;
                    }

                    CallOpParam prm = new CallOpParam();
                    // Options value 1 is what the code treats as consultative transfer, as its own
                    // comment notes.
                    prm.options = 1; //Consultative Transfer - Attended
                    prm.txOption = new SipTxOption();
                    prm.txOption.headers = new SipHeaderVector();

                    SipHeader header1 = new SipHeader();
                    header1.hName = "Refer-Sub";
                    header1.hValue = "false";

                    prm.txOption.headers.Add(header1);

                    callID.CallObject.xferReplaces(otherCall.CallObject, prm);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The call must exist, because its state is set to UNHOLDING before the null check. With
        /// audioon, the re-INVITE offers one or zero audio and video streams according to the
        /// call's AudioOn and VideoOn. Otherwise the CallSetting defaults apply.
        /// </summary>
        public void UnHoldCall(int id, bool audioon=false)
        {
            try
            {
                var call = AccountObject.GetCall(id);
                if (call.CallObject != null && call.CallObject is SIPCall)
                {
                    (call.CallObject as SIPCall).State = pjsip_inv_state.PJSIP_INV_STATE_UNHOLDING;
                }

                if (call != null)
                {
                    var opp = new CallOpParam() { opt = new CallSetting() { flag = 1 } };
                    if (audioon)
                    {
                        opp.opt.audioCount = call.AudioOn ? (uint)1 : (uint)0;
                        opp.opt.videoCount = call.VideoOn ? (uint)1 : (uint)0;
                    }
                    call.CallObject.reinvite(opp);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends an UPDATE with default parameters, which refreshes the session without a
        /// re-INVITE.
        /// </summary>
        public void UpdateCall(int id)
        {
            try
            {
                var call = AccountObject.GetCall(id);
                if (call != null)
                {
                    var opp = new CallOpParam();
                    call.CallObject.update(opp);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// OnCallAnswer fires before answer is called, so subscribers run even if answering then
        /// fails. The default code is 200 OK. A provisional code such as 180 can be passed instead.
        /// </summary>
        public void AnswerCall(int id, pjsip_status_code statusCode = pjsip_status_code.PJSIP_SC_OK)
        {
            try
            {
                var call = AccountObject.GetCall(id);
                if (call != null)
                {
                    if (OnCallAnswer != null)
                        OnCallAnswer.Invoke(this, EventArgs.Empty);
                    var opp = new CallOpParam() { statusCode = statusCode };
                    call.CallObject.answer(opp);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sends msg as DTMF digits using the call's default method.
        /// </summary>
        public void SendDTMF(int id, string msg)
        {
            try
            {
                var call = AccountObject.GetCall(id);
                if (call != null)
                {
                    call.CallObject.dialDtmf(msg);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null when a call is already CALLING or EARLY, or when setup fails. State becomes
        /// CALLING before the attempt and goes back to NULL on any failure.
        /// </summary>
        public int? MakeCall(String url)
        {
            int? callId = null;
            if (State != pjsip_inv_state.PJSIP_INV_STATE_CALLING && State != pjsip_inv_state.PJSIP_INV_STATE_EARLY)
            {
                State = pjsip_inv_state.PJSIP_INV_STATE_CALLING;
                try
                {
                    var call = new SIPCall(AccountObject);

                    var opp = new CallOpParam(true);
                    try
                    {
                        var callLog = new CallElement { CallObject = call, OutgoingParam = opp };
                        // The CallElement is added to Calls under a lock before makeCall, so
                        // callbacks fired during makeCall can already find it.
                        lock (AccountObject.Calls) AccountObject.Calls.Add(callLog);
                        call.makeCall(url, opp);
                        callId = call.getId();
                    }
                    catch
                    {
                        State = pjsip_inv_state.PJSIP_INV_STATE_NULL;
                    }
                }
                catch
                {
                    State = pjsip_inv_state.PJSIP_INV_STATE_NULL;
                }
                if (!callId.HasValue) State = pjsip_inv_state.PJSIP_INV_STATE_NULL;
            }
            return callId;
        }

        /// <summary>
        /// Returns at once and sends from a new foreground thread. Each character becomes one INFO
        /// request: for "12", the bodies "Signal=1\r\nDuration=160" and "Signal=2\r\nDuration=160"
        /// are sent about 300 ms apart. Errors on the thread are swallowed.
        /// </summary>
        public void SendDTMFInfo(int id, string msg)
        {
            //Async Execution
            new Thread(() =>
            {
                try
                {
                    var call = AccountObject.GetCall(id);
                    if (call != null)
                    {
                        const string cMethod = "INFO";
                        foreach (var c in msg.ToCharArray())
                        {
                            var loGoParam = new CallSendRequestParam();
                            loGoParam.method = cMethod;
                            var loOption = new SipTxOption();
                            loOption.contentType = "application/dtmf-relay";
                            loOption.msgBody = "Signal=" + c + "\r\nDuration=" + 160;
                            loGoParam.txOption = loOption;
                            call.CallObject.sendRequest(loGoParam);
                            Thread.Sleep(300);
                        }
                    }
                }
                catch
                {
                }
            }).Start();
        }

        /// <summary>
        /// Returns the account's live collection, not a copy, or null when there is no account or
        /// no calls. Callers must handle null rather than an empty collection.
        /// </summary>
        public ObservableCollection<CallElement> ReturnCalls()
        {
            ObservableCollection<CallElement> calls = null;
            if (AccountObject != null && AccountObject.Calls.Any()) calls = AccountObject.Calls;

            return calls;
        }

        /// <summary>
        /// Same contract as ReturnCalls: the account's own list, or null when it is empty or there
        /// is no account.
        /// </summary>
        public System.Collections.Generic.List<BuddyElement> ReturnBuddies()
        {
            System.Collections.Generic.List<BuddyElement> buddies = null;
            if (AccountObject != null && AccountObject.Buddies.Any()) buddies = AccountObject.Buddies;
            return buddies;
        }

        /// <summary>
        /// Calls and buddies are released before libDestroy. Dispose sits in its own try so that it
        /// still runs if libDestroy throws. Afterwards both objects are null, and CreateAccount
        /// starts everything from scratch.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        public void CloseLibrary()
        {
            try
            {
                if (AccountObject != null)
                {
                    AccountObject.RemoveAllCalls();
                    AccountObject.RemoveAllBuddies();
                    AccountObject = null;
                }
            }
            catch
            {
            }
            try
            {
                if (EndPointObject != null)
                {
                    EndPointObject.libDestroy();
                }

                if (Writer != null)
                {
                    // The handler is detached so that the discarded writer no longer keeps this
                    // instance reachable or raises its events.
                    Writer.OnLogMessageIncoming -= OnLogMessageIncomingWriter;
                    Writer = null;
                }
            }
            catch
            {
            }

            try
            {
                if (EndPointObject != null)
                {
                    EndPointObject.Dispose();
                    EndPointObject = null;
                }
            }
            catch
            {
            }
        }

        public void SetVideoWinPos(int callId, int x, int y)
        {
        }

        public void SetVideoWinSize(int callId, int w, int h)
        {
        }

        public IntPtr GetVideoWinHWND(int callId)
        {
            IntPtr ptr = IntPtr.Zero;

            return ptr;
        }

        public IntPtr GetPreviewWinHWND(int callId)
        {
            IntPtr ptr = IntPtr.Zero;

            return ptr;
        }

        public void SetPrevWinPos(int callId, int x, int y)
        {
        }

        public void SetPrevWinSize(int callId, int w, int h)
        {
        }

        public void PrevWinStart(int callId)
        {
        }

        public void PrevWinStop(int callId)
        {
        }
        
        /// <summary>
        /// Sends a standalone OPTIONS request to urlToCheck. Responses are not returned here. They
        /// surface through OnOptionsMessageIncoming once the log shows them, and only while an
        /// OnLogMessageIncoming subscriber exists.
        /// </summary>
        public void SendOptionsCheckRequest(string urlToCheck)
        {
            if (EndPointObject != null)
            {
                try
                {
                    EndPointObject.sendRequest("OPTIONS", urlToCheck);
                }
                catch (Exception)
                {
                    
                }
            }
        }
    }
}
