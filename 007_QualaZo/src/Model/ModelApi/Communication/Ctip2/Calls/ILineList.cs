/*
 * Read-only access to a list of LineParam entries.
 */
using QualaZo.Model.CallsState;
using System.Collections.Generic;

namespace QualaZo.Model.ModelApi.Communication.Ctip2.Calls
{
    interface ILineList
    {
        List<LineParam> Lines { get; }
    }
}
