/*
 * Carries the command ID, ID and group ID of a GroupFree_REQ message as read-write properties that
 * XmlSerializer maps to XML.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GroupFree_REQ")]
    public class GroupFreeREQCmdParam : IParam
    {
        private ushort _cId;

        public ushort CId
        {
            get { return _cId; }
            set { _cId = value; }
        }

        private string _id;

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _groupId;

        /// <summary>
        /// Serialized as element Group_Id, since no attribute renames it.
        /// </summary>
        public string Group_Id
        {
            get { return _groupId; }
            set { _groupId = value; }
        }
    }
}
