/*
 * Maps login fields to a MakeLog XML element, with Crypt written as a flag element.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("MakeLog")]
    public class LoginParam : IParam
    {
        public ushort CId { get; set; }
        public string Login { get; set; }
        public string Pass { get; set; }
        public string AppType { get; set; }
        [XmlIgnore]public bool? Crypt { get; set; }

        /// <summary>
        /// True gives an empty Crypt element, and false or null gives none. The setter discards its
        /// input, so reading XML never restores Crypt.
        /// </summary>
        [XmlElement("Crypt")]
        public string SerializedCrypt { get { return Crypt == true ? string.Empty : null; } set {} }
    }
}
