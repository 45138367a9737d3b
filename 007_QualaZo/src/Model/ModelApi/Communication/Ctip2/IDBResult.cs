/*
 * Pairs an integer Position with an IRowBook and is visible only in this assembly.
 */
using QualaZo.Model.Communication.Protocols.Ctip2;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IDBResult
    {
        int Position { get; }
        IRowBook RowBook { get; }
    }
}
