/*
 * Lets the user build a list of contacts to add, either to the favourites or to a group, and
 * reports that list when OK is pressed. Contacts picked in PART_ContactsTree are copied into
 * PART_SelectedContactsTree. OK raises OnSelectedContacts with that list, the chosen destination
 * group and the current Mode, then hides the window. Text typed in the search box reaches the
 * SearchBoxText dependency property only after a 150 ms pause. Closing the window is turned into
 * hiding it, so one instance is reused, and each activation clears the previous selections and
 * search text and re-evaluates the contacts list binding. Callers should use the three-argument
 * ShowWindow so that Mode, the destination group and the title are set before the window appears.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Galrolia.Localization;

using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using SeldaRix.Data;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands;

using winForms = System.Windows.Forms;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Interaction logic for FavoriteContactsDialog.xaml
    /// </summary>
    public partial class FavoriteContactsDialog : SpecialWindow, IFavoriteContactsDialogPhone, IWindow
    {
        /// <summary>
        /// Defaults to true; RefreshGroupsList sets it to false and then back to true so that
        /// anything bound to it sees a change.
        /// </summary>
        public static DependencyProperty
           RefreshListEnabledProperty = DependencyProperty.Register(
           "RefreshListEnabled", typeof(Boolean), typeof(FavoriteContactsDialog),
            new PropertyMetadata(true));

        public static DependencyProperty RefreshContactsListEnabledProperty = DependencyProperty.Register(
           "RefreshContactsListEnabled", typeof(Boolean), typeof(FavoriteContactsDialog),
            new PropertyMetadata(true));

        public static DependencyProperty SearchBoxTextProperty = DependencyProperty.Register(
            "SearchBoxText", typeof(String), typeof(FavoriteContactsDialog),
            new PropertyMetadata(""));

        public static DependencyProperty AppUserProperty = DependencyProperty.Register(
            "AppUser", typeof(AppUser), typeof(FavoriteContactsDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Defaults to AddToFavourites; ShowWindow replaces it and DoOnOk passes it on with the
        /// selected contacts.
        /// </summary>
        public static DependencyProperty ModeProperty = DependencyProperty.Register(
            "Mode", typeof(AddContactsFromBookCmd.Mode), typeof(FavoriteContactsDialog),
            new PropertyMetadata(AddContactsFromBookCmd.Mode.AddToFavourites));


        /// <summary>
        /// Debounce delay for the search box, in milliseconds.
        /// </summary>
        private const int searchTextTimerPeriod = 150;

        /// <summary>
        /// Raised only by DoOnOk, before the window hides. The group is null when the destination
        /// combo's selection is not a GroupsListItem.
        /// </summary>
        public event EventHandler<DataEventMultiArgs<List<Contact>, Group, AddContactsFromBookCmd.Mode>> OnSelectedContacts;

        /// <summary>
        /// The getter returns null unless the combo's selected item is a GroupsListItem. The setter
        /// maps null to the Favourite header item; any other value maps to the first GROUP item
        /// holding that group.
        /// </summary>
        public Group SelectedDestinationGroup
        {
            get
            {
                if (this.PART_DestinationGroupsCombo.SelectedItem is GroupsListItem)
                {
                    return (this.PART_DestinationGroupsCombo.SelectedItem as GroupsListItem).Group;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                foreach (Object obj in this.PART_DestinationGroupsCombo.Items)
                {
                    // A null value matches the Favourite header; a non-null value must match both
                    // the GROUP item type and the group. If no item matches, the selection is left
                    // unchanged.
                    if (
                            (value == null && (obj as GroupsListItem).Header.Type == GroupsListItem.HeaderItem.HeaderType.Favourite) ||
                            ((obj as GroupsListItem).ItemType == GroupsListItemType.GROUP && (obj as GroupsListItem).Group == value)
                        )
                    {
                        // The selection is queued at ContextIdle priority rather than applied at
                        // once, so reading the getter right after setting can still return the old
                        // group. Any exception from the assignment is swallowed.
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                            new Action(() =>
                            {
                                try
                                {
                                    this.PART_DestinationGroupsCombo.SelectedItem = obj;
                                }
                                catch { }
                            }
                        ));

                        // Only the first matching item is queued.
                        break;
                    }
                        
                }
            }
        }

        public bool RefreshListEnabled
        {
            get
            {
                return (Boolean)this.GetValue(RefreshListEnabledProperty);
            }
            set
            {
                this.SetValue(RefreshListEnabledProperty, value);
            }
        }

        public bool RefreshContactsListEnabled
        {
            get
            {
                return (Boolean)this.GetValue(RefreshContactsListEnabledProperty);
            }
            set
            {
                this.SetValue(RefreshContactsListEnabledProperty, value);
            }
        }

        public string SearchBoxText
        {
            get
            {
                return this.GetValue(SearchBoxTextProperty) as string;
            }
            set
            {
                this.SetValue(SearchBoxTextProperty, value);
            }
        }

        public AddContactsFromBookCmd.Mode Mode
        {
            get
            {
                return (AddContactsFromBookCmd.Mode)this.GetValue(ModeProperty);
            }
            set
            {
                this.SetValue(ModeProperty, value);
            }
        }
        
        public AppUser AppUser
        {
            get
            {
                return (AppUser)this.GetValue(AppUserProperty);
            }
            set
            {
                this.SetValue(AppUserProperty, value);
            }
        }

        /// <summary>
        /// Plain auto-property; nothing here links it to whether the window is actually shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// A Windows Forms timer raises Tick on the thread that created it, so its handler can
        /// touch WPF controls directly.
        /// </summary>
        private winForms.Timer searchTextTimer;

        public FavoriteContactsDialog()
        {
            // Set before InitializeComponent so XAML bindings resolve against this window's
            // properties from the start.
            this.DataContext = this;
            InitializeComponent();

            // Created stopped; it first starts when the search text changes.
            this.searchTextTimer = new winForms.Timer();
            this.searchTextTimer.Interval = searchTextTimerPeriod;
            this.Activate();
            this.Focus();

            // Runs after the timer exists, because it subscribes to the timer's Tick.
            this.InitializeEvents();
        }

        public void RefreshGroupsList()
        {
            // Setting the same value again raises no change, so the property is toggled to force
            // anything bound to it to re-evaluate.
            this.RefreshListEnabled = false;
            this.RefreshListEnabled = true;

            this.PART_GroupsCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Mode and the destination group are set before the window is shown. A mode other than the
        /// two listed keeps the current title. In dialog mode ShowDialog blocks, so the Focus and
        /// Activate calls after it run only once the window has been hidden.
        /// </summary>
        public void ShowWindow(bool dialogMode, AddContactsFromBookCmd.Mode mode, Group group)
        {
            this.Mode = mode;
            this.SelectedDestinationGroup = group;
            switch (mode)
            {
                case AddContactsFromBookCmd.Mode.AddToFavourites:
                    this.Title = I18N._("Add Contacts From Book");
                    break;
                case AddContactsFromBookCmd.Mode.AddToGroup:
                    this.Title = I18N._("Add Contacts To Group");
                    break;
            }
            this.ShowWindow(dialogMode);
            this.Focus();
            this.Activate();
        }

        /// <summary>
        /// ShowDialog returns only when the window is hidden or closed; Show returns at once.
        /// </summary>
        public void ShowWindow(Boolean dialogMode)
        {
            if (dialogMode)
            {
                this.ShowDialog();
            }
            else
            {
                this.Show();
            }
        }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        #region private

        private void InitializeEvents()
        {
            this.searchTextTimer.Tick += new EventHandler(this.searchTextTimer_Tick);
            this.KeyDown += new KeyEventHandler(FavoriteContactsDialog_KeyDown);
        }

        /// <summary>
        /// Clears the selection in each ListView inside the StackPanel that lost focus.
        /// </summary>
        private void DoOnNumbersListLostFocus(object sender, RoutedEventArgs e)
        {
            foreach (ListView lv in (sender as StackPanel).Children)
            {
                lv.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Any key press moves focus to the search box, so typing anywhere in the window goes into
        /// the search. Escape also clears the box, and the resulting TextChanged leads to an empty
        /// SearchBoxText 150 ms later.
        /// </summary>
        private void FavoriteContactsDialog_KeyDown(object sender, KeyEventArgs e)
        {
            this.PART_SearchBox.Focus();
            if (e.Key == Key.Escape)
            {
                this.PART_SearchBox.Clear();
            }
        }

        private void FavoriteContactsDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.PART_GroupsCombo.SelectedIndex = 0;
            this.Activate();
            this.Focus();
        }

        /// <summary>
        /// The timer is stopped first, so it fires once per pause in typing rather than every 150
        /// ms.
        /// </summary>
        private void searchTextTimer_Tick(Object sender, EventArgs e)
        {
            this.searchTextTimer.Stop();
            this.SearchBoxText = this.PART_SearchBox.Text;
        }

        /// <summary>
        /// Each keystroke restarts the timer. For example, typing "abc" with 100 ms between keys
        /// publishes SearchBoxText once, as "abc", 150 ms after the last key.
        /// </summary>
        private void PART_SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ResetSearchTextTimer();
        }

        /// <summary>
        /// Walks up the visual tree from the checkbox to its enclosing ListView. Only a true state
        /// selects all items; false or indeterminate clears the selection. A checkbox outside a
        /// ListView does nothing.
        /// </summary>
        private void PART_SelectAllCheckBox_CheckedChange(object sender, RoutedEventArgs e)
        {
            bool? isChecked = (sender as CheckBox).IsChecked;
            ListView lvFather = VisualParent.FindParent<ListView>(sender as DependencyObject);
            if (lvFather != null)
            {
                if (isChecked == true)
                {
                    lvFather.SelectAll();
                }
                else
                {
                    lvFather.SelectedItems.Clear();
                }
            }
        }

        /// <summary>
        /// Duplicates are skipped, so clicking Add again with the same selection changes nothing.
        /// </summary>
        private void PART_AddToListBtn_Click(object sender, RoutedEventArgs e)
        {
            foreach (Object obj in this.PART_ContactsTree.SelectedItems)
            {
                if (!this.PART_SelectedContactsTree.Items.Contains(obj))
                {
                    this.PART_SelectedContactsTree.Items.Add(obj);
                }
            }
        }

        /// <summary>
        /// The selection is first copied into a separate list, because removing items while
        /// enumerating SelectedItems would change that collection mid-loop.
        /// </summary>
        private void PART_RemoveFromListBtn_Click(object sender, RoutedEventArgs e)
        {
            List<Contact> s = new List<Contact>();
            foreach (Object obj in this.PART_SelectedContactsTree.SelectedItems)
            {
                s.Add(obj as Contact);
            }
            foreach (Contact obj in s)
            {
                this.PART_SelectedContactsTree.Items.Remove(obj);
            }
        }

        /// <summary>
        /// Stopping before starting restarts the interval from zero instead of keeping the
        /// remaining time.
        /// </summary>
        private void ResetSearchTextTimer()
        {
            this.searchTextTimer.Stop();
            this.searchTextTimer.Start();
        }

        /// <summary>
        /// Runs on every activation, including when the user switches back to this window, so picks
        /// left unconfirmed are discarded. The ItemsSource multibinding is then re-evaluated to
        /// refresh the contacts list.
        /// </summary>
        private void FavoriteContactsDialog_Activated(object sender, EventArgs e)
        {
                System.Windows.Data.MultiBindingExpression mltIts = System.Windows.Data.BindingOperations.GetMultiBindingExpression(this.PART_ContactsTree, System.Windows.Controls.ListView.ItemsSourceProperty);
                this.PART_ContactsTree.SelectedItems.Clear();
                this.PART_SelectedContactsTree.Items.Clear();
                this.PART_SearchBox.Clear();
                this.PART_SelectAllCheckBox1.IsChecked = this.PART_SelectAllCheckBox2.IsChecked = false;
                if (mltIts != null)
                {
                    mltIts.UpdateTarget();
                }
        }

        /// <summary>
        /// Hides instead of closing, so ShowWindow can show the same instance again.
        /// </summary>
        private void CancelOperation()
        {
            this.Hide();
        }

        /// <summary>
        /// Takes every item in the selected list, not just the highlighted ones; an item that is
        /// not a Contact becomes null.
        /// </summary>
        private void DoOnOk(object sender, RoutedEventArgs e)
        {
            List<Contact> s = new List<Contact>();
            foreach (Object obj in this.PART_SelectedContactsTree.Items)
            {
                s.Add(obj as Contact);
            }
            if (OnSelectedContacts != null)
            {
                OnSelectedContacts.Invoke(sender, new DataEventMultiArgs<List<Contact>,Group,AddContactsFromBookCmd.Mode>(s, this.SelectedDestinationGroup, this.Mode));
            }
            this.CancelOperation();
        }

        private void DoOnCancel(object sender, RoutedEventArgs e)
        {
            this.CancelOperation();
        }

        /// <summary>
        /// Cancelling the close keeps the window object usable; it is hidden instead.
        /// </summary>
        private void FavoriteContactsDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.CancelOperation();
        }

        private void PART_DestinationGroupsCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.RefreshContactsList();
        }

        /// <summary>
        /// Forces the multibinding on the contacts list's ItemsSource to fetch its source values
        /// again. It does nothing if that property has no multibinding.
        /// </summary>
        private void RefreshContactsList()
        {
            System.Windows.Data.MultiBindingExpression mltIts = System.Windows.Data.BindingOperations.GetMultiBindingExpression(this.PART_ContactsTree, System.Windows.Controls.ListView.ItemsSourceProperty);
            if (mltIts != null)
            {
                mltIts.UpdateTarget();
            }
        }

        #endregion
    }
}
