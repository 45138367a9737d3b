/*
 * Maps the CallEnd_REQ XML message for XmlSerializer, which writes the nullable RelCause through a
 * string property instead of directly.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("CallEnd_REQ")]
    public class CallEndParam : IParam
    {
        public UInt16 CId { get; set; }
        public string Id { get; set; }
        public string CR { get; set; }
        [XmlIgnore]
        public ERelCause? RelCause { get; set; }
        [XmlElement("RelCause")]
        public string SerializedRelCause
        {
            get
            {
                // A null RelCause yields null, so XmlSerializer writes no RelCause element;
                // otherwise the enum value's name is written.
                return RelCause.HasValue
                           ? RelCause.ToString()
                           : null;
            }
            set { }
        }
        public string Number { get; set; }
    }
}
