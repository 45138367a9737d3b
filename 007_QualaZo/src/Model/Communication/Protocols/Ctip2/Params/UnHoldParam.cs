/*
 * Request payload serialized under the UnHold_REQ root. It has the same identifiers and Holded
 * element as the transfer request, plus a PhoneType.
 */
using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.CallInnerParams;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("UnHold_REQ")]
    public class UnHoldParam : IParam
    {
        public ushort CId { get; set; }
        public string Id { get; set; }
        public string CR { get; set; }
        /// <summary>
        /// This is not nullable, so an unset value serializes as the enum's default member.
        /// </summary>
        public EPhoneType PhoneType { get; set; }
        public HoldedParam Holded { get; set; }
    }
}
