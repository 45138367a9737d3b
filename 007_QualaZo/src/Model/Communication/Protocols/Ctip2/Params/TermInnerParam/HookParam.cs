/*
 * Declares a Hook parameter that reuses the SetInerParam members, serialized under the XML root
 * Hook.
 */
using System.Xml.Serialization;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.TermInnerParam
{
    [XmlRoot("Hook")]
    public class HookParam : SetInerParam
    {
    }
}
