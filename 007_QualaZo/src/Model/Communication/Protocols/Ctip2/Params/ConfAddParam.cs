/*
 * Request parameters serialized under AddMember_REQ, naming the conference and the number to add.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
	using System;
    using System.Xml.Serialization;

    [XmlRoot("AddMember_REQ")]
    public class ConfAddParam : IParam
    {
        public UInt16 CId { get; set; }
		public string ConfId { get; set; }
		public string Number { get; set; }
    }
}
