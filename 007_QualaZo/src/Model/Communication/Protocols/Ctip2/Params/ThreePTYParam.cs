using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// Joins the call CR into a three-party call (PTY3, as the call events name it).
    /// </summary>
    [XmlRoot("PTY3_REQ")]
    public class ThreePTYParam : IParam
    {
        public ushort CId { get; set; }
        public string CR { get; set; }
    }
}
