/*
 * Request payload serialized under the Transfer_REQ root element, carrying call identifiers, a
 * number and a nested HoldedParam element.
 */
using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Transfer_REQ")]
    public class TransferParam : IParam
    {
        public ushort CId { get; set; }
        public string Id { get; set; }
        public string CR { get; set; }
        public string Number { get; set; }
        public HoldedParam Holded { get; set; }
    }
}
