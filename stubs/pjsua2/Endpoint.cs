// Stand-in for the pjsua2 SIP stack and its SWIG C# binding: the native stack is absent here. A plain
// in-process stack with the binding's names and only the members SIPhone and QualaZo call. It keeps
// accounts, calls and buddies and fires the callbacks the stack would for the calls made: onRegState on
// registration, onIncomingCall, onCallState, onCallMediaState once a call is confirmed or put on hold.
// No packet leaves the process. The stand-in is its own registrar: a call to an account registered in
// this process rings there, any other call gets 404 Not Found; Endpoint.deliverIncomingCall brings in
// a call from a caller outside. Each SIP message the stack would send or receive is written to the log
// writer (with msgLogging on), as "TX Request msg METHOD to URI:" or "RX Response msg CODE/METHOD:"
// followed by the message. The sound device is a single null device that plays and records nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

public class Endpoint : IDisposable
{
    static readonly List<Endpoint> live = new List<Endpoint>();
    EpConfig config;
    bool destroyed;
    uint port;
    readonly AudDevManager devices = new AudDevManager();
    readonly List<CodecInfo> codecs = new List<CodecInfo>
    {
        new CodecInfo { codecId = "PCMU/8000/1", priority = 128 },
        new CodecInfo { codecId = "PCMA/8000/1", priority = 128 },
        new CodecInfo { codecId = "G722/16000/1", priority = 128 },
    };

    public Endpoint() { lock (live) live.Add(this); }

    /// <summary>The endpoint created last and not yet destroyed.</summary>
    public static Endpoint instance()
    {
        lock (live)
        {
            if (live.Count == 0) throw new InvalidOperationException("No endpoint: create one first");
            return live[live.Count - 1];
        }
    }

    // Nothing to load or start in the stand-in.
    public void libCreate() { }
    public void libStart() { }

    public void libInit(EpConfig prm) { config = prm; }

    public int transportCreate(pjsip_transport_type_e type, TransportConfig cfg)
    {
        port = cfg.port;
        return 0;
    }

    /// <summary>Ends the calls of this endpoint's accounts and unregisters them.</summary>
    public void libDestroy()
    {
        foreach (var acc in Account.Of(this)) acc.shutdown();
        lock (live) live.Remove(this);
        destroyed = true;
    }

    public void Dispose() { if (!destroyed) libDestroy(); }

    public AudDevManager audDevManager() { return devices; }

    public List<CodecInfo> codecEnum()
    {
        return codecs.Select(c => new CodecInfo { codecId = c.codecId, priority = c.priority }).ToList();
    }

    public void codecSetPriority(string codec_id, byte priority)
    {
        var codec = codecs.FirstOrDefault(c => c.codecId == codec_id);
        if (codec == null) throw new ArgumentException("Unknown codec " + codec_id);
        codec.priority = priority;
    }

    /// <summary>Out-of-dialog request; an account registered in this process answers 200.</summary>
    public void sendRequest(string method, string uri)
    {
        string from = "sip:localhost:" + port;
        log(Sip.Sent(method, uri, Sip.Request(method, uri, from, Guid.NewGuid().ToString("N"), null)));
        if (Account.Find(uri) != null) log(Sip.Reply("RX", 200, method));
    }

    /// <summary>
    /// A call from a caller outside this process arrives for the registered account toUri, whose
    /// onIncomingCall is fired. Returns the new call's id; throws when no account is registered there.
    /// </summary>
    public int deliverIncomingCall(string fromUri, string toUri)
    {
        var callee = Account.Find(toUri);
        if (callee == null) throw new InvalidOperationException("404 Not Found: " + toUri);
        return Call.Leg.Arrive(callee, null, fromUri, Guid.NewGuid().ToString("N"));
    }

    internal void log(string msg)
    {
        var lc = config == null ? null : config.logConfig;
        if (lc != null && lc.writer != null && lc.msgLogging != 0 && lc.level >= 4)
            lc.writer.write(new LogEntry { msg = msg, level = 4 });
    }
}

/// <summary>SIP text as the stand-in writes it to the log.</summary>
internal static class Sip
{
    /// <summary>user@host of a URI: "Name &lt;sip:1001@pbx.test:5060;transport=udp&gt;" gives "1001@pbx.test".</summary>
    internal static string Aor(string uri)
    {
        int lt = uri.IndexOf('<');
        string s = (lt >= 0 ? uri.Substring(lt + 1) : uri).Split('>', ';', '?')[0].Trim();
        if (s.StartsWith("sip:", StringComparison.OrdinalIgnoreCase)) s = s.Substring(4);
        int colon = s.IndexOf(':', s.IndexOf('@') + 1);
        return (colon >= 0 ? s.Substring(0, colon) : s).ToLowerInvariant();
    }

    internal static string Phrase(int code)
    {
        return Enum.IsDefined(typeof(pjsip_status_code), code)
            ? CultureInfo.InvariantCulture.TextInfo.ToTitleCase(((pjsip_status_code)code).ToString().Substring(9).Replace('_', ' ').ToLowerInvariant())
            : "";
    }

    /// <summary>A request: the stack's own headers, then the caller's, then the body.</summary>
    internal static string Request(string method, string to, string from, string dialog, SipTxOption opt, params string[] headers)
    {
        var sb = new StringBuilder();
        sb.Append(method + " " + to + " SIP/2.0\r\n");
        sb.Append("From: <" + from + ">;tag=" + dialog.Substring(0, 8) + "\r\nTo: <" + to + ">\r\n");
        sb.Append("Call-ID: " + dialog + "\r\nCSeq: 1 " + method + "\r\n");
        foreach (var h in headers) sb.Append(h + "\r\n");
        if (opt != null && opt.headers != null) foreach (var h in opt.headers) sb.Append(h.hName + ": " + h.hValue + "\r\n");
        string body = opt == null ? null : opt.msgBody;
        if (!string.IsNullOrEmpty(body))
            sb.Append("Content-Type: " + opt.contentType + "\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n");
        return sb.Append("\r\n" + body).ToString();
    }

    internal static string Sent(string method, string to, string msg) { return "TX Request msg " + method + " to " + to + ":\r\n" + msg; }

    internal static string Reply(string dir, int code, string method)
    {
        return dir + " Response msg " + code + "/" + method + ":\r\nSIP/2.0 " + code + " " + Phrase(code) + "\r\n";
    }
}

public class EpConfig
{
    public LogConfig logConfig = new LogConfig();
    public MediaConfig medConfig = new MediaConfig();
}

public class LogConfig
{
    public uint level = 5;
    public uint msgLogging = 1;
    public uint consoleLevel = 4;
    public LogWriter writer;
}

public class MediaConfig { public uint sndClockRate; }

public class TransportConfig { public uint port; }

public abstract class LogWriter { public abstract void write(LogEntry entry); }

public class LogEntry { public string msg; public int level; }

public class CodecInfo
{
    public string codecId;
    public byte priority;
}

public class AudDevManager
{
    // One null device: the stand-in has no sound card.
    readonly List<AudioDevInfo> devices = new List<AudioDevInfo> { new AudioDevInfo("Null audio device") };
    readonly AudioMedia playback = new AudioMedia(), capture = new AudioMedia();
    int captureDev, playbackDev;
    uint ecTail, ecOptions;
    bool vad, cng, plc;

    public void setCaptureDev(int capture_dev) { captureDev = Device(capture_dev); }
    public void setPlaybackDev(int playback_dev) { playbackDev = Device(playback_dev); }

    int Device(int index)
    {
        if (index < 0 || index >= devices.Count) throw new ArgumentOutOfRangeException("index", "No audio device " + index);
        return index;
    }

    public AudioDevInfoVector enumDev()
    {
        var list = new AudioDevInfoVector();
        foreach (var d in devices) list.Add(d);
        return list;
    }

    public void setEcOptions(uint tail_msec, uint options) { ecTail = tail_msec; ecOptions = options; }
    public void setVad(bool enable) { vad = enable; }
    public void setCng(bool enable) { cng = enable; }
    public void setPlc(bool enable) { plc = enable; }
    public AudioMedia getPlaybackDevMedia() { return playback; }
    public AudioMedia getCaptureDevMedia() { return capture; }
}

/// <summary>A sound device's description. The devices live as long as their manager: nothing is freed.</summary>
public class AudioDevInfo
{
    HandleRef swigCPtr;
    readonly string deviceName;

    internal AudioDevInfo(IntPtr cPtr, bool cMemoryOwn) { swigCPtr = new HandleRef(this, cPtr); }

    internal AudioDevInfo(string name)
    {
        deviceName = name;
        swigCPtr = new HandleRef(this, pjsua2PINVOKE.Alloc(this));
    }

    internal static HandleRef getCPtr(AudioDevInfo obj) { return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr; }

    internal static AudioDevInfo Core(IntPtr cPtr) { return pjsua2PINVOKE.Get<AudioDevInfo>(cPtr); }

    public string name { get { return Core(swigCPtr.Handle).deviceName; } }
}

public class Media { }

/// <summary>An audio port of the conference bridge; startTransmit connects it to a sink.</summary>
public class AudioMedia : Media
{
    readonly List<AudioMedia> sinks = new List<AudioMedia>();

    public static AudioMedia typecastFromMedia(Media media) { return media as AudioMedia; }

    public void startTransmit(AudioMedia sink) { lock (sinks) if (!sinks.Contains(sink)) sinks.Add(sink); }

    public void stopTransmit(AudioMedia sink) { lock (sinks) sinks.Remove(sink); }
}
