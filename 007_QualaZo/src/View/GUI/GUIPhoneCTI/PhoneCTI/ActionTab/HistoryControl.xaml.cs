using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi.ActionTab;
using SeldaRix.Data;
using SeldaRix.Data.History;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// History board: the user's History rows, filtered by the search text (name or number) or to
    /// the lost calls. The context menu calls the row's number, finds or edits its contact and
    /// shows the contact's history. The action
    /// tab's search box is handed to every board; this one gets its text through SetSearchText.
    /// </summary>
    public partial class HistoryControl : UserControl, IHistoryBoardControl
    {
        private AppUser appUser = null;
        private string searchText = "";
        private bool lostCallsOnly = false;
        private bool isConference = false;
        private EAppMode appMode = EAppMode.NORMAL;

        public HistoryControl(SpecialComboBox box)
        {
            InitializeComponent();
        }

        public event EventHandler<DataEventArgs<Contact>> OnCallNumber;
        public event EventHandler<DataEventArgs<Contact>> OnClickNumber;
        public event EventHandler<DataEventArgs<string>> OnClickFindContact;
        public event EventHandler<DataEventArgs<Contact>> OnClickEditContact;
        public event EventHandler<DataEventArgs<Contact>> OnFindHistoryForContact;
        public event EventHandler<DataEventArgs<Contact>> AddContactToConference;
        public event EventHandler<DataEventArgs<string>> OnFindHistoryForConference { add { } remove { } }
        public event EventHandler<DataEventArgs<IFilterHistoryCriteria>> OnPerformFilterHistoryDataSet { add { } remove { } }
        public event EventHandler<DataEventMultiArgs<string, string, bool>> OnCallContact { add { } remove { } }
        public event EventHandler<DataEventArgs<string>> OnAssignContactToDispRqstEvent { add { } remove { } }
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility { add { } remove { } }

        public AppUser AppUser
        {
            get { return appUser; }
            set
            {
                appUser = value;
                Dispatcher.BeginInvoke((Action)delegate
                {
                    PART_HistoryList.ItemsSource = appUser != null ? appUser.History : null;
                    if (appUser != null)
                    {
                        CollectionViewSource.GetDefaultView(appUser.History).Filter = Matches;
                    }
                });
            }
        }

        /// <summary>
        /// The list is not reloaded while the application is in edit or multi-select mode.
        /// </summary>
        public bool CanReloadHistoryItems()
        {
            return appMode == EAppMode.NORMAL;
        }

        /// <summary>
        /// The board lists AppUser.History itself, so a new item list only refreshes the view.
        /// </summary>
        public void UpdateItem(ICollection<HistoryItem> items)
        {
            RefreshHistory();
        }

        public void UpdateAppMode(EAppMode newMode)
        {
            appMode = newMode;
        }

        public void RefreshHistory()
        {
            Dispatcher.BeginInvoke((Action)delegate
            {
                if (appUser != null)
                {
                    CollectionViewSource.GetDefaultView(appUser.History).Refresh();
                }
            });
        }

        public void SetSearchText(string text)
        {
            searchText = text ?? "";
            lostCallsOnly = false;
            RefreshHistory();
        }

        public void ShowNotRespondedHistoryFilter()
        {
            lostCallsOnly = true;
            RefreshHistory();
        }

        public void Conference(bool isConference)
        {
            this.isConference = isConference;
        }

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
            IsEnabled = !block;
        }

        /// <summary>
        /// Also called by the action tab when it leaves the history tab: the selection is dropped.
        /// </summary>
        public void HistoryControl_Unloaded(object sender, RoutedEventArgs e)
        {
            PART_HistoryList.SelectedItem = null;
        }

        private bool Matches(object item)
        {
            HistoryRow row = item as HistoryRow;
            if (row == null)
                return !lostCallsOnly && searchText.Length == 0;
            if (lostCallsOnly)
                return row.HType == EAppHistoryType.CallLost;
            return searchText.Length == 0
                || (row.CName != null && row.CName.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                || (row.CNumber != null && row.CNumber.Contains(searchText));
        }

        /// <summary>
        /// The contact behind the chosen row; a row without one gets a contact made of its name
        /// and number.
        /// </summary>
        private Contact SelectedContact()
        {
            HistoryRow row = PART_HistoryList.SelectedItem as HistoryRow;
            if (row == null)
                return null;
            if (row.ContactBehindRecord != null)
                return row.ContactBehindRecord;
            Contact contact = new Contact { Comment = row.CName };
            contact.Phones.Add(new Phone { Number = row.CNumber });
            return contact;
        }

        private void Raise(EventHandler<DataEventArgs<Contact>> handler)
        {
            Contact contact = SelectedContact();
            if (contact != null && handler != null)
                handler(this, new DataEventArgs<Contact>(contact));
        }

        /// <summary>
        /// A double click does what the double-click setting says (the controller decides), or
        /// adds the contact to the conference being gathered.
        /// </summary>
        private void HistoryList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Raise(isConference ? AddContactToConference : OnClickNumber);
        }

        private void CallItem_Click(object sender, RoutedEventArgs e)
        {
            Raise(OnCallNumber);
        }

        private void FindContactItem_Click(object sender, RoutedEventArgs e)
        {
            HistoryRow row = PART_HistoryList.SelectedItem as HistoryRow;
            if (row != null && OnClickFindContact != null)
                OnClickFindContact(this, new DataEventArgs<string>(row.CNumber));
        }

        private void EditContactItem_Click(object sender, RoutedEventArgs e)
        {
            Raise(OnClickEditContact);
        }

        private void FindHistoryItem_Click(object sender, RoutedEventArgs e)
        {
            Raise(OnFindHistoryForContact);
        }
    }
}
