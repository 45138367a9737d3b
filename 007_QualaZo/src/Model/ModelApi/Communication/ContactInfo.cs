/*
 * Holds one contact's number, name, alias and a link to a protocol object in the PBX, behind plain
 * get/set properties that do no checking. The parameterless constructor leaves every field at
 * null, and the full constructor stores each argument unchanged.
 */
using System;

using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.ModelApi.Communication
{
    class ContactInfo : IContactInfo
    {
        private string number;
        private string cname;
        private string aliasName;
        /// <summary>
        /// Nullable, so besides true and false this field can hold no value at all, which the
        /// default constructor leaves it as.
        /// </summary>
        private Nullable<Boolean> linkNameToObjectInPBX;
        private IProtocolObjectId objectInPBX;

        public ContactInfo()
        {

        }

        public ContactInfo(string number, string cname, string aliasName, Nullable<Boolean> linkNameToObjectInPBX, IProtocolObjectId objectInPBX)
        {
            this.Number = number;
            this.CName = cname;
            this.AliasName = aliasName;
            this.linkNameToObjectInPBX = linkNameToObjectInPBX;
            this.objectInPBX = objectInPBX;
        }

        public string Number
        {
            get { return number; }
            set { number = value; }
        }

        public string CName
        {
            get { return cname; }
            set { cname = value; }
        }

        public string AliasName
        {
            get { return aliasName; }
            set { aliasName = value; }
        }

        public Nullable<Boolean> LinkNameToObjectInPBX
        {
            get { return linkNameToObjectInPBX; }
            set { linkNameToObjectInPBX = value; }
        }

        public IProtocolObjectId ObjectInPBX
        {
            get { return objectInPBX; }
            set { objectInPBX = value; }
        }
    }
}
