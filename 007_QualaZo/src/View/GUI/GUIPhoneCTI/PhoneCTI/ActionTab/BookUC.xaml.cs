/*
 * Shows the user's groups and the contacts of the chosen group, narrowed by the search text, and
 * turns button clicks into book events. Setting AppUser queues a rebuild of the groups list, which
 * then rebuilds the contacts list. Typing in the search box or choosing a group rebuilds only the
 * contacts list. The buttons work on SelectedItems, which prefers selected contacts to the chosen
 * group, or on the single selected contact. BookWindow hosts the control that GetHandle returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Phone book view: the user's groups on the left, the contacts of the chosen group (all of
    /// them when none is chosen) filtered by the search box on the right. The buttons only raise
    /// the book events; the controller does the work.
    /// </summary>
    public partial class BookUC : UserControl, IBookControlPhone
    {
        private AppUser appUser = null;

        public BookUC()
        {
            InitializeComponent();
        }

        public AppUser AppUser
        {
            get { return appUser; }
            // The rebuild is queued on the dispatcher, so both lists are still the old ones when
            // the setter returns.
            set
            {
                appUser = value;
                RefreshGroupsList();
            }
        }

        public event EventHandler<DataEventMultiArgs<List<object>, BookItemType, bool>> OnRemoveItems;
        public event EventHandler<DataEventMultiArgs<List<object>, BookItemType, Group>> OnAddItemsTo;
        public event EventHandler<DataEventArgs<object>> OnEditItem;
        /// <summary>
        /// This view has no drag and drop between groups, so it never asks for a group update.
        /// </summary>
        public event EventHandler<DataEventArgs<List<object>>> OnUpdateItem { add { } remove { } }
        public event EventHandler<DataEventArgs<Contact>> OnSelectedNumber;
        public event EventHandler<DataEventArgs<Contact>> OnEditContact;
        /// <summary>
        /// As with OnUpdateItem, subscriptions are discarded and the event is never raised.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility { add { } remove { } }

        public void RefreshGroupsList()
        {
            Dispatcher.BeginInvoke((Action)delegate
            {
                // A copy of the groups is bound, so groups added to the user later appear only
                // after the next refresh.
                PART_GroupsList.ItemsSource = appUser != null ? appUser.Groups.ToList() : null;
                RefreshContactsList();
            });
        }

        public SpecialTextBox GetSearchBox()
        {
            return PART_SearchBox;
        }

        /// <summary>
        /// The control itself, which a host such as the book window uses as its content.
        /// </summary>
        public Control GetHandle()
        {
            return this;
        }

        public void RestoreState()
        {
            IsEnabled = true;
        }

        public void LockState(bool block)
        {
            // Disabling the control also disables every list and button inside it.
            IsEnabled = !block;
        }

        private void RefreshContactsList()
        {
            Group group = PART_GroupsList.SelectedItem as Group;
            // A chosen group limits the list to its contacts. Without one, all the user's contacts
            // are listed; with no user, the list is empty.
            IEnumerable<Contact> contacts = group != null ? group.Contacts : (appUser != null ? appUser.Contacts : null);
            // Blanks around the search text are ignored, so a text of blanks only filters nothing.
            string mask = PART_SearchBox.Text.Trim();
            if (contacts != null && mask.Length > 0)
            {
                // A contact matches when its comment contains the mask in any letter case, or when
                // one of its numbers contains it exactly. For example, the mask "345" matches the
                // number "+4812345".
                contacts = contacts.Where(c => (c.Comment != null && c.Comment.IndexOf(mask, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    || (c.Phones != null && c.Phones.Any(p => p.Number != null && p.Number.Contains(mask))));
            }
            // ToList runs the filter once here; otherwise the lazy query would run again each time
            // the list enumerated its source.
            PART_ContactsList.ItemsSource = contacts != null ? contacts.ToList() : null;
        }

        private List<object> SelectedItems()
        {
            // Selected contacts come first. The chosen group is used only when no contact is
            // selected, and the result is empty when neither is.
            if (PART_ContactsList.SelectedItems.Count > 0)
                return PART_ContactsList.SelectedItems.Cast<object>().ToList();
            if (PART_GroupsList.SelectedItem != null)
                return new List<object> { PART_GroupsList.SelectedItem };
            return new List<object>();
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            RefreshContactsList();
        }

        private void GroupsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshContactsList();
        }

        private void CallButton_Click(object sender, RoutedEventArgs e)
        {
            // Only SelectedItem, the first selected contact, is called, even when several are
            // selected.
            Contact contact = PART_ContactsList.SelectedItem as Contact;
            if (contact != null && OnSelectedNumber != null)
                OnSelectedNumber(this, new DataEventArgs<Contact>(contact));
        }

        private void FavouriteButton_Click(object sender, RoutedEventArgs e)
        {
            List<object> items = SelectedItems();
            // The item type is taken from the first item only. The target group is the chosen one,
            // or null when none is chosen.
            if (items.Count > 0 && OnAddItemsTo != null)
                OnAddItemsTo(this, new DataEventMultiArgs<List<object>, BookItemType, Group>(items,
                    items[0] is Group ? BookItemType.GROUP : BookItemType.CONTACT, PART_GroupsList.SelectedItem as Group));
        }

        private void NewContactButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty item list asks for a new contact, which goes into the chosen group when one
            // is chosen.
            if (OnAddItemsTo != null)
                OnAddItemsTo(this, new DataEventMultiArgs<List<object>, BookItemType, Group>(new List<object>(), BookItemType.CONTACT, PART_GroupsList.SelectedItem as Group));
        }

        private void NewGroupButton_Click(object sender, RoutedEventArgs e)
        {
            // An empty item list of type GROUP with no target asks for a new group.
            if (OnAddItemsTo != null)
                OnAddItemsTo(this, new DataEventMultiArgs<List<object>, BookItemType, Group>(new List<object>(), BookItemType.GROUP, null));
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            List<object> items = SelectedItems();
            // Only the first item is edited, even when several are selected.
            if (items.Count > 0 && OnEditItem != null)
                OnEditItem(this, new DataEventArgs<object>(items[0]));
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            Contact contact = PART_ContactsList.SelectedItem as Contact;
            if (contact != null && OnEditContact != null)
                OnEditContact(this, new DataEventArgs<Contact>(contact));
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            List<object> items = SelectedItems();
            // This view always passes false as the flag.
            if (items.Count > 0 && OnRemoveItems != null)
                OnRemoveItems(this, new DataEventMultiArgs<List<object>, BookItemType, bool>(items,
                    items[0] is Group ? BookItemType.GROUP : BookItemType.CONTACT, false));
        }
    }
}
