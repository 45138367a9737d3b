/*
 * Holds the fields of a Send_REQ SMS request for XmlSerializer. TypeSMS, Time and DontBuffer are
 * ignored directly and written through string proxies instead. Each proxy getter returns null when
 * its value is unset, so the serializer leaves that element out. The proxy setters discard input,
 * so deserializing never fills those values. The contact, message content, call-window item and
 * thread ID travel with the request but never reach the XML.
 */
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using SeldaRix.Data;
using System.Xml.Serialization;
using QualaZo.QualaZo_II.Tools;
using System;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Send_REQ")]
    public class SMSSendReqParam : IParam
    {
        public ushort CId { get; set; }

        public string SMSId { get; set; }
        public string Number { get; set; }
        public ETypeSMSNumber Type { get; set; }
        [XmlIgnore()]
        public ETypeOfSMS? TypeSMS { get; set; }
        [XmlElement("TypeSMS")]
        public string SerializedTypeOfSms 
        {
            get
            {
                // An unset type gives null, so no TypeSMS element is written; otherwise the enum
                // member's name is written.
                return TypeSMS != null ? TypeSMS.ToString() : null;
            }
            set
            {

            }
        }

        private string text;
        public string Text 
        {
            get { return text; }
            set 
            {
                if (value != null)
                {
                    // Escapes line breaks and tabs as literal backslash sequences, e.g. a tab
                    // between a and b becomes the four characters a, backslash, t, b; only the
                    // Environment.NewLine sequence is matched.
                    value = value.Replace(Environment.NewLine, "\\n");
                    value = value.Replace('\t'.ToString(), "\\t");
                }
                text = value;
            }
        }

        [XmlIgnore()]
        public byte? Time { get; set; }
        [XmlElement("Time")]
        public string SerializedTime
        {
            get
            {
                return Time != null ? Time.ToString() : null;
            }
            set
            {

            }
        }
        [XmlIgnore()]
        public Contact SmsContact { get; set; }
        [XmlIgnore()]
        public String MessageContent { get; set; }

        [XmlIgnore()]
        public DataEventArgs<CallWindowItem> CallWindowItem { get; set; }
        [XmlIgnore()]
        public bool? DontBuffer { get; set; }
        [XmlIgnore()]
        public string ThreadID { get; set; }

        [XmlElement("DontBuffer")]
        public string SerializedDontBuffer
        {
            get
            {
                // True writes an empty DontBuffer element as a flag; false or null leaves the
                // element out.
                return (DontBuffer != null && (bool)DontBuffer == true) ? string.Empty : null;
            }
            set
            {

            }
        }

        public string UserData { get; set; }

        public SMSSendReqParam()
        {
            Number = null;
            Text = null;
            SMSId = null;
            SmsContact = null;
            MessageContent = null;
            CallWindowItem = null;
            DontBuffer = false;
            UserData = null;
        }
    }
}
