/*
 * Edits a group's name and private flag. Edit keeps the group it is given and copies its name and
 * flag into the name box and the check box. Save builds a new Group from the box values plus the
 * kept group's Id, Department and favourite value. The group passed to Edit is never written to,
 * so the caller decides what to do with the copy it gets through OnResult. A blank name stops Save
 * with OnEmptyGroupName and leaves the window open, and closing the window only hides it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Galrolia.Localization;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.Special;
using QualaZo.View.ViewApi.ActionTab;
using SeldaRix.Data;

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    /// Group editor: the name and the private flag. Save hands them on in a copy of the group
    /// through OnResult (as Data1 and Data3, with the name as Data2), leaving the group as it is;
    /// an empty name raises OnEmptyGroupName instead.
    /// </summary>
    public partial class EditGroupControl : SpecialWindow, IEditGroupControl
    {
        /// <summary>
        /// Set by Edit and read by Save, so Edit must run before Save.
        /// </summary>
        private Group group = null;

        public EditGroupControl()
        {
            InitializeComponent();
            Closing += EditGroupControl_Closing;
        }

        public event EventHandler<DataEventMultiArgs<Group, String, Group>> OnResult;
        public event EventHandler<DataEventArgs<String>> OnEmptyGroupName;

        /// <summary>
        /// Reads and writes the name box directly, not the group.
        /// </summary>
        public String Comment
        {
            get { return PART_NameBox.Text; }
            set { PART_NameBox.Text = value; }
        }

        public Boolean IsEditMode { get; set; }

        /// <summary>
        /// allowMigration is kept for the callers; this dialog moves no contacts.
        /// </summary>
        public void Edit(String sTitle, Group group, Boolean allowMigration)
        {
            Title = sTitle;
            this.group = group;
            PART_NameBox.Text = group.Comment;
            PART_PrivateBox.IsChecked = group.Private;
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
            if (dialogMode && !IsVisible)
            {
                ShowDialog();
            }
            else
            {
                Show();
                Activate();
            }
            PART_NameBox.Focus();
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
            // The name is trimmed first, so "  Sales " is saved as "Sales", and a name made only
            // of spaces counts as empty.
            string name = PART_NameBox.Text.Trim();
            if (name.Length == 0)
            {
                if (OnEmptyGroupName != null)
                    OnEmptyGroupName(this, new DataEventArgs<string>(I18N._("Group name cannot be empty")));
                return;
            }
            // IsChecked is a nullable bool, and comparing it with true treats an unset box as not
            // private.
            Group edited = new Group { Id = group.Id, Comment = name, Private = PART_PrivateBox.IsChecked == true, Department = group.Department, SyncFavorite = group.IsFavourite };
            Hide();
            if (OnResult != null)
            {
                OnResult(this, new DataEventMultiArgs<Group, String, Group>(edited, name, edited));
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void EditGroupControl_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
