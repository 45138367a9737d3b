/*
 * XML request body, serialized under the root LineLog_REQ, that holds CId, login and password.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
	[XmlRoot("LineLog_REQ")]
	public class LineLoginParam : IParam
	{
		public ushort CId { get; set; }
		public string Login { get; set; }
		public string Pass { get; set; }
		[XmlIgnore]public bool ? Crypt { get; set; }

		// SErmializacja własnosci boolean's
		[XmlElement("Crypt")]
		public string SerializedCrypt
		{
			// When Crypt is true this returns an empty string, which writes an empty Crypt
			// element; false or null returns null, so no element is written.
			get
			{
				if (Crypt == true)
				{
					return string.Empty;
				}
				return null;
			}
			set { }
		}

	}
}
