using System.Collections.Generic;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GroupDial_REQ")]
    public class GroupDialREQParam : IParam
    {
        public ushort CId { get; set; }
        public string Id { get; set; }
        public string Group_Id { get; set; }
        /// <summary>
        /// [CTIP2] [01/2022_02/2022] NormalPA = 0
        //  BypassPA = 1
        /// </summary>
        public EGroupRingType? RingType { get; set; }
        /// <summary>
        /// Each entry is written as a separate Channel element, with no wrapper.
        /// </summary>
        [XmlElement("Channel")]
        public List<string> Channel { get; set; }
        /// <summary>
        /// SerializedForceBusy writes this. True sends an empty ForceBusy element; false or null
        /// send none. Its empty setter lets XmlSerializer include it.
        /// </summary>
        [XmlIgnore()]
        public bool? ForceBusy { get; set; }
        /// <summary>
        /// [CTIP2] [12/2021_01/2022] ForceBusy tag should be present only when we sent value TRUE
        /// </summary>
        /// <value>The serialized force busy.</value>
        [XmlElement("ForceBusy")]
        public string SerializedForceBusy { get { return ForceBusy.HasValue && ForceBusy.Value ? string.Empty : null; } set { } }
        public string Display { get; set; }
    }
}
