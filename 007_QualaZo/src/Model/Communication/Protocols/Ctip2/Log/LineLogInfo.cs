
/*
 * Settable log record for one line: comment, optional Id, Number and RecAccess flag.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Log
{
    internal class LineLogInfo : ILineLogInfo
    {
        public string Comment { get; set; }

        public int? Id { get; set; }

        public string Number { get; set; }

        public bool RecAccess { get; set; }
    }
}
