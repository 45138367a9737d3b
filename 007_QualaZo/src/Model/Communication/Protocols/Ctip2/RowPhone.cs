/*
 * Holds one phone number entry and shapes it for XmlSerializer. Nullable values are marked
 * XmlIgnore and written through paired string properties under the element names PhoneId, CmtType,
 * MobilePhone, CLIR and DefaultNo. Number, Comment and ServiceId are written as they are. The
 * three flags are written as "1" only when true; false and null both leave the element out. The
 * string setters are empty, so reading XML back fills none of the typed values.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using QualaZo.QualaZo_II.Tools;

using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    public class RowPhone : IPhone
    {
        #region members
        
        private uint? phoneId;
        private string number;
        private string comment;
        private string serviceId;
        private Nullable<ETypeOfPhoneComment> cmtType;
        private Nullable<bool> mobilePhone;
        private Nullable<bool> clir;
        private Nullable<bool> defaultNo;
        #endregion



        #region Properties
        
        [XmlIgnore]
        public Nullable<uint> PhoneId { get => phoneId; set => phoneId = value; }

        [XmlElement("PhoneId")]
        public string SerializedPhoneID
        {
            // A PhoneId of 7 becomes "7"; null leaves the element out.
            get { return PhoneId != null ? Convert.ToString(PhoneId.Value) : null; }

            set { }
        }

        public string Number { get => number; set => number = value; }

        public string Comment { get => comment; set => comment = value; }

        public string ServiceId { get => serviceId; set => serviceId = value; }

        [XmlIgnore]
        public Nullable<ETypeOfPhoneComment> CmtType { get => cmtType; set => cmtType = value; }

        [XmlElement("CmtType")]
        public string SerializedContactType
        {
            // The element is named CmtType even though the property is SerializedContactType; the
            // enum is written by member name.
            get { return CmtType != null ? CmtType.ToString() : null; }

            set { }
        }

        [XmlIgnore]
        public Nullable<bool> MobilePhone { get => mobilePhone; set => mobilePhone = value; }

        [XmlElement("MobilePhone")]
        public string SerializedMobilePhone
        {
            // Only the true case reaches Convert.ToInt16, so the text is always "1", and a
            // receiver cannot tell false from unset.
            get { return MobilePhone != null && MobilePhone.Value == true ? Convert.ToString(Convert.ToInt16(MobilePhone)) : null; }
            
            set { }
        }

        [XmlIgnore]
        public Nullable<bool> CLIR { get => clir; set => clir = value; }

        [XmlElement("CLIR")]
        public string SerializedCLIR
        {
            get { return CLIR != null && CLIR.Value == true ? Convert.ToString(Convert.ToInt16(CLIR)) : null; }

            set { }
        }

        [XmlIgnore]
        public Nullable<bool> DefaultNo { get => defaultNo; set => defaultNo = value; }

        [XmlElement("DefaultNo")]
        public string SerializedDefaultNo
        {
            get { return DefaultNo != null && DefaultNo.Value == true ? Convert.ToString(Convert.ToInt16(DefaultNo)) : null; }

            set { }
        }
        #endregion



        /// <summary>
        /// All values start null, so a new entry serializes with no child elements.
        /// </summary>
        public RowPhone()
        {
            DefaultNo = null;
            CLIR = null;
            MobilePhone = null;
            Number = null;
            PhoneId = null;
            Comment = null;
            CmtType = null;
            ServiceId = null;
        }
    }
}
