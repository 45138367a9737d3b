// Stand-in for the pjsua2 binding's accounts and buddies (SIP stack absent here; see Endpoint.cs).
// Registration is answered by the stand-in's own registrar: REGISTER gets 200, then onRegState fires.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

public class Account
{
    static readonly List<Account> all = new List<Account>();
    internal Endpoint ep;
    internal AccountConfig config;
    bool regIsActive;
    pjsip_status_code regStatus;
    PresenceStatus presence = new PresenceStatus();
    readonly List<Buddy> buddies = new List<Buddy>();

    internal string uri { get { return config.idUri; } }

    /// <summary>The registered account reached at uri, or null.</summary>
    internal static Account Find(string uri)
    {
        lock (all) return all.FirstOrDefault(a => a.regIsActive && Sip.Aor(a.uri) == Sip.Aor(uri));
    }

    internal static List<Account> Of(Endpoint ep) { lock (all) return all.Where(a => a.ep == ep).ToList(); }

    /// <summary>
    /// make_default is ignored here, so the stub keeps no default account; in pjsua2 a true value
    /// makes this account the default one.
    /// </summary>
    public void create(AccountConfig acc_cfg, bool make_default = false)
    {
        config = acc_cfg;
        ep = Endpoint.instance();
        lock (all) all.Add(this);
        if (acc_cfg.regConfig.registerOnAdd) setRegistration(true);
    }

    public AccountInfo getInfo()
    {
        return new AccountInfo { regIsActive = regIsActive, regStatus = regStatus, onlineStatus = presence.status == pjsua_buddy_status.PJSUA_BUDDY_STATUS_ONLINE };
    }

    /// <summary>REGISTER, or unREGISTER (Expires: 0) when renew is false.</summary>
    public void setRegistration(bool renew)
    {
        var reg = config.regConfig;
        // Registration here always succeeds at once with 200, and onRegStarted and onRegState both
        // fire before the method returns; pjsua2 sends the REGISTER and reports the registrar's
        // answer later through onRegState.
        onRegStarted(new OnRegStartedParam());
        ep.log(Sip.Sent("REGISTER", reg.registrarUri, Sip.Request("REGISTER", reg.registrarUri, uri, Guid.NewGuid().ToString("N"), null,
            "Contact: <" + uri + ">", "Expires: " + (renew ? reg.timeoutSec : 0))));
        ep.log(Sip.Reply("RX", 200, "REGISTER"));
        regIsActive = renew;
        regStatus = pjsip_status_code.PJSIP_SC_OK;
        onRegState(new OnRegStateParam());
    }

    /// <summary>
    /// Only stores the status for getInfo; pjsua2 also sends it to the account's presence
    /// subscribers.
    /// </summary>
    public void setOnlineStatus(PresenceStatus pres_st) { presence = pres_st; }

    public void addBuddy(Buddy buddy) { lock (buddies) if (!buddies.Contains(buddy)) buddies.Add(buddy); }

    public void removeBuddy(Buddy buddy) { lock (buddies) buddies.Remove(buddy); }

    public Buddy findBuddy(string uri)
    {
        lock (buddies)
        {
            var found = buddies.FirstOrDefault(b => Buddy.Core(Buddy.getCPtr(b).Handle).uri == uri);
            if (found == null) throw new ArgumentException("No buddy " + uri);
            return found;
        }
    }

    public List<Buddy> enumBuddies() { lock (buddies) return buddies.ToList(); }

    /// <summary>At libDestroy: the account's calls end and it unregisters.</summary>
    internal void shutdown()
    {
        foreach (var leg in Call.Leg.Of(this)) if (leg.state != pjsip_inv_state.PJSIP_INV_STATE_DISCONNECTED) leg.Hangup(0);
        if (regIsActive) setRegistration(false);
        lock (all) all.Remove(this);
    }

    public virtual void onRegState(OnRegStateParam prm) { }
    public virtual void onRegStarted(OnRegStartedParam prm) { }
    public virtual void onIncomingCall(OnIncomingCallParam prm) { }
    /// <summary>
    /// The stub never fires onMwiInfo, onIncomingSubscribe or the message and typing callbacks,
    /// since its MESSAGE and SUBSCRIBE requests only go to the log.
    /// </summary>
    public virtual void onMwiInfo(OnMwiInfoParam prm) { }
    public virtual void onIncomingSubscribe(OnIncomingSubscribeParam prm) { }
    public virtual void onInstantMessage(OnInstantMessageParam prm) { }
    public virtual void onInstantMessageStatus(OnInstantMessageStatusParam prm) { }
    public virtual void onTypingIndication(OnTypingIndicationParam prm) { }
}

public class AccountConfig
{
    public string idUri;
    public AccountRegConfig regConfig = new AccountRegConfig();
    public AccountSipConfig sipConfig = new AccountSipConfig();
    public AccountVideoConfig videoConfig = new AccountVideoConfig();
}

public class AccountRegConfig
{
    public string registrarUri;
    public bool registerOnAdd = true;
    public uint retryIntervalSec;
    public uint timeoutSec = 300;
}

public class AccountSipConfig { public List<AuthCredInfo> authCreds = new List<AuthCredInfo>(); }

public class AccountVideoConfig
{
    public bool autoShowIncoming;
    public bool autoTransmitOutgoing;
    public uint windowFlags;
}

public class AuthCredInfo
{
    public string scheme, realm, username, data;
    public int dataType;

    public AuthCredInfo(string scheme, string realm, string user_name, int data_type, string data)
    {
        this.scheme = scheme; this.realm = realm; username = user_name; dataType = data_type; this.data = data;
    }
}

public class AccountInfo
{
    public bool regIsActive;
    public pjsip_status_code regStatus;
    public bool onlineStatus;
}

public class PresenceStatus
{
    public pjsua_buddy_status status;
    public pjrpid_activity activity;
    public string note = "";
    public string rpidId = "";
    public string statusText = "";
}

public class OnRegStateParam { }
public class OnRegStartedParam { }
public class OnMwiInfoParam { }
public class OnIncomingSubscribeParam { }
public class OnInstantMessageParam { }
public class OnInstantMessageStatusParam { }
public class OnTypingIndicationParam { }

public class OnIncomingCallParam
{
    public int callId;
    public SipRxData rdata = new SipRxData();
}

public class SipRxData { public string wholeMsg; }

/// <summary>
/// A contact. Its "native" object is the Buddy made by the public constructor; a wrapper made from a
/// pointer (ctor(IntPtr, bool)) reads and acts on that one.
/// </summary>
public class Buddy : IDisposable
{
    HandleRef swigCPtr;
    protected bool swigCMemOwn;
    Account account;
    internal string uri;

    internal Buddy(IntPtr cPtr, bool cMemoryOwn)
    {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    public Buddy() : this(IntPtr.Zero, true) { swigCPtr = new HandleRef(this, pjsua2PINVOKE.Alloc(this)); }

    internal static HandleRef getCPtr(Buddy obj) { return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr; }

    internal static Buddy Core(IntPtr cPtr) { return pjsua2PINVOKE.Get<Buddy>(cPtr); }

    public void create(Account acc, BuddyConfig cfg)
    {
        var core = Core(swigCPtr.Handle);
        core.account = acc;
        core.uri = cfg.uri;
    }

    /// <summary>
    /// The MESSAGE is only logged and no onInstantMessageStatus follows, whereas pjsua2 reports the
    /// response to it that way.
    /// </summary>
    public void sendInstantMessage(SendInstantMessageParam prm) { Send("MESSAGE", new SipTxOption { contentType = prm.contentType, msgBody = prm.content }); }

    public void sendTypingIndication(SendTypingIndicationParam prm)
    {
        Send("MESSAGE", new SipTxOption { contentType = "application/im-iscomposing+xml", msgBody = "<state>" + (prm.isTyping ? "active" : "idle") + "</state>" });
    }

    public void subscribePresence(bool subscribe) { Send("SUBSCRIBE", null, "Event: presence", "Expires: " + (subscribe ? 600 : 0)); }

    public void updatePresence() { Send("SUBSCRIBE", null, "Event: presence"); }

    void Send(string method, SipTxOption opt, params string[] headers)
    {
        var core = Core(swigCPtr.Handle);
        if (core.account == null) throw new InvalidOperationException("Buddy not created");
        core.account.ep.log(Sip.Sent(method, core.uri, Sip.Request(method, core.uri, core.account.uri, Guid.NewGuid().ToString("N"), opt, headers)));
    }

    public virtual void Dispose()
    {
        if (swigCMemOwn && swigCPtr.Handle != IntPtr.Zero) pjsua2PINVOKE.Free(swigCPtr);
        swigCMemOwn = false;
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }
}

public class BuddyConfig { public string uri; }

public class SendInstantMessageParam
{
    public string contentType = "text/plain";
    public string content;
}

public class SendTypingIndicationParam { public bool isTyping; }
