/*
 * Carries a CId (a UInt16, 0 to 65535) and an ETypeOfSync value; XmlSerializer writes it under the
 * root element AutoChange_REQ.
 */
using System;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("AutoChange_REQ")]
    public class AutoChangeParam : IParam
    {
        private UInt16 _CId;
        private ETypeOfSync _SyncType;

        public UInt16 CId
        {
            get { return this._CId; }
            set { this._CId = value; }
        }

        public ETypeOfSync SyncType
        {
            get { return this._SyncType; }
            set { this._SyncType = value; }
        }
    }
}
