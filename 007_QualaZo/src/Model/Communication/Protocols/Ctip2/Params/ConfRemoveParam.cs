/*
 * Request parameters serialized under RemoveMember_REQ, naming the conference and the member to
 * remove.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
	using System;
	using System.Xml.Serialization;

	[XmlRoot("RemoveMember_REQ")]
	public class ConfRemoveParam : IParam
	{
		public UInt16 CId { get; set; }
		public string ConfId { get; set; }
		public string MId { get; set; }
	}
}
