namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlSerializer writes Get_REQ as the root element name instead of the class name. CId is a
    /// value type, so it is always written; a null Id is left out.
    /// </summary>
    [XmlRoot("Get_REQ")]
    /// <summary>
    /// Implements the <see cref="QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam"/>
    /// </summary>
    /// <seealso cref="QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam"/>
    public class GetServiceParam : IParam
    {
        /// <summary>
        /// Gets or sets the CId
        /// </summary>
        #region Public Properties

        public UInt16 CId { get; set; }

        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        public string Id { get; set; }
        #endregion Public Properties
    }
}
