/*
 * A read-only call history entry in which every field is either nullable or a string, so any one
 * of them can be missing.
 */
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IHistoryCall
    {
        uint? HId { get; }
        /// <summary>
        /// This is a string, not a DateTime, so the reader must parse it.
        /// </summary>
        string StartTime { get; }
        EHistoryType? HType { get; }
        string DialNumber { get; }
        bool? DialClir { get; }
        string DialName { get; }
        string ColpNumber { get; }
        string ColpName { get; }
        EHistoryNumberType? CType { get; }
        string CNumber { get; }
        EHistoryClirType? CClir { get; }
        string CName { get; }
        EHistoryInfoType? InfoType { get; }
        string InfoNumber { get; }
        EHistoryClirType? InfoClir { get; }
        string InfoName { get; }
        /// <summary>
        /// As a ushort?, the value is capped at 65535.
        /// </summary>
        ushort? DurationTime { get; }
        bool? Unread { get; }
        bool? Record { get; }
        int? Attempts { get; }
    }
}
