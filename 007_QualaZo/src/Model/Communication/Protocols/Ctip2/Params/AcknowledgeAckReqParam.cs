/*
 * Carries an AcknowledgeACK_REQ request, a ushort CId and a string ACKId, laid out for
 * XmlSerializer under that root element.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("AcknowledgeACK_REQ")]
    public class AcknowledgeAckReqParam :IParam
    {
        private ushort cId;
        public ushort CId
        {
            get { return cId; }
            set { cId = value; }
        }

        private string ackID;
        public string ACKId
        {
            get { return ackID; }
            set { ackID = value; }
        }
    }
}
