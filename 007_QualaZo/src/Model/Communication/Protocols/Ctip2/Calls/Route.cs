/*
 * Holds one call route as a plain settable record behind IRoute, with no logic beyond the
 * constructor. Most values are nullable, so a value that was never reported stays null rather than
 * looking like false or zero. The constructor starts these at null and then sets a few flags to
 * false.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
using System;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Calls
{
    internal class Route : IRoute
    {
        public Route()
        {
            // Each value starts null, meaning not yet known.
            State = null;
            CallRef = null;
            NewCallRef = null;
            PtrCR = null;
            RingType = null;
            Direction = null;
            Callback = null;
            Transfered = null;
            Retalk = null;
            DynamicRouting = null;
            Queued = null;
            Type = null;
            ReleaseCause = null;
            Persist = null;
            Retalk = null;
            Retalk = null;
            Src_Id = null;
            Dst_Id = null;
            Channel = null;

            //defaults
            AutoDial = false;

            // Non-nullable flags get an explicit false.
            Is3PTY = false;

            ExLock = false;

            // Transfered, Retalk and Queued were set to null above; these later lines leave them
            // at false. A new route therefore reads as not transferred, not retalked and not
            // queued, rather than unknown.
            Transfered = false;
            Retalk = false;
            Queued = false;

            // IsMCID stays null and is not defaulted.
            IsMCID = null;
        }

        public ECallState? State { get; set; }
        public uint? CallRef { get; set; }
        public uint? NewCallRef { get; set; }
        public bool AutoDial { get; set; }
        public bool Is3PTY { get; set; }
        public string Src_Id { get; set; }
        public string Dst_Id { get; set; }
        public bool? MobilePhone { get; set; }
        public bool? CTIVoIP { get; set; }
        public uint? Channel { get; set; }
        public uint? PtrCR { get; set; }
        public ERingingType? RingType { get; set; }
        public ECallDirection? Direction { get; set; }
        public bool? Callback { get; set; }
        public bool? Transfered { get; set; }
        public bool? Retalk { get; set; }
        public EPathRouting? DynamicRouting { get; set; }
        public bool? Queued { get; set; }
        public ECallType? Type { get; set; }
        public ISideInfo Initiator { get; set; }
        public bool ExLock { get; set; }
        public ISideInfo Suspended { get; set; }
        public ISideCalled Destination { get; set; }
        public ISideInfo Sink { get; set; }
        public IHolded Holded { get; set; }
        public bool? IsMCID { get; set; }
        public ERelCause? ReleaseCause { get; set; }
        public TimeSpan? Persist { get; set; }
        public string Trigger { get; set; }
    }
}
