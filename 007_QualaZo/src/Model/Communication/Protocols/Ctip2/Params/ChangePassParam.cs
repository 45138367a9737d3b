/*
 * Data serialized by XmlSerializer as a ChangePass_REQ element; Crypt is exposed only through
 * SerializedCrypt.
 */
using System;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("ChangePass_REQ")]
    public class ChangePassParam : IParam 
    {
        private UInt16 cId;
        private String passOld;
        private String passNew;
        private Boolean? crypt;

        public UInt16 CId
        {
            get { return cId; }
            set { cId = value; }
        }

        public String PassOld
        {
            get { return passOld; }
            set { passOld = value; }
        }

        public String PassNew
        {
            get { return passNew; }
            set { passNew = value; }
        }

        [XmlIgnore()]
        public Boolean? Crypt
        {
            get { return crypt; }
            set { crypt = value; }
        }

        [XmlElement("Crypt")]
        public String SerializedCrypt
        {
            get
            {
                // True becomes an empty Crypt element; false or null gives null, which
                // XmlSerializer omits, so the flag is signalled by presence alone.
                return Crypt == null || !(Boolean)Crypt ? null : String.Empty;
            }
            // An empty setter keeps the property read/write, which XmlSerializer requires;
            // deserialized XML leaves Crypt untouched.
            set { }
        }
    }
}
