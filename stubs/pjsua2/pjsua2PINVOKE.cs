// Stand-in for the pjsua2 binding's native entry points (SIP stack absent here). The "native" objects
// are managed ones held by GCHandle; a pointer is the handle's IntPtr. As in the binding, a failure is
// not thrown across the boundary but kept as pending, and the caller rethrows it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// Most entry points run their body through Run, so an exception thrown inside becomes the calling
/// thread's pending exception and the call returns the type's default. Others, such as Clear, size,
/// Contains and the field accessors, call straight through and throw as usual.
/// </summary>
internal class pjsua2PINVOKE
{
    internal class SWIGPendingException
    {
        [ThreadStatic] static Exception pending;

        public static bool Pending { get { return pending != null; } }

        public static Exception Retrieve()
        {
            var e = pending;
            pending = null;
            return e;
        }

        /// <summary>
        /// Overwrites any exception still pending, whereas SWIG's own Set throws an
        /// ApplicationException when an earlier one was never retrieved.
        /// </summary>
        internal static void Set(Exception e) { pending = e; }
    }

    internal static IntPtr Alloc(object target) { return GCHandle.ToIntPtr(GCHandle.Alloc(target)); }

    internal static T Get<T>(IntPtr ptr) { return (T)GCHandle.FromIntPtr(ptr).Target; }

    static T Get<T>(HandleRef h) { return Get<T>(h.Handle); }

    internal static void Free(HandleRef h) { GCHandle.FromIntPtr(h.Handle).Free(); }

    static T Run<T>(Func<T> f)
    {
        try { return f(); }
        catch (Exception e) { SWIGPendingException.Set(e); return default(T); }
    }

    static void Run(Action f) { Run(() => { f(); return 0; }); }

    // AudioDevInfoVector: a list of AudioDevInfo. Entries never change once made, so an entry and its
    // copy are the same object.
    static List<AudioDevInfo> Vec(HandleRef h) { return Get<List<AudioDevInfo>>(h); }
    static AudioDevInfo Dev(HandleRef h) { return AudioDevInfo.Core(h.Handle); }
    static IntPtr NewVec(IEnumerable<AudioDevInfo> items) { return Alloc(new List<AudioDevInfo>(items)); }

    internal static void delete_AudioDevInfoVector(HandleRef v) { Free(v); }
    internal static IntPtr new_AudioDevInfoVector__SWIG_0() { return NewVec(new AudioDevInfo[0]); }
    internal static IntPtr new_AudioDevInfoVector__SWIG_1(HandleRef other) { return Run(() => NewVec(Vec(other))); }
    internal static IntPtr new_AudioDevInfoVector__SWIG_2(int capacity) { return Run(() => Alloc(new List<AudioDevInfo>(capacity))); }
    internal static void AudioDevInfoVector_Clear(HandleRef v) { Vec(v).Clear(); }
    internal static void AudioDevInfoVector_Add(HandleRef v, HandleRef x) { Run(() => Vec(v).Add(Dev(x))); }
    internal static uint AudioDevInfoVector_size(HandleRef v) { return (uint)Vec(v).Count; }
    internal static uint AudioDevInfoVector_capacity(HandleRef v) { return (uint)Vec(v).Capacity; }
    internal static void AudioDevInfoVector_reserve(HandleRef v, uint n) { var l = Vec(v); if (n > l.Capacity) l.Capacity = (int)n; }
    internal static IntPtr AudioDevInfoVector_getitemcopy(HandleRef v, int i) { return Run(() => AudioDevInfo.getCPtr(Vec(v)[i]).Handle); }
    internal static IntPtr AudioDevInfoVector_getitem(HandleRef v, int i) { return Run(() => AudioDevInfo.getCPtr(Vec(v)[i]).Handle); }
    internal static void AudioDevInfoVector_setitem(HandleRef v, int i, HandleRef x) { Run(() => Vec(v)[i] = Dev(x)); }
    internal static void AudioDevInfoVector_AddRange(HandleRef v, HandleRef values) { Run(() => Vec(v).AddRange(Vec(values).ToList())); }
    internal static IntPtr AudioDevInfoVector_GetRange(HandleRef v, int i, int n) { return Run(() => NewVec(Vec(v).GetRange(i, n))); }
    internal static void AudioDevInfoVector_Insert(HandleRef v, int i, HandleRef x) { Run(() => Vec(v).Insert(i, Dev(x))); }
    internal static void AudioDevInfoVector_InsertRange(HandleRef v, int i, HandleRef values) { Run(() => Vec(v).InsertRange(i, Vec(values).ToList())); }
    internal static void AudioDevInfoVector_RemoveAt(HandleRef v, int i) { Run(() => Vec(v).RemoveAt(i)); }
    internal static void AudioDevInfoVector_RemoveRange(HandleRef v, int i, int n) { Run(() => Vec(v).RemoveRange(i, n)); }
    internal static IntPtr AudioDevInfoVector_Repeat(HandleRef x, int n) { return Run(() => NewVec(Enumerable.Repeat(Dev(x), n))); }
    internal static void AudioDevInfoVector_Reverse__SWIG_0(HandleRef v) { Vec(v).Reverse(); }
    internal static void AudioDevInfoVector_Reverse__SWIG_1(HandleRef v, int i, int n) { Run(() => Vec(v).Reverse(i, n)); }
    internal static void AudioDevInfoVector_SetRange(HandleRef v, int i, HandleRef values)
    {
        Run(() =>
        {
            var l = Vec(v); var src = Vec(values);
            if (i < 0 || i + src.Count > l.Count) throw new ArgumentOutOfRangeException("index");
            for (int k = 0; k < src.Count; k++) l[i + k] = src[k];
        });
    }
    internal static bool AudioDevInfoVector_Contains(HandleRef v, HandleRef x) { return Vec(v).Contains(Dev(x)); }
    internal static int AudioDevInfoVector_IndexOf(HandleRef v, HandleRef x) { return Vec(v).IndexOf(Dev(x)); }
    internal static int AudioDevInfoVector_LastIndexOf(HandleRef v, HandleRef x) { return Vec(v).LastIndexOf(Dev(x)); }
    internal static bool AudioDevInfoVector_Remove(HandleRef v, HandleRef x) { return Vec(v).Remove(Dev(x)); }

    // FindBuddyMatch: keeps a subclass's director delegate (for native callers of match; the stand-in
    // has none). The default match compares the buddy's URI with the token.
    class BuddyMatch { public Delegate director; }

    internal static IntPtr new_FindBuddyMatch() { return Alloc(new BuddyMatch()); }
    internal static void delete_FindBuddyMatch(HandleRef m) { Free(m); }
    internal static void FindBuddyMatch_director_connect(HandleRef m, Delegate match) { Get<BuddyMatch>(m).director = match; }
    internal static bool FindBuddyMatch_match(HandleRef m, string token, HandleRef buddy) { return FindBuddyMatch_matchSwigExplicitFindBuddyMatch(m, token, buddy); }
    internal static bool FindBuddyMatch_matchSwigExplicitFindBuddyMatch(HandleRef m, string token, HandleRef buddy)
    {
        // Compares the whole URI with the token, so a partial token does not match here, unlike
        // pjsua2's default match, which accepts a buddy whose URI contains the token.
        return Run(() => Buddy.Core(buddy.Handle).uri == token);
    }

    // SipMediaType: type and subtype of a message body.
    class MediaType { public string type = "", subType = ""; }

    internal static IntPtr new_SipMediaType() { return Alloc(new MediaType()); }
    internal static void delete_SipMediaType(HandleRef t) { Free(t); }
    internal static void SipMediaType_type_set(HandleRef t, string value) { Get<MediaType>(t).type = value; }
    internal static string SipMediaType_type_get(HandleRef t) { return Get<MediaType>(t).type; }
    internal static void SipMediaType_subType_set(HandleRef t, string value) { Get<MediaType>(t).subType = value; }
    internal static string SipMediaType_subType_get(HandleRef t) { return Get<MediaType>(t).subType; }
}
