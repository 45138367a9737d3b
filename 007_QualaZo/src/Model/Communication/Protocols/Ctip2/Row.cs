using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// One sync row, read from Records_ANS (PRow) and sent in SendChange_REQ: its type, marker and
    /// sync type, and at most one contact, group and history entry. Unset parts are not written.
    /// </summary>
    public class Row : IRow
    {
        /// <summary>
        /// Slot of a row in an array holding one row per kind.
        /// </summary>
        public enum ERows { CONTACT, GROUP }

        public ETypeOfRow RowType { get; set; }
        public string Marker { get; set; }
        public ETypeOfSync SyncType { get; set; }
        public RowContact Contact { get; set; }
        public RowGroup Group { get; set; }
        public RowHistoryCall HistoryCall { get; set; }

        /// <summary>
        /// Which part the row carries; read-only, so it is not serialized.
        /// </summary>
        public EContactOrGroupRow ContactOrGroup
        {
            get
            {
                return Contact != null ? EContactOrGroupRow.ItsAContact : Group != null ? EContactOrGroupRow.ItsAGroup
                    : HistoryCall != null ? EContactOrGroupRow.ItsAHistory : EContactOrGroupRow.ItsEmpty;
            }
        }
    }
}
