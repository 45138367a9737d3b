/*
 * Read-only view of one call route: call references, source and destination ids, routing and
 * ringing options, release cause and the sides involved. A nullable member is null when it has no
 * value.
 */
using System;

namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    public interface IRoute
    {
        /// <summary>
        /// State is the only settable member in this interface.
        /// </summary>
        ECallState? State { get; set; }
        UInt32? CallRef { get; }
        UInt32? NewCallRef { get; }
        string Src_Id { get; }
        string Dst_Id { get; }
        bool? CTIVoIP { get; }
        bool? MobilePhone { get; }
        UInt32? Channel { get; }
        UInt32? PtrCR { get; }
        bool ExLock { get; }
        ERingingType? RingType { get; }
        bool? Callback { get; }
        bool? Transfered { get; }
        bool? Retalk { get; }
        bool AutoDial { get; }
        bool Is3PTY { get; }
        EPathRouting? DynamicRouting { get; }
        ERelCause? ReleaseCause { get; }
        bool? Queued { get; }
        ECallType? Type { get; }
        TimeSpan? Persist { get; }
        /// <summary>
        /// Initiator, Sink and Suspended share ISideInfo; Destination uses the smaller ISideCalled.
        /// </summary>
        ISideInfo Initiator { get; }
        ISideCalled Destination { get; }
        ISideInfo Sink { get; }
        ISideInfo Suspended { get; }
        IHolded Holded { get; }
        bool? IsMCID { get; }
    }
}
