/*
 * Holds one group row as nullable fields and writes it to XML through string shadow properties. An
 * unset value yields a null string, so its element is left out, and the typed properties stay
 * hidden from the serializer.
 */
namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    using QualaZo.Model.ModelApi.Communication.Ctip2;
    using System;
    using System.Xml.Serialization;

    public class RowGroup : IGroup
    {
        private uint? group_id;
        private string name;
        private bool? favorite;
        private bool? privkey;
        private byte? depart;

        [XmlIgnore]
        public uint? GroupId
        {
            get => group_id;
            set => group_id = value;
        }

        [XmlElement("GroupId")]
        public string SerializedGroupId
        {
            get
            {
                return GroupId.HasValue ? Convert.ToString(GroupId.Value) : null;
            }
            // The setter is empty but present because XmlSerializer only serializes public
            // properties it can both read and write. Any value read back into it is dropped.
            set
            {
            }
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        [XmlIgnore]
        public bool? Favourite
        {
            get => favorite;
            set => favorite = value;
        }

        [XmlElement("Favourite")]
        public string SerializedFavourite
        {
            get
            {
                // Going through Int16 writes true as "1" and false as "0" rather than "True" or
                // "False".
                return Favourite.HasValue ? Convert.ToString(Convert.ToInt16(Favourite)) : null;
            }
            set
            {
            }
        }

        [XmlIgnore]
        public bool? Private
        {
            get => privkey;
            set => privkey = value;
        }

        [XmlElement("Private")]
        public string SerializedPrivate
        {
            get
            {
                return Private.HasValue ? Convert.ToString(Convert.ToInt16(Private)) : null;
            }
            set
            {
            }
        }

        [XmlIgnore]
        public byte? Department
        {
            get => depart;
            set => depart = value;
        }

        [XmlElement("Department")]
        public string SerializedDepartment
        {
            get
            {
                // A department of 5 is written as "5", and null leaves the element out.
                return Department.HasValue ? Convert.ToString(Department.Value) : null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Starts every field unset, so a new row serializes with no child elements.
        /// </summary>
        public RowGroup()
        {
            Favourite = null;
            Private = null;
            GroupId = null;
            Name = null;
            Department = null;
        }
    }
}
