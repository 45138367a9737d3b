using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams
{
    /// <summary>
    /// Call acceptance setting with its number and password, serialized as the "Acc" element.
    /// </summary>
    [XmlRoot("Acc")]
    public class AccParam : SetInerParam
    {
        public string Number { get; set; }

        public string Pass { get; set; }
    }
}
