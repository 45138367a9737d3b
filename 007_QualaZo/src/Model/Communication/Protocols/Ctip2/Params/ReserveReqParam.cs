/*
 * Holds the values of a Reserve_REQ message in public get/set properties, so XmlSerializer can
 * write and read it with that element name as the root.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    using System.Windows.Controls;
    using System.Xml.Serialization;

    [XmlRoot("Reserve_REQ")]
    public class ReserveReqParam : IParam
    {
        /// <summary>
        /// Unsigned 16-bit, so CId only holds values from 0 to 65535.
        /// </summary>
        private ushort cId;
        /// <summary>
        /// String fields start as null, and XmlSerializer leaves out elements for null strings.
        /// </summary>
        private string id;
        private string channel;
        private string line_Id;

        public ushort CId
        {
            get { return cId; }
            set { cId = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        public string Line_Id
        {
            get { return line_Id; }
            set { line_Id = value; }
        }
    }
}
