/*
 * Holds the unsigned 16-bit CId carried by a request that XmlSerializer writes under the root
 * element GetTermType_REQ.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.LogInnerParam {

    #region Using Directives
    using System;
    using System.Xml.Serialization;
    #endregion //Using Directives

    [XmlRoot("GetTermType_REQ")]
    public class GetTermTypeParam : IParam {

        #region Private Members
        private UInt16 cId;
        #endregion //Private Members

        #region Constructors
        public GetTermTypeParam() {
        }
        #endregion //Constructors

        #region Public Properties
        /// <summary>
        /// CId has a public getter and setter, so XmlSerializer writes it as a CId element with a
        /// value from 0 to 65535.
        /// </summary>
        public UInt16 CId { get { return cId; } set { cId = value; } }
        #endregion //Public Properties
    }
}
