/*
 * A WPF dialog for picking groups from a list. On activation it clears the selection and the
 * select-all box and refreshes the list from its binding. OK collects the selected items into a
 * list of Group and passes it to OnSelectedGroups subscribers. OK, Cancel and the window's close
 * button all hide the window and clear the selection instead of closing it, so one instance can be
 * shown again. The visibility, state and OnSetVisibility members of its interface have no effect
 * here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.QualaZo_II.Tools;
using SeldaRix.Data;
using System.Windows.Data;


namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Interaction logic for FavoriteGroupsDialog.xaml
    /// </summary>
    public partial class FavoriteGroupsDialog : SpecialWindow
                                                , IFavoriteGroupsDialogPhone
    {
        public FavoriteGroupsDialog()
        {
            InitializeComponent();
        }

        #region IFavoriteGroupsDialogPhone methods

        public System.Windows.Controls.Control GetHandle()
        {
            return this;
        }

        /// <summary>
        /// Subscriptions are discarded, so no handler added here is ever called.
        /// </summary>
        public event System.EventHandler<QualaZo_II.Tools.DataEventArgs<bool>> OnSetVisibility 
                    { add { ;} remove { ; } }
        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
        }

        /// <summary>
        /// A plain flag that is not tied to whether the window is actually shown.
        /// </summary>
        private bool _Visible = false;
        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }

        public void ShowWindow(bool dialogMode)
        {
            // When dialogMode is true the call is modal through ShowDialog; otherwise Show returns
            // at once.
            if (dialogMode)
                this.ShowDialog();
            else
                this.Show();
        }

        //-----------------------------
        // add for interface
        //-------------------
        private EventHandler<DataEventArgs<List<Group>>> _OnSelectedGroups = null;
        public event EventHandler<QualaZo_II.Tools.DataEventArgs<List<Group>>> OnSelectedGroups
        {
            add
            {
                // Handlers are stored in _OnSelectedGroups, which DoOnOk invokes.
                _OnSelectedGroups = (EventHandler<DataEventArgs<List<Group>>>)Delegate.Combine(_OnSelectedGroups, value);
            }
            remove
            {
                _OnSelectedGroups = (EventHandler<DataEventArgs<List<Group>>>)Delegate.Remove(_OnSelectedGroups, value);
            }
        }



        /// <summary>
        ///  Identifier for the 'RefreshListEnabled" dependency property
        /// </summary>
        public static DependencyProperty RefreshListEnabledProperty =
            DependencyProperty.Register("RefreshListEnabled", typeof(bool),
            typeof(FavoriteGroupsDialog), new PropertyMetadata(true));

        /// <summary>
        /// Property donor for RefreshListEnabled property
        /// </summary>
        /// <see cref="RefreshListEnabledProperty"/>
        public bool RefreshListEnabled
        {
            get { return (bool)GetValue(RefreshListEnabledProperty); }
            set { SetValue(RefreshListEnabledProperty, value); }
        }

        /// <summary>
        /// Dependency property AppUser
        /// </summary>
        public static DependencyProperty AppUserProperty =
            DependencyProperty.Register("AppUser", typeof(AppUser), 
            typeof(FavoriteGroupsDialog), 
            new UIPropertyMetadata((PropertyChangedCallback)null));

        public AppUser AppUser
        {
            get { return (AppUser)GetValue(AppUserProperty); }
            set { SetValue(AppUserProperty, value); }
        }
        #endregion

        /// <summary>
        /// Hides rather than closes and clears the selection, so the next showing starts with
        /// nothing selected.
        /// </summary>
        private void CancelOperation()
        {
            this.Hide();
            PART_GroupsTree.SelectedItems.Clear();
        }

        private void FavoriteGroupsDialog_Activated(object sender, System.EventArgs e)
        {
            // Reads the binding on the list's ItemsSource so it can be refreshed from its source;
            // it is null when ItemsSource is not bound, and the refresh is then skipped.
            BindingExpression bindingExpr = BindingOperations.
                                                GetBindingExpression(
                                                PART_GroupsTree,
                                                ItemsControl.ItemsSourceProperty);
            PART_GroupsTree.SelectedItems.Clear();
            PART_SelectAllCheckBox1.IsChecked = false;

            if (bindingExpr != null)
            {
                bindingExpr.UpdateTarget();
            }

            
        }

        private void DoOnOk(object sender, RoutedEventArgs e)
        {
            List<Group> list = new List<Group>();

            // Each item is cast with as, so an item that is not a Group is added as null.
            foreach (object obj in PART_GroupsTree.SelectedItems)
                list.Add(obj as Group);

            // The event fires even with an empty list when nothing is selected.
            if (_OnSelectedGroups != null)
                _OnSelectedGroups(sender, new DataEventArgs<List<Group>>(list));

            CancelOperation();
        }

        private void PART_SelectAllCheckBox_CheckedChange(object sender, RoutedEventArgs e)
        {
            bool? isChecked = (sender as CheckBox).IsChecked;
            // When no ListView ancestor is found in the visual tree, the toggle does nothing.
            ListView view = VisualParent.FindParent<ListView>(sender as DependencyObject);

            if (view != null)
            {
                // GetValueOrDefault maps an indeterminate (null) state to unchecked, which clears
                // the selection.
                if (isChecked.GetValueOrDefault() == true)
                    view.SelectAll();
                else
                    view.SelectedItems.Clear();
            }
        }

        private void DoOnCancel(object sender, RoutedEventArgs e)
        {
            CancelOperation();
        }

        private void FavoriteGroupsDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the window alive for reuse; it is only hidden.
            e.Cancel = true;
            CancelOperation();
        }

        public void RefreshGroupsList()
        {
            // Setting false then true yields two property changes, so anything bound to
            // RefreshListEnabled sees the transition before the first item is selected.
            this.RefreshListEnabled = false;
            this.RefreshListEnabled = true;

            PART_GroupsTree.SelectedIndex = 0;
        }
    }
}
