using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers;
using QualaZo.Model.Communication.Protocols.Ctip2.Parsers.Common;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams
{
    /// <summary>
    /// XmlSerializer writes this class under the root element Speaker_REQ, so the class name does
    /// not appear in the XML. OnOff is nullable, so a request can be built without a state.
    /// </summary>
    [XmlRootAttribute( "Speaker_REQ" )]
    public class SetOnOffParam : IParam
    {
        /// <summary>
        /// Identyfikator od kogo przyszła komenda
        /// </summary>
        public ushort CId { get; set; }
        /// <summary>
        /// Włączenie / wyłączenie głośnika lub mikrofonu
        /// </summary>
        public EOnOff? OnOff { get; set; }
    }
}
