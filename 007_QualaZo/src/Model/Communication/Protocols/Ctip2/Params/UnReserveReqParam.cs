/*
 * Holds the fields of a request that XmlSerializer writes under the root element UnReserve_REQ: a
 * numeric CId plus the text values Id, Channel and Line_Id. Each member is a plain property backed
 * by a field.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params {

    #region Using Directives
    using System;
    using System.Xml.Serialization;
    #endregion //Using Directives

    [XmlRoot("UnReserve_REQ")]
    public class UnReserveReqParam : IParam {

        #region Private Members
        private UInt16 cId;
        private String id;
        private String channel;
        private String lineId;
        #endregion //Private Members

        #region Constructors
        public UnReserveReqParam() {
        }
        #endregion //Constructors

        #region Public Properties

        /// <summary>
        /// The default is 0 until the caller sets it.
        /// </summary>
        public UInt16 CId { get { return cId; } set { cId = value; } }

        public String Id { get { return id; } set { id = value; } }

        public String Channel { get { return channel; } set { channel = value; } }

        /// <summary>
        /// No XmlElement attribute renames this property, so the element name keeps the underscore
        /// while the backing field is lineId; XmlSerializer leaves out string members that are
        /// null.
        /// </summary>
        public String Line_Id { get { return lineId; } set { lineId = value; } }
        #endregion //Public Properties
    }
}
