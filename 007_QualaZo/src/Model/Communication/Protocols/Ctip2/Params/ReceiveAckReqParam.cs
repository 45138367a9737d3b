using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// Confirms that the message SMSId was received (answer to Receive_EV).
    /// </summary>
    [XmlRoot("ReceiveACK_REQ")]
    public class ReceiveAckReqParam : IParam
    {
        public ushort CId { get; set; }
        public string SMSId { get; set; }
    }
}
