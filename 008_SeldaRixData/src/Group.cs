/*
 * Holds one phone-book group: its settings, its view flags and its list of contacts. Most settable
 * properties store into a private field and then raise PropertyChanged with their own name, so a
 * bound view refreshes. IdServer, SyncFavorite, System, GroupType, Source and AppUser are plain
 * auto-properties and raise nothing. SortContacts reorders the existing collection through
 * SortInPlace instead of replacing it, so listeners on Contacts see moves and keep their
 * subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace SeldaRix.Data
{
    /// <summary>
    /// A group of contacts in the phone book. Membership is kept on both sides: AddContact puts
    /// the contact into Contacts and the group into the contact's Groups.
    /// </summary>
    [Serializable]
    public class Group : INotifyPropertyChanged
    {
        private int id;
        private string comment;
        private bool isPrivate;
        private bool isFavourite;
        private byte department;
        private bool inConference;
        private bool isExpanded;
        /// <summary>
        /// Created with the group, so Contacts can be used at once; the setter can replace it and
        /// then raises Contacts.
        /// </summary>
        private ObservableCollection<Contact> contacts = new ObservableCollection<Contact>();

        public int Id { get { return id; } set { id = value; RaisePropertyChanged("Id"); } }
        public uint? IdServer { get; set; }
        public string Comment { get { return comment; } set { comment = value; RaisePropertyChanged("Comment"); } }
        public bool Private { get { return isPrivate; } set { isPrivate = value; RaisePropertyChanged("Private"); } }
        public bool IsFavourite { get { return isFavourite; } set { isFavourite = value; RaisePropertyChanged("IsFavourite"); } }
        public bool SyncFavorite { get; set; }
        public byte Department { get { return department; } set { department = value; RaisePropertyChanged("Department"); } }
        public bool InConference { get { return inConference; } set { inConference = value; RaisePropertyChanged("InConference"); } }
        public bool IsExpanded { get { return isExpanded; } set { isExpanded = value; RaisePropertyChanged("IsExpanded"); } }
        /// <summary>
        /// A group the client makes for itself, not one of the user's book.
        /// </summary>
        public bool System { get; set; }
        public GroupType GroupType { get; set; }
        public ESource Source { get; set; }
        public AppUser AppUser { get; set; }
        public ObservableCollection<Contact> Contacts { get { return contacts; } set { contacts = value; RaisePropertyChanged("Contacts"); } }

        public void AddContact(Contact contact)
        {
            // The Contains check keeps a contact from being listed twice when AddContact is called
            // again for it.
            if (!Contacts.Contains(contact))
                Contacts.Add(contact);
            // A contact whose Groups is null is still added here but gets no back reference to
            // this group.
            if (contact.Groups != null && !contact.Groups.Contains(this))
                contact.Groups.Add(this);
        }

        public void RemoveContact(Contact contact)
        {
            // Removing a contact that is not listed just returns false, so removing twice does not
            // throw.
            Contacts.Remove(contact);
            if (contact.Groups != null)
                contact.Groups.Remove(this);
        }

        /// <summary>
        /// Reorders Contacts in place by Comment, ignoring case; ascending unless told otherwise.
        /// </summary>
        public void SortContacts(SortingType sortingType, bool ascending)
        {
            SortInPlace(Contacts, c => c.Comment, ascending);
        }

        internal static void SortInPlace<T>(ObservableCollection<T> items, Func<T, string> key, bool ascending)
        {
            // Sorts a copy first; a null key compares as an empty string, so it comes first when
            // ascending.
            var sorted = ascending
                ? items.OrderBy(i => key(i) ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ToList()
                : items.OrderByDescending(i => key(i) ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ToList();
            // Moves each item into its sorted place. For [b, a, c] ascending, sorted is [a, b, c];
            // at i=0 a is found at 1 and Move(1, 0) gives [a, b, c], and the later steps move
            // nothing.
            for (int i = 0; i < sorted.Count; i++)
            {
                int old = items.IndexOf(sorted[i]);
                if (old != i)
                    items.Move(old, i);
            }
        }

        /// <summary>
        /// Kept out of serialization, so a saved group does not carry its subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The local copy makes the null check and the call use the same delegate, even if a
            // handler is removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public enum GroupType
    {
        Normal,
        service_number
    }

    public enum SortingType
    {
        DefaultSorting
    }
}
