using System.Collections.Generic;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    /// <summary>
    /// Result of a sync request as a list of rows. It has no access modifier, so it is internal to
    /// this assembly.
    /// </summary>
    interface ISyncReqResult
    {
        List<Row> Row { get; }

        /// <summary>
        /// The same list as Row.
        /// </summary>
        List<Row> Rows { get; }

        /// <summary>
        /// Sync type of the first row; Default when there is none.
        /// </summary>
        ETypeOfSync SyncType { get; }

        /// <summary>
        /// Code NO_ERROR when the last row is RowEnd (the sync is complete), else IN_PROGRESS
        /// (more batches follow).
        /// </summary>
        ICmdNegativeResult ExecutionRes { get; }
    }
}
