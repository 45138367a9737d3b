/*
 * Forwarding service contracts built on IBaseService. IFwd carries a target number plus a nullable
 * ring count, status and type, so each of these can be absent. IFwdAll and IFwdOnBusy hold only a
 * number, and IFwdNoAnswer adds a nullable ring time.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Services {
    public enum EFwdStatus {
        NoReply,
        Busy,
        Immediate,
        DND,
    }

    public enum EFwdType {
        All,
        OutSide,
        Inside,
        Transfered,
        Group,
    }

    public interface IFwd : IBaseService {
        string Number { get; }
        uint? RingCount { get; }
        EFwdStatus? FwdStatus { get; }
        EFwdType? FwdType { get; }
    }

    public interface IFwdAll : IBaseService {
        string Number { get; }
    }

    public interface IFwdNoAnswer : IBaseService {
        string Number { get; }
        uint? RingTime { get; }
    }

    public interface IFwdOnBusy : IBaseService {
        string Number { get; }
    }
}
