using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    /// <summary>
    /// Unlike the other two requests, this one carries no Id; only CId, Group_Id, Channel and
    /// AcousticsType are sent.
    /// </summary>
    [XmlRoot("GroupConfAcoustics_REQ")]
    public class GroupConfAcousticsREQParam : IParam
    {
        public ushort CId { get; set; }
        public string Group_Id { get; set; }
        public string Channel { get; set; }
        /// <summary>
        /// [CTIP2] [09/2021_10/2021] Acoustics setting can be changed while the call is in progress (GMI 1.1.1.0)
        /// </summary>
        public EGroupAcousticsType AcousticsType { get; set; }
    }
}
