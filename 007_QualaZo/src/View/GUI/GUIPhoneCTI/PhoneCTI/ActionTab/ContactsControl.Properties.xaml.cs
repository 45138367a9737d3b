using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.log4net;
using QualaZo.QualaZo_II.Tools.Validators;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Construction, state and list building of the contacts list.
    /// </summary>
    public partial class ContactsControl : UserControl, IContactsControlPhone, INotifyPropertyChanged
    {
        /// <summary>
        /// The search box belongs to the caller and is shared with the other pads; its text
        /// filters this list.
        /// </summary>
        public SpecialComboBox PART_SearchBox;

        private Thread ClickThread = null;
        private DateTime? ClikedTime = null;
        private ToggleButton lastSelectedToggleButton;
        private List<Group> expandedGroupList = new List<Group>();
        private PhoneNumberValidationRule numberValidation = new PhoneNumberValidationRule();
        private Grid grid;
        private int i;
        private bool isUpdating;
        private bool refreshListEnabled;
        private bool showFavorites;
        private AppUser appUser;

        public ContactsControl(SpecialComboBox box)
        {
            PART_SearchBox = box;
            InitializeComponent();
            InitCommandsHook();
            ConferenceContacts = new ObservableCollection<ContactsListItem>();
            PART_SearchBox.KeyDown += PART_SearchBox_KeyDown;
            PART_SearchBox.TextChanged += (s, e) => RefreshContactsList();
        }

        #region Properties

        public AppUser AppUser
        {
            get { return appUser; }
            set { appUser = value; RaisePropertyChanged("AppUser"); }
        }

        public bool IsConference
        {
            get { return (bool)GetValue(IsConferenceProperty); }
            set { SetValue(IsConferenceProperty, value); }
        }

        public ObservableCollection<ContactsListItem> ConferenceContacts
        {
            get { return (ObservableCollection<ContactsListItem>)GetValue(ConferenceContactsProperty); }
            set { SetValue(ConferenceContactsProperty, value); }
        }

        /// <summary>
        /// "Voice" or "Text": the kind of conference being put together.
        /// </summary>
        public string TypeOfConference { get; set; }
        public string IDOfCreatedConference { get; set; }
        public string NameOfCreatedConference { get; set; }

        /// <summary>
        /// Set while the members of an existing conference are being changed.
        /// </summary>
        public string ModyfingConferenceContacts { get; set; }

        /// <summary>
        /// Set by the contacts controller while the whole book is being synchronised.
        /// </summary>
        public bool FullSyncInProgress { get; set; }

        public bool IsTransferMode { get; set; }
        public bool IsGreenHandsetClicked { get; set; }
        public bool IsAnyNodeExpanded { get; set; }

        /// <summary>
        /// Whether favourite contacts are shown; the list is built again when it changes.
        /// </summary>
        public bool ShowFavorites
        {
            get { return showFavorites; }
            set
            {
                showFavorites = value;
                RaisePropertyChanged("ShowFavorites");
                RefreshContactsList();
            }
        }

        /// <summary>
        /// The group or header chosen in the groups box.
        /// </summary>
        public GroupsListItem FiltrGrupy
        {
            get { return PART_GroupsCombo.SelectedItem as GroupsListItem; }
        }

        public string SearchBoxText
        {
            get { return PART_SearchBox.Text ?? string.Empty; }
        }

        /// <summary>
        /// Changes its value on every RefreshContactsList, so the list binding is evaluated again.
        /// </summary>
        public bool RefreshListEnabled
        {
            get { return refreshListEnabled; }
            set { refreshListEnabled = value; RaisePropertyChanged("RefreshListEnabled"); }
        }

        /// <summary>
        /// The number-type filter (ComboFilter order: internal, landline, mobile, all).
        /// </summary>
        public EContactsFilter NumberFilter { get; private set; } = EContactsFilter.ALL_NUMBERS;

        private ContactsListItem SelectedFirstItem
        {
            get { return PART_ContactsTree.SelectedItems.Count > 0 ? PART_ContactsTree.SelectedItems[0] as ContactsListItem : null; }
        }

        public double CommentWidth
        {
            get { return (double)GetValue(CommentWidthProperty); }
            set { SetValue(CommentWidthProperty, value); }
        }

        public double CommentWidth2
        {
            get { return (double)GetValue(CommentWidth2Property); }
            set { SetValue(CommentWidth2Property, value); }
        }

        public double CommentWidth3
        {
            get { return (double)GetValue(CommentWidth3Property); }
            set { SetValue(CommentWidth3Property, value); }
        }

        public double CommentWidth4
        {
            get { return (double)GetValue(CommentWidth4Property); }
            set { SetValue(CommentWidth4Property, value); }
        }

        public double CommentWidth5
        {
            get { return (double)GetValue(CommentWidth5Property); }
            set { SetValue(CommentWidth5Property, value); }
        }

        #endregion

        #region Events

        public event EventHandler<DataEventMultiArgs<object, object>> OnContactWith;
        public event EventHandler<DataEventArgs<object>> OnStateChangeClick;
        public event EventHandler<DataEventArgs<object>> OnCommentChangeClick;
        public event EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> OnContactClicking;
        public event EventHandler<DataEventMultiArgs<ObservableCollection<ContactsListItem>, string>> OnConference;
        public event EventHandler<DataEventMultiArgs<GroupsListItem, Contact>> OnAddContactEvent;
        public event EventHandler<DataEventArgs<Group>> OnAddContactsToGroupEvent;

        /// <summary>
        /// Conference mode was turned on by a click on a contact or group.
        /// </summary>
        public event EventHandler AddingToConferenceEvent;

        /// <summary>
        /// The conference members or their kind changed.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<ObservableCollection<ContactsListItem>, string>> ConferenceContactsChange;

        // The handlers raise the interface's events under these names.
        private EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> DoOnAction { get { return OnContactClicking; } }
        private EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> DoubleClickOnContactAction { get { return OnContactClicking; } }
        private EventHandler<DataEventMultiArgs<DoubleClickAction?, Contact>> DoOnContactWebInfoChanged { get { return OnContactClicking; } }
        private EventHandler<DataEventMultiArgs<object, bool, bool>> DoOnActionWithGroup { get { return OnSetFavoriteEvent; } }
        private EventHandler<DataEventArgs<object>> DoOnSaveExpandStatus { get { return OnChangeItemEvent; } }
        private EventHandler<DataEventArgs<Group>> DoOnAddContactToGroup { get { return OnAddContactsToGroupEvent; } }
        private EventHandler<DataEventArgs<Contact>> DoOnDeleteContact { get { return OnRemoveContactEvent; } }
        private EventHandler<DataEventArgs<string>> DoOnAddGroupInContacts { get { return OnAddGroupEvent; } }
        private EventHandler<DataEventArgs<Group>> DoOnDeleteGroup { get { return OnRemoveGroupEvent; } }
        private EventHandler<DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>> DoOnEditContact { get { return OnEditContactEvent; } }
        private EventHandler<DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>> EditContact { get { return OnEditContactEvent; } }
        private EventHandler<DataEventArgs<Group>> DoOnEditGroupInContacts { get { return OnEditGroupEvent; } }
        private EventHandler<DataEventMultiArgs<ObservableCollection<ContactsListItem>, string>> DoOnBeginConference { get { return OnConference; } }
        private EventHandler SaveAsGroup { get { return OnCreateGroup; } }
        private EventHandler<DataEventArgs<Contact>> SubscribeChangeRequest { get { return OnXMPPSubscribeChangeRequestEvent; } }
        private EventHandler<DataEventArgs<object>> ControlVoipModeChanged { get { return OnStateChangeClick; } }
        private EventHandler<DataEventArgs<object>> CommentChangeCommandInvoking { get { return OnCommentChangeClick; } }
        private EventHandler EnableConference { get { return AddingToConferenceEvent; } }
        private EventHandler<DataEventArgs<bool>> DoOnChangeExpand { get { return OnChangeExpandEvent; } }
        private KeyEventHandler PART_SearchBox_PreviewKeyDown { get { return OnKeyPress; } }

        #endregion

        #region List

        /// <summary>
        /// Builds the list again (the list binding reads the user, the chosen group and the
        /// search text).
        /// </summary>
        public void RefreshContactsList()
        {
            RaisePropertyChanged("SearchBoxText");
            RefreshListEnabled = !RefreshListEnabled;
        }

        public void RefreshStaticList()
        {
            RefreshContactsList();
        }

        /// <summary>
        /// Chooses the number-type filter (the index of the filter box).
        /// </summary>
        public void FilterChange(int filter)
        {
            if (filter >= 0 && filter < NumberFilters.Length)
            {
                NumberFilter = NumberFilters[filter];
                RefreshContactsList();
            }
        }

        /// <summary>
        /// The number filter of each ComboFilter position.
        /// </summary>
        private static readonly EContactsFilter[] NumberFilters =
        {
            EContactsFilter.INT_NUMBERS, EContactsFilter.LANDLINE_NUMBERS, EContactsFilter.MOBILE_NUMBERS, EContactsFilter.ALL_NUMBERS
        };

        /// <summary>
        /// Chooses the group filter saved in the settings, when the groups box has it.
        /// </summary>
        public void SetDefaultGroupFilter()
        {
            int filter = GalroliaSettings.Default.GroupsFilter;
            if (filter >= 0 && filter < PART_GroupsCombo.Items.Count)
            {
                PART_GroupsCombo.SelectedIndex = filter;
            }
        }

        /// <summary>
        /// Expands or collapses every group; an empty group is never expanded. With save the
        /// expand state is stored, with refresh the list is built again.
        /// </summary>
        private void ExpandTree(bool expand, bool save, bool refresh)
        {
            if (AppUser != null)
            {
                foreach (Group group in AppUser.Groups)
                {
                    group.IsExpanded = expand && group.Contacts.Count > 0;
                }
            }
            IsAnyNodeExpanded = CheckIsAnyNodeExpanded();
            if (DoOnChangeExpand != null)
            {
                DoOnChangeExpand(this, new DataEventArgs<bool>(IsAnyNodeExpanded));
            }
            if (save && DoOnSaveExpandStatus != null)
            {
                DoOnSaveExpandStatus(this, new DataEventArgs<object>(AppUser));
            }
            if (refresh)
            {
                RefreshContactsList();
            }
        }

        public string GetSearchBoxText()
        {
            return SearchBoxText;
        }

        public void ClearSearchBox()
        {
            PART_SearchBox.Text = string.Empty;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Opens a conversation with the contact; phone is the number picked (a Phone or a
        /// PhoneItem dials, anything else writes).
        /// </summary>
        private void TalkWith(Contact contact, object phone)
        {
            if (OnContactWith != null)
            {
                OnContactWith(this, new DataEventMultiArgs<object, object>(contact, phone));
            }
        }

        private void PerformMsgButtonClick()
        {
            if (SelectedFirstItem != null && SelectedFirstItem.Contact != null)
            {
                TalkWith(SelectedFirstItem.Contact, null);
            }
        }

        /// <summary>
        /// Asks for the contact to be added to the group chosen in the groups box.
        /// </summary>
        private void AddContact(Contact contact)
        {
            if (OnAddContactEvent != null)
            {
                OnAddContactEvent(this, new DataEventMultiArgs<GroupsListItem, Contact>(FiltrGrupy, contact));
            }
        }

        private void SynchronizeContacts()
        {
            if (OnSynchronizeContactsEvent != null)
            {
                OnSynchronizeContactsEvent(this, new DataEventArgs<BookSearchCriteria>(new BookSearchCriteria()));
            }
        }

        /// <summary>
        /// Places the information popup beside the window: to the left when there is room for
        /// it, else to the right.
        /// </summary>
        private void PrepareInfoPopup(Contact contact)
        {
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                PART_InformationPopup.HorizontalOffset = window.Left >= Part_PopupBody.ActualWidth ? -Part_PopupBody.ActualWidth : window.Width - 20;
            }
        }

        /// <summary>
        /// Writes the message to the client's log.
        /// </summary>
        public void PhoneLog(string message)
        {
            CLogger.WriteLog(ELogLevel.ERROR, message);
        }

        private static T FindAnchestor<T>(DependencyObject current) where T : DependencyObject
        {
            while (current != null && !(current is T))
            {
                current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
            }
            return current as T;
        }

        #endregion

        #region TouchCTI (Peldavex) toolbar

        /// <summary>
        /// Marks the entries of the groups box that are pinned to the toolbar.
        /// </summary>
        public void UpdatePeldavexGroupButtons()
        {
            GroupsPined pined = GalroliaSettings.Default.PeldavexPinedGroups;
            foreach (GroupsListItem item in PART_GroupsCombo.Items.OfType<GroupsListItem>())
            {
                item.IsPinedInPeldavexStyle = pined != null && pined.ListaGrup.Any(p => IsPined(p, item));
            }
        }

        /// <summary>
        /// Pins the group or header given as parameter to the toolbar, or unpins it.
        /// </summary>
        private void DoOnPeldavexAddDeleteGroupToToolbar(object sender, ExecutedRoutedEventArgs e)
        {
            GroupsListItem item = e.Parameter as GroupsListItem;
            if (item == null)
            {
                return;
            }
            GroupsPined pined = GalroliaSettings.Default.PeldavexPinedGroups ?? new GroupsPined();
            GroupPined existing = pined.ListaGrup.FirstOrDefault(p => IsPined(p, item));
            if (existing != null)
            {
                pined.ListaGrup.Remove(existing);
            }
            else
            {
                pined.ListaGrup.Add(new GroupPined
                {
                    GroupPinedType = item.ItemType,
                    IdGrupy = item.ItemType == GroupsListItemType.GROUP ? item.Group.Id : (int?)null,
                    HeaderPinedType = item.Header != null ? item.Header.Type : default(GroupsListItem.HeaderItem.HeaderType)
                });
            }
            GalroliaSettings.Default.PeldavexPinedGroups = pined;
            GalroliaSettings.Default.Save();
            UpdatePeldavexGroupButtons();
        }

        private static bool IsPined(GroupPined pined, GroupsListItem item)
        {
            return item.ItemType == GroupsListItemType.GROUP
                ? pined.GroupPinedType == GroupsListItemType.GROUP && pined.IdGrupy == item.Group.Id
                : pined.GroupPinedType == GroupsListItemType.HEADER && item.Header != null && pined.HeaderPinedType == item.Header.Type;
        }

        #endregion
    }
}
