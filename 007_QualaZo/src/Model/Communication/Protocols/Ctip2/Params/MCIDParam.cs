/*
 * Holds three values for a request that XmlSerializer reads and writes under root element
 * MCID_REQ; each property simply reads and writes its own private field.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("MCID_REQ")]
    public class MCIDParam : IParam
    {
        private ushort _CId;
        public ushort CId { get { return _CId; } set { _CId = value; } }

        private string id;
        public string Id { get { return id; } set { id = value; } }

        private string cr;
        public string CR { get { return cr; } set { cr = value; } }
    }
}
