using System;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// Unregister_REQ – request for 3rd party deregistration on CS.
    /// </summary>
    [XmlRoot("Unregister_REQ")]
    public class UnregisterParam : IParam
    {
        /// <summary>
        /// CId: attribute
        /// CID of the last turn.
        /// </summary>
        public UInt16 CId { get; set; }

        /// <summary>
        /// Id: unregister_REQ
        /// Agent ID or: operator Id (as known by CS on PBX), or: agent phone number
        /// </summary>
        public String Id { get; set; }
    }
}
