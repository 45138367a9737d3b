/*
 * Maps the Ring XML element onto SetInerParam and adds no members of its own.
 */
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.TermInnerParam
{
    [XmlRoot("Ring")]
    public class RingParam : SetInerParam
    {

        public RingParam()
        {
        }
    }
}
