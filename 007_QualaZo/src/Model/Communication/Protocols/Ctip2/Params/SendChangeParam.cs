/*
 * Holds a SendChange_REQ request for XmlSerializer: a ushort CId and one Row written as a Row
 * element.
 */
using System.Xml.Serialization;
using System.Xml;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("SendChange_REQ")]
    public class SendChangeParam :IParam
    {
        private ushort cId;
        public ushort CId
        {
            get { return cId; }
            set { cId = value; }
        }
        private Row row;
        [XmlElement("Row")]
        public Row ChangeRow
        {
            get { return row; }
            set { row = value; }
        }

        public SendChangeParam()
        {
            // Creating the Row here means ChangeRow is never null on a new instance, so callers
            // can fill its fields directly.
            ChangeRow = new Row();
        }
    }
}
