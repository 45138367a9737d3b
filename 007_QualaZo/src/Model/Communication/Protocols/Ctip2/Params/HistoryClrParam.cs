/*
 * XML-serializable parameter carrying a single CId value under root element HistoryClr.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("HistoryClr")]
    public class HistoryClrParam : IParam
    {
        private ushort cId;

        public ushort CId
        {
            get { return cId; }
            set { cId = value; }
        }
    }
}
