/*
 * Maps a Line XML root element, whose Id child element becomes a string.
 */
using System.Xml.Serialization;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams
{
    [XmlRoot("Line")]
    public class LineParam
    {
        public string Id { get; set; }
    }
}
