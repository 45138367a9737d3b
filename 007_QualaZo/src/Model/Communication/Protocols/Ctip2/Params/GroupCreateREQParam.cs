/*
 * Holds the fields of a GroupCreate_REQ message for XmlSerializer. Each MemberNum entry becomes
 * its own repeated element with no wrapper, and ForceBusy is written as a bare flag element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QualaZo.Model.Communication.Protocols.Ctip2.Params
{
    [XmlRoot("GroupCreate_REQ")]
    public class GroupCreateREQParam : IParam
    {
        public ushort CId
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        public string Number
        {
            get;
            set;
        }

        public ETypeOfGroup Type
        {
            get;
            set;
        }

        public string PlayFileId
        {
            get;
            set;
        }

        [XmlElement("MemberNum")]
        public List<string> MemberNum { get; set; }

        [XmlIgnore]
        public Boolean? ForceBusy { get; set; }

        /// <summary>
        /// True yields an empty ForceBusy element, while false or null yields null, which
        /// XmlSerializer omits. The empty setter means reading XML never restores ForceBusy.
        /// </summary>
        [XmlElement("ForceBusy")]
        public String SerializedForceBusy
        {
            get { return ForceBusy.HasValue && ForceBusy.Value ? String.Empty : null; }
            set { }
        }

        public string CR { get; set; }
    }
}
