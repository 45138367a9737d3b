/*
 * Wraps a list of sync rows, taking the sync type from the first row and reporting completion from
 * the last.
 */
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results;
using QualaZo.QualaZo_II.Tools;
using System.Collections.Generic;
using System.Linq;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    internal class SyncReqResult : ISyncReqResult
    {
        internal SyncReqResult(List<Row> row)
        {
            Row = row;
        }

        public List<Row> Row { get; set; }

        public List<Row> Rows => Row;

        public ETypeOfSync SyncType => Row != null && Row.Count > 0 ? Row[0].SyncType : ETypeOfSync.Default;

        /// <summary>
        /// Gives NO_ERROR only when the last row is a RowEnd; a null list, an empty list or one
        /// ending in any other row type gives IN_PROGRESS.
        /// </summary>
        public ICmdNegativeResult ExecutionRes =>
            new CmdNegativeResult(Row != null && Row.Count > 0 && Row.Last().RowType == ETypeOfRow.RowEnd ? NACode.NO_ERROR : NACode.IN_PROGRESS);
    }
}
