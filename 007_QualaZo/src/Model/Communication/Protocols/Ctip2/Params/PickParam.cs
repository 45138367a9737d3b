using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// Picks up the call CR, for subscriber Id when given. SpkAuto and SpkOn are flags like in
    /// Retrieve_REQ: true writes an empty element, false or null writes none.
    /// </summary>
    [XmlRoot("Pick_REQ")]
    public class PickParam : IParam
    {
        public ushort CId { get; set; }
        public string Id { get; set; }
        public string CR { get; set; }

        [XmlIgnore]
        public bool? SpkAuto { get; set; }
        [XmlIgnore]
        public bool? SpkOn { get; set; }

        [XmlElement("SpkAuto")]
        public string SpkAuto_Serialized
        {
            get { return SpkAuto == true ? string.Empty : null; }
            set { }
        }

        [XmlElement("SpkOn")]
        public string SpkOn_Serialized
        {
            get { return SpkOn == true ? string.Empty : null; }
            set { }
        }
    }
}
