/*
 * XML-serialisable parameters for a SendDigit_REQ request; the constructor starts both strings as
 * null.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("SendDigit_REQ")]
    public class SendDigitParam : IParam
	{
		public SendDigitParam()
		{
			CR = null;
		    Digits = null;
		}

        public ushort CId { get; set; }
        public string CR { get; set; }
		public string Digits { get; set; }
	}
}
