/*
 * Maps one recording element for XmlSerializer: string identifiers, a file path, and a nested
 * properties element read into Properties.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Actions
{
    public class Recording
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("sub_id")]
        public string Sub_Id { get; set; }

        [XmlElement("history_id")]
        public string History_Id { get; set; }

        [XmlElement("filepath")]
        public string Filepath { get; set; }

        /// <summary>
        /// Uses the same lp element name as Properties.Number.
        /// </summary>
        [XmlElement("lp")]
        public string Number { get; set; }

        [XmlElement("properties")]
        public Properties Properties { get; set; }
    }
}
