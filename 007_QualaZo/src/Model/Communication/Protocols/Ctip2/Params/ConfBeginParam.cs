/*
 * Pairs a CId (UInt16, 0 to 65535) with a Number string; XmlSerializer writes it under the root
 * element Begin_REQ.
 */
using System;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Begin_REQ")]
    public class ConfBeginParam : IParam
    {
        private UInt16 _CId;
        private string _Number;

        public UInt16 CId
        {
            get { return this._CId; }
            set { this._CId = value; }
        }

        public string Number
        {
            get { return this._Number; }
            set { this._Number = value; }
        }
    }
}
