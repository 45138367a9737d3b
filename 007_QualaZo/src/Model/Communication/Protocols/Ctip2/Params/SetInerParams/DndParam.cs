/*
 * Serializes under the XML root name Dnd and adds no members to SetInerParam.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams
{
    [XmlRoot("Dnd")]    
    public class DndParam : SetInerParam
    {
        public DndParam()
        {            
        }
    }
}
