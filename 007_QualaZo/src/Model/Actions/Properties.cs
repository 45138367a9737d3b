/*
 * XmlSerializer binds each public property to the child element named in its XmlElement attribute.
 * Every value, date, time and both durations included, stays a plain string, so nothing here
 * parses or validates.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Actions
{
    public class Properties
    {
        [XmlElement("id")]
        public string Id { get; set; }

        /// <summary>
        /// Bound to element lp, not Number: the attribute string, not the property name, decides
        /// what the XML must contain.
        /// </summary>
        [XmlElement("lp")]
        public string Number { get; set; }

        [XmlElement("date")]
        public string Date { get; set; }

        [XmlElement("time")]
        public string Time { get; set; }

        [XmlElement("info")]
        public string Info { get; set; }

        [XmlElement("clip_no")]
        public string ClipNumber { get; set; }

        [XmlElement("clip_name")]
        public string ClipName { get; set; }

        [XmlElement("dial_no")]
        public string DialNumber { get; set; }

        [XmlElement("dial_name")]
        public string DialName { get; set; }

        [XmlElement("colp_no")]
        public string ColpNumber { get; set; }

        [XmlElement("colp_name")]
        public string ColpName { get; set; }

        [XmlElement("ring_duration")]
        public string RingDuration { get; set; }

        [XmlElement("rec_duration")]
        public string RecDuration { get; set; }

        [XmlElement("acl")]
        public string ACL { get; set; }
    }
}
