/*
 * Request parameters serialised under the XML root element Delete, carrying a CId, a Source book
 * and the Index of the entry to remove.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.General;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Delete")]
    public class DBDeleteParam : IParam
    {
        public DBDeleteParam ()
        {
            // Callers that never assign Source send PUBLIC_BOOK as the book to delete from.
            Source = EDBFindSource.PUBLIC_BOOK;
        }

        public ushort CId { get; set; }
        public NullableField<EDBFindSource> Source { get; set; }
        public string Index { get; set; }
    }
}
