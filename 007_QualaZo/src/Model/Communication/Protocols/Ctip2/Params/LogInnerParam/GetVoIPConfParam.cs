/*
 * Request parameter for XML serialization under the root element GetVoIPConf_REQ, carrying a
 * single unsigned 16-bit CId.
 */
using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.LogInnerParam
{
    [XmlRootAttribute("GetVoIPConf_REQ")]
    public class GetVoIPConfParam : IParam
    {
        /// <summary>
        /// Identyfikatro czatu.
        /// </summary>
        public ushort CId { get; set; }
    }
}
