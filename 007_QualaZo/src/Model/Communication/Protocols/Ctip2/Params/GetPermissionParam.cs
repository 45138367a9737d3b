/*
 * Request parameters serialized under a GetPermission_REQ root, carrying CId and the sync type.
 */
using System.Xml.Serialization;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GetPermission_REQ")]
    public class GetPermissionParam : IParam
    {
        public ushort CId { get; set; }
        public ETypeOfSync SyncType { get; set; } 
    }
}
