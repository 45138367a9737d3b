/*
 * Holds a register request's CId, Id and Pass as public read-write properties, so XmlSerializer
 * can write and read them under a Register_REQ root element.
 */
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("Register_REQ")]
    public class RegisterParam : IParam
    {
        #region Attributs Prives
        ushort _wCId;
        string _strSid;
        string _strPass;
        #endregion

        public RegisterParam()
        {
            // With XmlSerializer, these null strings are left out of the output until set, while
            // CId is written even at its default of 0.
            Id = null;
            Pass = null;
        }

        public ushort CId
        {
            get { return _wCId; }
            set { _wCId = value; }
        }

        public string Id
        {
            set { _strSid = value; }
            get { return _strSid; }
        }

        public string Pass
        {
            set { _strPass = value; }
            get { return _strPass; }
        }
     }
}
