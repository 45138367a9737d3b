/*
 * Describes a park request as XML: XmlSerializer writes a "Park_REQ" root with one child element
 * per public property.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params {
    [XmlRoot("Park_REQ")]
    public class ParkParam : IParam {
        #region Constructors
        public ParkParam() {
            Channel = null;
            Line_Id = null;

            Id = null;
            CR = null;
        }
        #endregion

        #region Public Propertys

        /// <summary>
        /// As a ushort, this defaults to 0 and is always serialized, unlike the string properties,
        /// which the constructor leaves null.
        /// </summary>
        public ushort CId { get; set; }

        public string Id { get; set; }

        public string CR { get; set; }

        public string Line_Id { get; set; }

        public string Channel { get; set; }
        #endregion
    }
}
