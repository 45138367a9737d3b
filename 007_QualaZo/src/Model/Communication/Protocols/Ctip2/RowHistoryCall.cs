/*
 * Holds one call history record and shapes it for XmlSerializer. Each optional number, enum or
 * flag lives in a nullable property marked XmlIgnore and is written through a paired string
 * property under the protocol's element name. A null value yields a null string, so that element
 * is left out. Plain string fields are written as they are and also vanish when null. The paired
 * properties have empty setters, so XML read back into this type drops those values and leaves the
 * typed properties null.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using QualaZo.QualaZo_II.Tools;

using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    public class RowHistoryCall : IHistoryCall
    {
        #region members

        private uint? hId;
        private string startTime;
        private Nullable<EHistoryType> hType;
        private string colpNumber;
        private string colpName;
        private Nullable<EHistoryNumberType> cType;
        private string dialNumber;
        private Nullable<bool> dialClir;
        private string dialName;
        private string cNumber;
        private Nullable<EHistoryClirType> cClir;
        private string cName;
        private Nullable<EHistoryInfoType> infoType;
        private string infoNumber;
        private Nullable<EHistoryClirType> infoClir;
        private string infoName;
        private ushort? durationTime;
        private Nullable<bool> unread;
        private Nullable<bool> record;
        private Nullable<int> attempts;
        
        #endregion


        #region Properties


        /// <summary>
        /// XmlIgnore keeps the nullable number out of the XML, so only SerializedHId writes it.
        /// </summary>
        [XmlIgnore]
        public Nullable<uint> HId { get => hId; set => hId = value; }

        /// <summary>
        /// XmlSerializer only handles public properties that have both a getter and a setter, which
        /// is why these string views keep an empty setter. An HId of 42 is written as "42".
        /// </summary>
        [XmlElement("HId")]
        public string SerializedHId
        {
            get { return HId != null ? Convert.ToString(HId.Value) : null; }

            set { }
        }

        /// <summary>
        /// StartTime is kept as text and written unchanged; no date format is enforced here.
        /// </summary>
        public string StartTime { get => startTime; set => startTime = value; }

        [XmlIgnore]
        public Nullable<EHistoryType> HType { get => hType; set => hType = value; }

        [XmlElement("HType")]
        public string SerializedHType
        {
            // Enum values are written by member name through ToString, not by their numeric value.
            get { return HType != null ? HType.ToString() : null; }

            set { }
        }

        public string ColpNumber { get => colpNumber; set => colpNumber = value; }

        public string ColpName { get => colpName; set => colpName = value; }

        [XmlIgnore]
        public Nullable<EHistoryNumberType> CType { get => cType; set => cType = value; }

        [XmlElement("CType")]
        public string SerializedCType
        {
            get { return CType != null ? CType.ToString() : null; }

            set { }
        }

        public string DialNumber { get => dialNumber; set => dialNumber = value; }
        
        [XmlIgnore]
        public Nullable<bool> DialClir { get => dialClir; set => dialClir = value; }

        [XmlElement("DialClir")]
        public string SerializedDialClir
        {
            // Convert.ToInt16 turns true into 1 and false into 0, so DialClir is written as "1" or
            // "0". Unlike the flags of RowPhone, false is still sent.
            get { return DialClir != null ? Convert.ToString(Convert.ToInt16(DialClir)) : null; }

            set { }
        }

        public string DialName { get => dialName; set => dialName = value; }

        public string CNumber { get => cNumber; set => cNumber = value; }

        [XmlIgnore]
        public Nullable<EHistoryClirType> CClir { get => cClir; set => cClir = value; }

        [XmlElement("CClir")]
        public string SerializedCClir
        {
            // CClir and InfoClir share the EHistoryClirType enum and are both written the same
            // way, by member name.
            get { return CClir != null ? CClir.ToString() : null; }

            set { }
        }

        public string CName { get => cName; set => cName = value; }

        [XmlIgnore]
        public Nullable<EHistoryInfoType> InfoType { get => infoType; set => infoType = value; }

        [XmlElement("InfoType")]
        public string SerializedInfoType
        {
            get { return InfoType != null ? InfoType.ToString() : null; }

            set { }
        }

        public string InfoNumber { get => infoNumber; set => infoNumber = value; }

        [XmlIgnore]
        public Nullable<EHistoryClirType> InfoClir { get => infoClir; set => infoClir = value; }

        [XmlElement("InfoClir")]
        public string SerializedInfoClir
        {
            get { return InfoClir != null ? InfoClir.ToString() : null; }

            set { }
        }

        public string InfoName { get => infoName; set => infoName = value; }

        [XmlIgnore]
        public ushort? DurationTime { get => durationTime; set => durationTime = value; }

        [XmlElement("DurationTime")]
        public string SerializedDurationTime
        {
            // DurationTime is a ushort, so the written text ranges from "0" to "65535".
            get { return DurationTime != null ? Convert.ToString(DurationTime.Value) : null; }

            set { }
        }

        [XmlIgnore]
        public Nullable<bool> Unread { get => unread; set => unread = value; }

        [XmlElement("Unread")]
        public string SerializedUnread
        {
            // Uses the same 1/0 encoding as DialClir, so a row with Unread true writes "1" and
            // false writes "0".
            get { return Unread != null ? Convert.ToString(Convert.ToInt16(Unread)) : null; }

            set { }
        }

        [XmlIgnore]
        public Nullable<bool> Record { get => record; set => record = value; }

        [XmlElement("Record")]
        public string SerializedRecord
        {
            get { return Record != null ? Convert.ToString(Convert.ToInt16(Record)) : null; }

            set { }
        }

        [XmlIgnore]
        public Nullable<int> Attempts { get => attempts; set => attempts = value; }

        [XmlElement("Attempts")]
        public string SerializedAttempts
        {
            // Attempts is a signed int, so any value, negative ones included, is written in plain
            // decimal.
            get { return Attempts != null ? Convert.ToString(Attempts.Value) : null; }

            set { }
        }

        #endregion



        /// <summary>
        /// Every property is set to null, so a row that is built and serialized without further
        /// setting writes no child elements at all.
        /// </summary>
        public RowHistoryCall()
        {
            CName = null;
            CNumber = null;
            DialName = null;
            DialNumber = null;
            DurationTime = null;
            InfoName = null;
            InfoNumber = null;
            HId = null;
            HType = null;
            StartTime = null;
            Unread = null;
            InfoType = null;
            Record = null;
            CClir = null;
            InfoClir = null;
            Attempts = null;
            DialClir = null;
            ColpName = null;
            ColpNumber = null;
            CType = null;
        }
    }
}
