/*
 * XML-serializable Logout message parameter carrying only a ushort CId.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Logout")]
    public class LogoutParam : IParam
    {
        public ushort CId { get; set; }
    }
}
