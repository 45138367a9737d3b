/*
 * Fills and configures a WPF contacts-tab control that implements the phone contacts interface.
 * Fill takes a user, stores it, recomputes whether any tree node is expanded and reports that
 * through DoOnChangeExpand. It then picks the groups combo index from a saved setting and
 * refreshes the contact list and group buttons. AppMode is a dependency property, and
 * UpdateAppMode also clears the shared multi-selection. Several interface events have empty
 * accessors, so handlers added to them are dropped.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.QualaZo_II.Tools.UI.Global;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;
using PrivaTia.WPF.Tools;
using QualaZo.Model.ModelApi;
using QualaZo.Controller.ViewController.Common;

#endregion

namespace QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab
{
    /// <summary>
    ///     Interaction logic for ContactsControl.xaml
    /// </summary>
    public partial class ContactsControl : UserControl, IContactsControlPhone
    {
        #region Members

        public event EventHandler<DataEventArgs<object>> OnChangeItemEvent;

        public event EventHandler<DataEventMultiArgs<object, bool, bool>> OnSetFavoriteEvent;

        public event EventHandler<DataEventArgs<BookSearchCriteria>> OnSynchronizeContactsEvent;

        public event EventHandler<DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>> OnEditContactEvent;

        public event EventHandler<DataEventArgs<Contact>> OnRemoveContactEvent;

        public event EventHandler<DataEventArgs<Contact>> OnXMPPSubscribeChangeRequestEvent;

        public event EventHandler<DataEventArgs<bool>> OnStopConference;

        public event EventHandler<DataEventArgs<string>> OnAddGroupEvent;
        public event EventHandler OnCreateGroup;
        public event EventHandler<DataEventArgs<Group>> OnRemoveGroupEvent;
        /// <summary>
        /// The add and remove accessors are empty, so subscribing here stores nothing and no
        /// handler can ever be invoked through this event.
        /// </summary>
        public event EventHandler<DataEventArgs<Group>> OnCreateConferenceEvent
        {
            add
            {
            }
            remove
            {
            }
        }
        public event EventHandler<DataEventArgs<Group>> OnEditGroupEvent;
        public event EventHandler<DataEventArgs<ContactCallOrder>> OnServiceSelected
        {
            add { }
            remove { }
        }
        public event EventHandler<DataEventArgs<AppModeArgs>> OnEnterNewAppModeEvent
        {
            add { }
            remove { }
        }

        public event EventHandler<DataEventArgs<Group>> OnAddCentralGroupEvent
        {
            add { }
            remove { }
        }

        public event EventHandler<DataEventArgs<Group>> OnRemoveCentralGroupEvent
        {
            add { }
            remove { }
        }

        public event EventHandler<DataEventMultiArgs<Contact, Group>> OnRemoveCentralContactEvent
        {
            add { }
            remove { }
        }

        public event EventHandler<DataEventArgs<string>> OnEmptyGroupsList
        {
            add { }
            remove { }
        }

        public event System.Windows.Input.KeyEventHandler OnKeyPress;

        public event EventHandler<DataEventArgs<Visibility>> OnExpandAllVisibilitChangedEvent;

        #endregion Members

        /// <summary>
        /// A null user leaves every field and control unchanged.
        /// </summary>
        public void Fill(AppUser user)
        {
                if (user != null)
                {
                    AppUser = user;

                    // The expanded state is recomputed and broadcast before the combo selection
                    // changes, so listeners see the state for the new user.
                    IsAnyNodeExpanded = CheckIsAnyNodeExpanded();
                    if (DoOnChangeExpand != null)
                        DoOnChangeExpand(this, new DataEventArgs<bool>(IsAnyNodeExpanded));

                    // The saved filter index is used only if it is below the item count and the
                    // user has at least one group. For example, with 3 combo items a saved value
                    // of 3 falls back to index 0.
                    if (Properties.GalroliaSettings.Default.GroupsFilter < PART_GroupsCombo.Items.Count && user != null && user.Groups != null && user.Groups.Any())
                    {
                        PART_GroupsCombo.SelectedIndex = Properties.GalroliaSettings.Default.GroupsFilter;
                        // SetDefaultGroupFilter runs only on this branch, after the saved index
                        // has been applied.
                        SetDefaultGroupFilter();
                    }
                    else
                    {
                        PART_GroupsCombo.SelectedIndex = 0;
                    }
                    // The list is refreshed on both branches, after the combo index is settled.
                    RefreshContactsList();
                    UpdatePeldavexGroupButtons();

                }
        }

        /// <summary>
        /// IsFreePos returns true for any group and position, without checking them.
        /// </summary>
        public bool IsFreePos(Group group, Position pos)
        {
            return true;
        }

        #region Dependency property AppModePeroperty

        public EAppMode AppMode
        {
            get { return (EAppMode)GetValue(AppModePeroperty); }
            set { SetValue(AppModePeroperty, value); }
        }

        public void UpdateAppMode(EAppMode newMode)
        {
            AppMode = newMode;
            // The shared Contact selection is cleared so that items picked in the previous mode
            // are not carried into the new one.
            MultiSelectShared<Contact>.Instance().SharedCollection.Clear();
        }

        #endregion
        /// <summary>
        /// The getter always returns null and the setter discards its value.
        /// </summary>
        public System.Type ValidServiceType
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// The control itself serves as the handle returned to callers.
        /// </summary>
        public Control GetHandle()
        {
            return this;
        }

        /// <summary>
        /// This event also has empty accessors, so visibility handlers are never kept.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> OnSetVisibility
        {
            add { }
            remove { }
        }
    }
}
