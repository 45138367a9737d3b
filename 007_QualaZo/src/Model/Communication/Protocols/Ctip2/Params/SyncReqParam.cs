/*
 * XML-serializable parameter for a Sync_REQ request, holding a CId, an optional marker string, a
 * sync type and a byte limit from 0 to 255.
 */
using System.Xml.Serialization;
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Sync_REQ")]
    public class SyncReqParam : IParam
    {
        private ushort cId;
        private string marker;
        private ETypeOfSync syncType;
        private byte limit;

        public ushort CId
        {
            get { return cId; }
            set { cId = value; }
        }

        public string Marker
        {
            get { return marker; }
            set { marker = value; }
        }

        public ETypeOfSync SyncType
        {
            get { return syncType; }
            set { syncType = value; }
        }
        public byte Limit
        {
            get { return limit; }
            set { limit = value; }
        }

        public SyncReqParam()
        {
            // With Marker null, XmlSerializer writes no Marker element unless a value is set.
            Marker = null;
        }
    }
}
