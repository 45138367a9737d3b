/*
 * Wraps either a contact group or a single contact as one entry of a contact list and exposes
 * flags and read-only contact data for binding. Which of Group, Contact and OtherContactsGroup are
 * set decides the entry's kind and whether it has children. The flag setters notify through both
 * the event declared here and the inherited one. The contact data properties read the wrapped
 * Contact on each access and fall back to 0 or null when no contact is set.
 */
using System.ComponentModel;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    public class ContactsListItem : VirtualizingDesktopItem
    {
        public bool IsLeader
        {
            get { return this.isLeader; }
            set { this.isLeader = value; RaisePropertyChanged("IsLeader"); }
        }

        public bool IsMine
        {
            get { return this.isMine; }
            set { this.isMine = value; RaisePropertyChanged("IsMine"); }
        }

        public bool IsAppUserContact
        {
            get { return this.isAppUserContact; }
            set { this.isAppUserContact = value; RaisePropertyChanged("IsAppUserContact"); }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event declared in this class first, then the inherited one. Interface
        /// subscribers such as bindings attach to the inherited event, because
        /// INotifyPropertyChanged maps to it, so they still hear changes to IsLeader, IsMine and
        /// IsAppUserContact.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            base.RaisePropertyChanged(propertyName);
        }

        private bool isLeader = false;
        private bool isMine = false;
        private bool isAppUserContact = false;

        private Group group = null;
        public Group Group
        {
            get { return group; }
            set { group = value; }
        }

        private Contact contact = null;
        public Contact Contact
        {
            get { return contact; }
            set { contact = value; }
        }

        public Group OtherContactsGroup { get; set; }

        #region The contact's data as the call window's conference tabs read it

        public int ID { get { return contact != null ? contact.Id : 0; } }

        public string ContactNumber { get { return contact != null ? contact.Number : null; } }

        public string FirstName { get { return contact != null ? contact.Comment : null; } }

        /// <summary>
        /// The contact's whole name is its Comment (FirstName); there is no separate last name.
        /// </summary>
        public string LastName { get { return string.Empty; } }

        /// <summary>
        /// The PBX conference the contact takes part in.
        /// </summary>
        public string ConferenceID { get { return contact != null ? contact.ConfID : null; } }

        /// <summary>
        /// The text conference of the contact's latest message.
        /// </summary>
        public string ConferenceKey { get { return LatestMessage != null ? LatestMessage.ConfId : null; } }

        public string LastMessage { get { return LatestMessage != null ? LatestMessage.LastMessage : null; } }

        private SeldaRix.Data.History.SmsLogItem LatestMessage
        {
            // Returns the last entry of the contact's SmsLog, or null when there is no contact, no
            // log or an empty log; in those cases ConferenceKey and LastMessage also return null.
            get { return contact != null && contact.SmsLog != null && contact.SmsLog.Count > 0 ? contact.SmsLog[contact.SmsLog.Count - 1] : null; }
        }

        #endregion

        public ContactsListItemType ItemType
        {
            get
            {
                // A group with no contact is GROUP and a contact with no group is CONTACT; any
                // other pair, whether both are null or both are set, falls through to
                // OTHER_CONTACTS_GROUP.
                if (this.group != null && this.contact == null)
                {
                    return ContactsListItemType.GROUP;
                }

                if (this.group == null && this.contact != null)
                {
                    return ContactsListItemType.CONTACT;
                }

                return ContactsListItemType.OTHER_CONTACTS_GROUP;
            }
        }

        public bool HasItems
        {
            get
            {
                // Group takes precedence, so a Group with zero contacts gives false even when
                // OtherContactsGroup has contacts.
                if(this.group != null)
                {
                    return group.Contacts.Count > 0;
                }
                else if(this.OtherContactsGroup != null)
                {
                    return OtherContactsGroup.Contacts.Count > 0;
                }
                return false;
            }
        }
    }
}
