/*
 * Request parameters that XmlSerializer writes under the root element MuteMember_REQ, carrying
 * CId, ConfId, MId and an Acustic value of type ECPAcoustic.
 */
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("MuteMember_REQ")]
    public class ConfMuteParam : IParam
    {
        public ushort CId { get; set; }
        public string ConfId { get; set; }
        public string MId { get; set; }
        public ECPAcoustic Acustic { get; set; }       
    }
}
