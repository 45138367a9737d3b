/*
 * Describes a contact for XML serialization, with optional phones and group ids. Each nullable
 * value is hidden from XmlSerializer and written through a string proxy that returns null when the
 * value is unset, so that element is left out. The proxies' setters are empty, so deserializing
 * never fills these values. AddPhone and AddGroup build the lists lazily, and Clone copies only
 * the scalar fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using QualaZo.Model.ModelApi.Communication.Ctip2;

namespace QualaZo.Model.Communication.Protocols.Ctip2
{
    public class RowContact : IContact
    {
        [XmlIgnore]
        public uint? ContactId
        {
            get;
            set;
        }

        /// <summary>
        /// For example, ContactId 42 gives a ContactId element with text 42, and an unset ContactId
        /// gives no element.
        /// </summary>
        [XmlElement("ContactId")]
        public string SerializedContactId
        {
            get
            {
                return ContactId.HasValue ? Convert.ToString(ContactId.Value) : null;
            }
            set
            {
            }
        }

        public string Name
        {
            get;
            set;
        }

        public string ExtNo
        {
            get;
            set;
        }

        [XmlIgnore]
        public ushort? IdExtNo
        {
            get;
            set;
        }

        [XmlElement("IdExtNo")]
        public string SerializedIdExtNo
        {
            get
            {
                return IdExtNo.HasValue ? Convert.ToString(IdExtNo.Value) : null;
            }
            set
            {
            }
        }

        [XmlIgnore]
        public bool? Favourite
        {
            get;
            set;
        }

        /// <summary>
        /// Convert.ToInt16 turns the boxed bool into 1 or 0, so true is written as 1 and false as 0
        /// rather than as true or false.
        /// </summary>
        [XmlElement("Favourite")]
        public string SerializedFavourite
        {
            get
            {
                return Favourite.HasValue ? Convert.ToString(Convert.ToInt16(Favourite)) : null;
            }
            set
            {
            }
        }

        [XmlIgnore]
        public bool? Private
        {
            get;
            set;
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
        public int? DefaultPhoneId
        {
            get;
            set;
        }

        [XmlElement("DefaultPhoneId")]
        public string SerializedDefaultPhoneId
        {
            get
            {
                return DefaultPhoneId.HasValue ? DefaultPhoneId.ToString() : null;
            }
            set
            {
            }
        }

        [XmlIgnore]
        public ContactType? Type
        {
            get;
            set;
        }

        /// <summary>
        /// Written as the enum member's name, not its number.
        /// </summary>
        [XmlElement("Type")]
        public string SerializedContactType
        {
            get
            {
                return Type.HasValue ? Type.ToString() : null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Each RowPhone becomes its own Phone element without a wrapper, and a null list writes
        /// nothing.
        /// </summary>
        [XmlElement]
        public List<RowPhone> Phone
        {
            get;
            set;
        }

        [XmlElement]
        public List<uint> GroupId
        {
            get;
            set;
        }

        public string Info
        {
            get;
            set;
        }

        public string IM
        {
            get;
            set;
        }

        /// <summary>
        /// Every property starts null, so a new contact serializes no elements until values are
        /// set.
        /// </summary>
        public RowContact()
        {
            GroupId = null;
            Phone = null;
            Favourite = null;
            DefaultPhoneId = null;
            Private = null;
            Type = null;
            ContactId = null;
            ExtNo = null;
            IdExtNo = null;
            Name = null;
            IM = null;
            Info = null;
        }

        /// <summary>
        /// Creates the Phone list on first use and appends one RowPhone built from the arguments.
        /// No check is made for duplicates or for the defaultNo flag on other phones.
        /// </summary>
        public void AddPhone(uint? phoneID, bool? mobilePhone, bool? clir, string number, ETypeOfPhoneComment? cmttype, string comment, string serviceid, bool? defaultNo)
        {
            Phone = Phone ?? new List<RowPhone>();
            var i = new RowPhone();
            i.PhoneId = phoneID;
            i.MobilePhone = mobilePhone;
            i.Number = number;
            i.Comment = comment;
            i.ServiceId = serviceid;
            i.CmtType = cmttype;
            i.DefaultNo = defaultNo;
            i.CLIR = clir;
            Phone.Add(i);
        }

        /// <summary>
        /// Creates the list on first use, and a repeated id is appended again.
        /// </summary>
        public void AddGroup(uint groupID)
        {
            GroupId = GroupId ?? new List<uint>();
            GroupId.Add(groupID);
        }

        /// <summary>
        /// Copies the scalar values only. Phone and GroupId are not copied, so the clone has null
        /// lists until AddPhone or AddGroup is called on it.
        /// </summary>
        public RowContact Clone()
        {
            return new RowContact
            {
                ContactId = ContactId,
                ExtNo = ExtNo,
                IdExtNo = IdExtNo,
                Name = Name,
                Favourite = Favourite,
                Private = Private,
                Type = Type,
                DefaultPhoneId = DefaultPhoneId,
                Info = Info,
                IM = IM,
            };
        }
    }
}
