/*
 * Raises database records as IDBResult payloads and is visible only within this assembly.
 */
using System;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolDBEvents
    {
        event EventHandler<DataEventArgs<IDBResult>> OnDBRecord;
    }
}
