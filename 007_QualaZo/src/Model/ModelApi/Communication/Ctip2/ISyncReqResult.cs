using System.Collections.Generic;
using QualaZo.Model.Communication.Protocols.Ctip2;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    /// <summary>
    /// Result of a sync request as a list of rows. It has no access modifier, so it is internal to
    /// this assembly.
    /// </summary>
    interface ISyncReqResult
    {
        List<Row> Row { get; }
    }
}
