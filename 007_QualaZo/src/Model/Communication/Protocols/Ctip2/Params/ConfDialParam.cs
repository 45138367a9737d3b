/*
 * Request parameters serialized under a Dial_REQ root, carrying the CId, ConfId and MId values.
 */
using System.Xml.Serialization;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Dial_REQ")]
    public class ConfDialParam : IParam
    {
        public ushort CId { get; set; }
        public string ConfId { get; set; }
        public string MId { get; set; }
    }
}
