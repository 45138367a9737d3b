/*
 * SMS report that exposes only whether the message was delivered or ended in error.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    public enum SMSReportStatus {
        Delivered,
        Error
    }
    public interface ISMSReport {
        SMSReportStatus Status { get; }
    }
}
