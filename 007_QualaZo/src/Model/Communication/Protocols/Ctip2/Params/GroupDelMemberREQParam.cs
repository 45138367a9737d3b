/*
 * Holds the fields of a GroupDelMember_REQ message in a form XmlSerializer can write or read: a
 * numeric CId, an Id, a Group_Id and a list of channels.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GroupDelMember_REQ")]
    public class GroupDelMemberREQParam : IParam
    {
        private ushort cId;
        private string groupDelMemberId;
        private string group_Id;
        private List<string> channel;

        public ushort CId { get { return cId; } set { cId = value; } }
        public string Id { get { return groupDelMemberId; } set { groupDelMemberId = value; } }
        public string Group_Id { get { return group_Id; } set { group_Id = value; } }

        /// <summary>
        /// Without a wrapper element, each list entry is serialized as its own Channel element
        /// directly under the root.
        /// </summary>
        [XmlElement("Channel")]
        public List<string> Channel { get { return channel; } set { channel = value; } }

    }
}
