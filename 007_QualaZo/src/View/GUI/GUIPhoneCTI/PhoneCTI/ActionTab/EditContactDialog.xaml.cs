/*
 * Edits one contact through IEditContactControl. Edit clones the contact, binds the clone as
 * DataContext and fills the group box, so the user's changes land on the clone through bindings.
 * Save adds the chosen group to the clone and refuses to finish while the clone has no group;
 * otherwise it hides the window and then raises OnResult. Closing only hides the window, so one
 * instance is shown again and again, each time after a fresh Edit call. Every change in visibility
 * is reported through IsVisibleCh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Galrolia.Localization;
using QualaZo.Controller.Model.Ctip2ControllerCommands.DB;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Contact editor: name, group, privacy and phones on the first tab, IM and info on the second.
    /// It edits a copy of the contact; Save hands the copy on through OnResult, Cancel drops it.
    /// The dialog has no search box, so the book search answers are not used here.
    /// </summary>
    public partial class EditContactDialog : SpecialWindow, IEditContactControl
    {
        /// <summary>
        /// Null until the first Edit call; until then Comment reads null and drops writes, and Save
        /// needs this field set.
        /// </summary>
        private Contact edited = null;

        public EditContactDialog()
        {
            InitializeComponent();
            IsVisibleChanged += EditContactDialog_IsVisibleChanged;
            Closing += EditContactDialog_Closing;
        }

        public event EventHandler<DataEventMultiArgs<Group, String, Contact>> OnResult;
        public event EventHandler<DataEventArgs<Boolean>> IsVisibleCh;
        public event EventHandler<DataEventMultiArgs<IBookSearcher, BookSearchCriteria>> OnAskForContact { add { } remove { } }
        /// <summary>
        /// Raised with the warning text when the contact would be saved without a group.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnEmptyGroupsList;

        public String Comment
        {
            get { return edited != null ? edited.Comment : null; }
            set
            {
                if (edited != null)
                    edited.Comment = value;
            }
        }

        /// <summary>
        /// cb must not be null. When contactParent is null the box selects the clone's first group,
        /// and it selects none when the clone has no groups.
        /// </summary>
        public void Edit(String Title, Contact cb, Group contactParent, object groups)
        {
            this.Title = Title;
            edited = (Contact)cb.CloneWithGroups();
            DataContext = edited;
            PART_GroupsBox.ItemsSource = groups as IEnumerable<Group>;
            PART_GroupsBox.SelectedItem = contactParent ?? (edited.Groups.Count > 0 ? edited.Groups[0] : null);
        }

        public void AskForContactResult(object sender, DataEventMultiArgs<IFindSubCmd, ICmdResult> e)
        {
        }

        public void ResponseOnAskForContact(object sender, DataEventArgs<IContactInfo> contact)
        {
        }

        public bool Visible
        {
            get { return IsVisible; }
            set
            {
                if (value)
                    Show();
                else
                    Hide();
            }
        }

        public void ShowWindow(bool dialogMode)
        {
            // ShowDialog blocks until the window is hidden, and WPF throws if it is called on a
            // window already shown, so a visible window is only brought to the front.
            if (dialogMode && !IsVisible)
            {
                ShowDialog();
            }
            else
            {
                Show();
                Activate();
            }
        }

        public void RestoreState()
        {
        }

        public void LockState(bool block)
        {
            IsEnabled = !block;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            Group group = PART_GroupsBox.SelectedItem as Group;
            // The chosen group is added only if it is missing, so saving twice with group A leaves
            // A once, and the groups the contact already had stay.
            if (group != null && !edited.Groups.Contains(group))
            {
                edited.Groups.Add(group);
            }
            // If no group is chosen and the contact has none, the window stays open and only the
            // warning is raised.
            if (edited.Groups.Count == 0)
            {
                if (OnEmptyGroupsList != null)
                    OnEmptyGroupsList(this, new DataEventArgs<string>(I18N._("Select a group for the contact")));
                return;
            }
            // Hidden before raising OnResult, so the handler already finds the dialog closed.
            Hide();
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<Group, String, Contact>(group, edited.Comment, edited));
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void EditContactDialog_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the window object alive for the next Edit and ShowWindow
            // calls.
            e.Cancel = true;
            Hide();
        }

        private void EditContactDialog_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisibleCh != null)
            {
                IsVisibleCh(this, new DataEventArgs<bool>((bool)e.NewValue));
            }
        }
    }
}
