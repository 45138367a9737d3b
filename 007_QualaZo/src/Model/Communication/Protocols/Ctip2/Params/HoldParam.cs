namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The root element becomes Hold_REQ. CId is always emitted, even when it is 0.
    /// </summary>
    [XmlRoot("Hold_REQ")]
    /// <summary>
    /// Implements the <see cref="QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam"/>
    /// </summary>
    /// <seealso cref="QualaZo.Model.Communication.Protocols.Ctip2.Params.IParam"/>
    public class HoldParam : IParam
    {
        /// <summary>
        /// Gets or sets the Id
        /// Gets or sets the CR
        /// </summary>
        #region Public Properties

        public UInt16 CId { get; set; }
        /// <summary>
        /// XmlSerializer writes no element for a null string.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// A null CR produces no CR element in the request.
        /// </summary>
        public string CR { get; set; }
        #endregion Public Properties
    }
}
