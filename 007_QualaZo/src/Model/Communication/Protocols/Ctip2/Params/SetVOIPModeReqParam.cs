/*
 * Describes a SetVoIPMode_REQ request whose nullable OnOff value is written through a string
 * property, because XmlSerializer gets an ignore attribute on the enum property itself.
 */
using System;
using QualaZo.Model.Communication.Protocols.Ctip2.Params.SetInerParams;
using System.Xml.Serialization;
using System.Xml;


namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("SetVoIPMode_REQ")]
    public class SetVOIPModeReqParam : IParam
    {
        private ushort cId;
        public ushort CId
        {
            get { return cId; }
            set { cId = value; }
        }

        private EOnOff? onOff;
        [XmlIgnore]
        public EOnOff? OnOff
        {
            get { return onOff; }
            set { onOff = value; }
        }

        [XmlElement("OnOff")]
        public string SerializedOnOff
        {
            get
            {
                // With OnOff set, the enum member name is written; with it null, the OnOff element
                // holds an empty string.
                return OnOff.HasValue ? OnOff.Value.ToString() : String.Empty;
            }
            // The setter discards its input, so after deserialization OnOff remains null.
            set { /* setter needed in deserialization */ }
        }
    }
}
