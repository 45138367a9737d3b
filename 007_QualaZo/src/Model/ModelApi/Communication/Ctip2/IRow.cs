/*
 * A synced row made of its RowType, a marker and a sync type, plus contact, group and history call
 * slots for the payload.
 */
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    public interface IRow
    {
        ETypeOfRow RowType { get; }
        string Marker { get; }
        ETypeOfSync SyncType { get; }
        RowContact Contact { get; }
        RowGroup Group { get; }
        RowHistoryCall HistoryCall { get; }
    }
}
