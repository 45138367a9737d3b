using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;
using System.Collections.Generic;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    /// <summary>
    /// Holds the rows returned by a sync request; the list is stored as given, so null stays null.
    /// </summary>
    internal class SyncReqResult : ISyncReqResult
    {
        internal SyncReqResult(List<Row> row)
        {
            Row = row;
        }

        public List<Row> Row { get; set; }
    }
}
