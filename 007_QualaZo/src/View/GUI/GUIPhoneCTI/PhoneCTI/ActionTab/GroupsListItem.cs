/*
 * An entry in the groups list that is either a group or a section header. ItemType is computed
 * from which of Group and Header are set, not stored. A HeaderItem carries a name, a kind from
 * HeaderType and a HasItems flag. Its IsExpanded setter raises PropertyChanged so that bound views
 * can react. ParentTypeString and the pin flag are plain storage with no logic attached.
 */
using System;
using System.ComponentModel;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// This type marks each item in control as group or header
    /// </summary>
    public class GroupsListItem : ContactsListItem
    {
        #region  Properties

        public SeldaRix.Data.Group Group { get; set; }
        public string ParentTypeString { get; set; }
        public HeaderItem Header { get; set; }
        public GroupsListItemType ItemType
        {
            get
            {
                // GROUP needs both conditions. Every other case, including both properties null or
                // both set, counts as HEADER.
                if (Group != null && Header == null)
                {
                    return GroupsListItemType.GROUP;
                }
                else
                {
                    return GroupsListItemType.HEADER;
                }
            }
        }
        bool m_IsPinedInPeldavexStyle;
        public bool IsPinedInPeldavexStyle
        {
            get { return m_IsPinedInPeldavexStyle; }
            set { m_IsPinedInPeldavexStyle = value; }
        }
        #endregion

        #region Classes
        public class HeaderItem : INotifyPropertyChanged
        {
            #region Private fields
            bool isExpanded;
            #endregion

            #region  Properties
            public string Name { get; set; }
            public bool IsExpanded
            {
                get { return isExpanded; }
                set
                {
                    isExpanded = value;
                    // The event is raised on every set, even when the value does not change.
                    this.RaisePropertyChanged("IsExpanded");
                }
            }
            public HeaderType Type { get; set; }
            public bool HasItems { get; set; }
            #endregion

            #region INotifyPropertyChanged Members
            public event PropertyChangedEventHandler PropertyChanged;
            private void RaisePropertyChanged(string propertyName)
            {
                // PropertyChanged is null while nobody listens; the check avoids calling a null
                // delegate.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion
            #region Types
            public enum HeaderType
            {
                All,
                Private,
                Public,
                Favourite,
                Internal,
                Last,
                Other
            }
            #endregion
        }
        #endregion
    }
}
