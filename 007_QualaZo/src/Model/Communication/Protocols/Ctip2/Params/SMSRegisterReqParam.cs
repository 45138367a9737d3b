/*
 * Describes the Register_REQ request body for XmlSerializer. CId is written as its number, and the
 * HandleBuffAck flag becomes an empty element when true and is left out when false or null.
 */
using System;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Register_REQ")]
    public class SMSRegisterReqParam : IParam
    {
        #region members
        private UInt16 sMSRegisterReqParamCId;
        private Nullable<bool> sMSRegisterReqParamHandleBuffAck;
        #endregion

        #region properties
        public UInt16 CId
        {
            get { return sMSRegisterReqParamCId; }
            set { sMSRegisterReqParamCId = value; }
        }

        [XmlIgnore]
        public Nullable<bool> HandleBuffAck
        {
            get { return sMSRegisterReqParamHandleBuffAck; }
            set { sMSRegisterReqParamHandleBuffAck = value; }
        }

        [XmlElement("HandleBuffAck")]
        public string SerializedHandleBuffAck
        {
            // An empty string makes the serializer write an empty HandleBuffAck element, while
            // null leaves the element out entirely.
            get { return HandleBuffAck != null && HandleBuffAck.Value == true ? String.Empty : null; }

            // The setter does nothing, so a value read from XML is dropped; it exists because
            // XmlSerializer only handles properties with both getter and setter.
            set { }
        }


        #endregion

        public SMSRegisterReqParam()
            : base()
        {
            // Defaulting to true means the empty flag element is sent unless a caller clears it.
            this.HandleBuffAck = true;
        }
    }
}
