// Stand-in for the pjsua2 binding's calls (SIP stack absent here; see Endpoint.cs). Each call is a
// Leg; a call between two accounts of this process has a leg on each side, joined as peers, so what
// one side does (answer, hold, hang up, DTMF) reaches the other. Callbacks fire on the calling thread.
using System;
using System.Collections.Generic;
using System.Linq;

public class Call : IDisposable
{
    readonly Account account;
    Leg leg;

    /// <summary>With call_id, the object takes the callbacks of that existing (incoming) call.</summary>
    public Call(Account acc, int call_id = -1)
    {
        account = acc;
        leg = Leg.Find(call_id);
        if (leg != null) leg.owner = this;
    }

    /// <summary>Null until the call is made.</summary>
    public int? getId() { return leg == null ? (int?)null : leg.id; }

    public CallInfo getInfo()
    {
        var l = Made();
        return new CallInfo
        {
            id = l.id, state = l.state, remoteContact = "<" + l.remote + ">", lastReason = l.reason,
            start = l.start, end = l.end ?? DateTime.Now,
        };
    }

    public void makeCall(string dst_uri, CallOpParam prm)
    {
        if (leg != null) throw new InvalidOperationException("Call already made");
        Leg.Make(this, account, dst_uri, prm.txOption);
    }

    public void answer(CallOpParam prm) { Made().Answer((int)prm.statusCode); }
    public void hangup(CallOpParam prm) { Made().Hangup((int)prm.statusCode); }
    /// <summary>
    /// The call moves to PJSIP_INV_STATE_HOLDING, a state pjsip does not have; there, hold leaves
    /// the invite CONFIRMED and shows only in the media direction, so code that tests the state
    /// behaves differently here.
    /// </summary>
    public void setHold(CallOpParam prm) { Made().Reinvite(pjsip_inv_state.PJSIP_INV_STATE_HOLDING, prm.txOption); }

    /// <summary>Flag 1 in opt.flag (unhold) takes the call off hold.</summary>
    public void reinvite(CallOpParam prm)
    {
        var l = Made();
        l.Reinvite((prm.opt.flag & 1) != 0 ? pjsip_inv_state.PJSIP_INV_STATE_CONFIRMED : l.state, prm.txOption);
    }

    public void update(CallOpParam prm) { Made().Reinvite(null, prm.txOption); }

    /// <summary>Blind transfer: REFER to dest; the transferee takes the call there and ends this one.</summary>
    public void xfer(string dest, CallOpParam prm) { Made().Transfer("<" + dest + ">", prm.txOption, null); }

    /// <summary>Attended transfer: the peer of this call replaces dest_call.</summary>
    public void xferReplaces(Call dest_call, CallOpParam prm)
    {
        var other = dest_call.Made();
        other.Established();
        Made().Transfer("<" + other.remote + "?Replaces=" + other.dialog + ">", prm.txOption, other);
    }

    /// <summary>RFC 2833 digits: no SIP message; the peer gets onDtmfDigit for each.</summary>
    public void dialDtmf(string digits) { Made().Dtmf(digits); }

    public void sendRequest(CallSendRequestParam prm) { Made().Send(prm.method, prm.txOption); }

    public bool hasMedia() { return leg != null && leg.answered && leg.state != pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED; }

    public Media getMedia(uint med_idx) { return med_idx == 0 && hasMedia() ? leg.media : null; }

    /// <summary>The object stops taking the call's callbacks.</summary>
    public virtual void Dispose() { if (leg != null && leg.owner == this) leg.owner = null; }

    Leg Made()
    {
        if (leg == null) throw new InvalidOperationException("Call not made");
        return leg;
    }

    /// <summary>
    /// The stub fires only onCallState, onCallMediaState and onDtmfDigit, and the rest stay silent,
    /// so a request sent through sendRequest gets no onCallTsxState.
    /// </summary>
    public virtual void onCallState(OnCallStateParam prm) { }
    public virtual void onCallMediaState(OnCallMediaStateParam prm) { }
    public virtual void onCallTsxState(OnCallTsxStateParam prm) { }
    public virtual void onCallSdpCreated(OnCallSdpCreatedParam prm) { }
    public virtual void onStreamCreated(OnStreamCreatedParam prm) { }
    public virtual void onCallMediaTransportState(OnCallMediaTransportStateParam prm) { }
    public virtual void onCallMediaEvent(OnCallMediaEventParam prm) { }
    public virtual void onCreateMediaTransport(OnCreateMediaTransportParam prm) { }
    public virtual void onDtmfDigit(OnDtmfDigitParam prm) { }
    public virtual void onCallTransferRequest(OnCallTransferRequestParam prm) { }
    public virtual void onCallTransferStatus(OnCallTransferStatusParam prm) { }
    public virtual void onCallReplaceRequest(OnCallReplaceRequestParam prm) { }
    public virtual void onCallReplaced(OnCallReplacedParam prm) { }

    /// <summary>One side of a call as the stack keeps it.</summary>
    internal class Leg
    {
        static readonly Dictionary<int, Leg> live = new Dictionary<int, Leg>();
        static int nextId;
        internal int id;
        internal Account acc;
        internal Call owner;
        internal Leg peer;
        internal string local, remote, dialog;
        internal bool incoming, answered;
        internal pjsip_inv_state state;
        internal string reason = "";
        internal DateTime start = DateTime.Now;
        internal DateTime? end;
        internal readonly AudioMedia media = new AudioMedia();

        Leg(Account acc, string remote, string dialog, bool incoming)
        {
            this.acc = acc; local = acc.uri; this.remote = remote; this.dialog = dialog; this.incoming = incoming;
            lock (live) { id = nextId++; live[id] = this; }
        }

        internal static Leg Find(int id) { lock (live) return live.TryGetValue(id, out var l) ? l : null; }

        internal static List<Leg> Of(Account acc) { lock (live) return live.Values.Where(l => l.acc == acc).ToList(); }

        internal static void Make(Call caller, Account acc, string dst, SipTxOption opt)
        {
            var leg = caller.leg = new Leg(acc, dst, Guid.NewGuid().ToString("N"), false) { owner = caller };
            leg.Send("INVITE", opt);
            leg.Set(pjsip_inv_state.PJSIP_INV_STATE_CALLING);
            // Any destination not registered in this process fails with 404 at once, and a
            // registered one rings before makeCall returns; pjsua2 sends the INVITE and reports
            // each step later through onCallState.
            var callee = Account.Find(dst);
            if (callee == null)
            {
                acc.ep.log(Sip.Reply("RX", 404, "INVITE"));
                leg.Set(pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED, Sip.Phrase(404));
            }
            else Arrive(callee, leg, acc.uri, leg.dialog);
        }

        /// <summary>An INVITE reaches callee: a new incoming leg and onIncomingCall.</summary>
        internal static int Arrive(Account callee, Leg caller, string from, string dialog)
        {
            var leg = new Leg(callee, from, dialog, true) { peer = caller, state = pjsip_inv_state.PJSIP_INV_STATE_INCOMING };
            if (caller != null) caller.peer = leg;
            string invite = Sip.Request("INVITE", callee.uri, from, dialog, null, "Contact: <" + from + ">");
            callee.ep.log("RX Request msg INVITE from " + from + ":\r\n" + invite);
            callee.onIncomingCall(new OnIncomingCallParam { callId = leg.id, rdata = new SipRxData { wholeMsg = invite } });
            return leg.id;
        }

        internal void Send(string method, SipTxOption opt, params string[] headers)
        {
            acc.ep.log(Sip.Sent(method, remote, Sip.Request(method, remote, local, dialog, opt, headers)));
        }

        void Set(pjsip_inv_state st, string why = null)
        {
            state = st;
            if (why != null) reason = why;
            if (st == pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED) { end = DateTime.Now; lock (live) live.Remove(id); }
            var c = owner;
            if (c != null) c.onCallState(new OnCallStateParam());
        }

        void MediaChanged()
        {
            var c = owner;
            if (c != null) c.onCallMediaState(new OnCallMediaStateParam());
        }

        void Confirm(string why)
        {
            answered = true;
            Set(pjsip_inv_state.PJSIP_INV_STATE_CONFIRMED, why);
            MediaChanged();
        }

        void Live()
        {
            if (state == pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED) throw new InvalidOperationException("Call " + id + " has ended");
        }

        internal void Established()
        {
            Live();
            if (!answered) throw new InvalidOperationException("Call " + id + " is not answered");
        }

        /// <summary>1xx rings, 2xx connects, 3xx and up rejects the incoming call.</summary>
        internal void Answer(int code)
        {
            Live();
            if (!incoming || answered) throw new InvalidOperationException("Call " + id + " is not ringing");
            acc.ep.log(Sip.Reply("TX", code, "INVITE"));
            if (code < 200)
            {
                if (peer != null) peer.Set(pjsip_inv_state.PJSIP_INV_STATE_EARLY, Sip.Phrase(code));
                Set(pjsip_inv_state.PJSIP_INV_STATE_EARLY, Sip.Phrase(code));
            }
            else if (code < 300)
            {
                if (peer != null) peer.Confirm(Sip.Phrase(code));
                Confirm(Sip.Phrase(code));
            }
            else EndBoth(Sip.Phrase(code));
        }

        /// <summary>BYE once answered; else CANCEL (outgoing) or a final response (incoming, 603 when code is not 3xx-6xx).</summary>
        internal void Hangup(int code)
        {
            Live();
            if (answered)
            {
                Send("BYE", null);
                EndBoth("Normal call clearing");
            }
            else if (incoming)
            {
                code = code >= 300 ? code : (int)pjsip_status_code.PJSIP_SC_DECLINE;
                acc.ep.log(Sip.Reply("TX", code, "INVITE"));
                EndBoth(Sip.Phrase(code));
            }
            else
            {
                Send("CANCEL", null);
                EndBoth(Sip.Phrase((int)pjsip_status_code.PJSIP_SC_REQUEST_TERMINATED));
            }
        }

        void EndBoth(string why)
        {
            var p = peer;
            Set(pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED, why);
            if (p != null && p.state != pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED) p.Set(pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED, why);
        }

        /// <summary>re-INVITE to newState (hold, unhold), or UPDATE when newState is null; media is renegotiated on both sides.</summary>
        internal void Reinvite(pjsip_inv_state? newState, SipTxOption opt)
        {
            Established();
            Send(newState.HasValue ? "INVITE" : "UPDATE", opt);
            if (newState.HasValue) Set(newState.Value);
            MediaChanged();
            if (peer != null) peer.MediaChanged();
        }

        /// <summary>REFER, accepted (202). The transferee leaves: the replaced call, then this one, end.</summary>
        internal void Transfer(string referTo, SipTxOption opt, Leg replaced)
        {
            // The REFER is always taken as accepted and both calls end here; pjsua2 keeps the call
            // and reports the transfer's progress through onCallTransferStatus, which the stub
            // never fires.
            Established();
            Send("REFER", opt, "Refer-To: " + referTo, "Referred-By: <" + local + ">");
            acc.ep.log(Sip.Reply("RX", 202, "REFER"));
            if (replaced != null) replaced.EndBoth("Normal call clearing");
            EndBoth("Normal call clearing");
        }

        internal void Dtmf(string digits)
        {
            Established();
            if (digits.Any(d => "0123456789*#ABCDabcd".IndexOf(d) < 0)) throw new ArgumentException("Not a DTMF digit: " + digits);
            // Digits reach only a peer leg in this process, so a call brought in by
            // deliverIncomingCall, which has no peer, sends them nowhere; pjsua2 sends them to the
            // remote party as RTP events.
            var c = peer == null ? null : peer.owner;
            if (c != null) foreach (var d in digits) c.onDtmfDigit(new OnDtmfDigitParam { digit = d.ToString() });
        }
    }
}

public class CallInfo
{
    public int id;
    public pjsip_inv_state state;
    public string remoteContact;
    public string lastReason;
    public List<CallMediaInfo> media = new List<CallMediaInfo> { new CallMediaInfo { type = pjmedia_type.PJMEDIA_TYPE_AUDIO } };
    internal DateTime start, end;

    /// <summary>Whole seconds from the call's start to its end (or now).</summary>
    public int getTotalDuration() { return (int)(end - start).TotalSeconds; }
}

public class CallMediaInfo { public pjmedia_type type; }

public class CallOpParam
{
    public pjsip_status_code statusCode;
    public uint options;
    public CallSetting opt;
    public SipTxOption txOption = new SipTxOption();

    public CallOpParam(bool useDefaultCallSetting = false) { opt = new CallSetting(useDefaultCallSetting); }
}

public class CallSetting
{
    public uint flag;
    public uint audioCount;
    public uint videoCount;

    public CallSetting(bool useDefaultValues = false) { if (useDefaultValues) audioCount = 1; }
}

public class SipTxOption
{
    public SipHeaderVector headers = new SipHeaderVector();
    public string contentType = "";
    public string msgBody = "";
}

public class SipHeaderVector : List<SipHeader> { }

public class SipHeader
{
    public string hName;
    public string hValue;
}

public class CallSendRequestParam
{
    public string method;
    public SipTxOption txOption = new SipTxOption();
}

public class OnCallStateParam { }
public class OnCallMediaStateParam { }
public class OnCallTsxStateParam { }
public class OnCallSdpCreatedParam { }
public class OnStreamCreatedParam { }
public class OnCallMediaTransportStateParam { }
public class OnCallMediaEventParam { }
public class OnCreateMediaTransportParam { }
public class OnDtmfDigitParam { public string digit; }
public class OnCallTransferRequestParam { }
public class OnCallTransferStatusParam { }
public class OnCallReplaceRequestParam { }
public class OnCallReplacedParam { }
