/*
 * Holds the fields of a GroupAddMember_REQ message for XML serialization, with ForceBusy sent only
 * as an element that is present or absent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SeldaRix.Data;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GroupAddMember_REQ")]
    public class GroupAddMemberREQParam : IParam
    {
        public ushort CId { get; set; }
        public string Id { get; set; }
        public string Group_Id { get; set; }
        /// <summary>
        /// Each number is written as its own repeated MemberNum element, with no wrapping list
        /// element.
        /// </summary>
        [XmlElement("MemberNum")]
        public List<string> MemberNum { get; set; }
        [XmlIgnore]
        public bool? ForceBusy { get; set; }
        [XmlElement("ForceBusy")]
        public string SerializedForceBusy
        {
            // True gives an empty ForceBusy element. False or null gives null, so the element is
            // left out. The empty setter means a read-in value never reaches ForceBusy.
            get { return ForceBusy == true ? string.Empty : null; }
            set { }
        }
        [XmlIgnore]
        public Contact Contact { get; set; }
    }
}
