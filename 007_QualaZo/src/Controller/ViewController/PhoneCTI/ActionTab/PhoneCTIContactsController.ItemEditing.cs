/*
 * Handles editing, adding and deleting of phone-book contacts and groups, and turns incoming book
 * rows into model objects. EditContactOrGroup, AddNewContactOrGroup and DeleteContactOrGroup each
 * go ahead only when the contacts control is not in a full sync and the server connection is up;
 * otherwise they show a warning. Edit and add pause the mode timer and then open an edit dialog
 * command; when an edit finishes, the result handler passes the changed item to SendChangedItems.
 * Deletions are sent as DelRow change requests on one shared command. AddItem builds a Contact or
 * Group from a protocol Row and attaches it to AppUser's groups, contacts and favourites.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;
using QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using SeldaRix.Data;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Galrolia.Localization;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Controller.ViewController.Dialogs;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    partial class PhoneCTIContactsController : WpfGuiController, IContactsControllerPhone
    {
        #region --Methods--

        /// <summary>
        /// Compares the label with each localized comment name in turn. Every if is checked, so if
        /// two names match, the later one wins. A label that matches none stays Custom, so the
        /// result is never null. Example: when p equals the translated "Office Fax", only that
        /// check matches and WorkFax is returned. The compare is exact and case-sensitive.
        /// </summary>
        private ETypeOfPhoneComment? TranslateCmtType(string p)
        {
            ETypeOfPhoneComment? result = ETypeOfPhoneComment.Custom;

            // Phones comments translation, because Database is in English
            if (p == I18N._("Mobile")) { result = ETypeOfPhoneComment.Mobile; }
            if (p == I18N._("Main")) { result = ETypeOfPhoneComment.Main; }
            if (p == I18N._("Office")) { result = ETypeOfPhoneComment.Work; }
            if (p == I18N._("Home")) { result = ETypeOfPhoneComment.Home; }
            if (p == I18N._("Office Fax")) { result = ETypeOfPhoneComment.WorkFax; }
            if (p == I18N._("Home Fax")) { result = ETypeOfPhoneComment.HomeFax; }
            if (p == I18N._("MobilePhone")) { result = ETypeOfPhoneComment.MobilePhone; }
            if (p == I18N._("Custom")) { result = ETypeOfPhoneComment.Custom; }
            return result;
        }
        #endregion



        #region --Handlers--

        /// <summary>
        /// Only the edited contact (Data3) is forwarded, wrapped in a one-item list. The group and
        /// string parts of the event are ignored.
        /// </summary>
        void EditContact_OnResult(object sender, DataEventMultiArgs<Group, String, Contact> e)
        {
            SendChangedItems(new List<object> { e.Data3 });
        }

        /// <summary>
        /// Forwards only the Data1 group. The Data3 group in the event is not used.
        /// </summary>
        void EditGroup_OnResult(object sender, DataEventMultiArgs<Group, String, Group> e)
        {
            SendChangedItems(new List<object> { e.Data1 });
        }

        #endregion


        #region --Handlers--

        /// <summary>
        /// The full-sync check comes first, then the connection check, so during a sync the user
        /// sees the sync warning even when offline. A Contact is tried before a Group. An item that
        /// is neither still pauses the timer, but no dialog opens.
        /// </summary>
        public void EditContactOrGroup(object item, bool info)
        {
            if (!(control as ContactsControl).FullSyncInProgress)
            {
                if (IsConnectedToServer)
                {
                    Contact i_Contact = item as Contact;
                    Group i_Group = item as Group;

                    //-- Turn off timer
                    PauseModeTimerCmd pauseTimerCmd = cFactory.PhoneStateCtrlCmdsFactory.GetPauseModeTimerCmd();
                    pauseTimerCmd.TimerOn = false;
                    pauseTimerCmd.Execute();
                    if (i_Contact != null)
                    {
                        EditContactCmd editContactCmd = cFactory.AppCommandFactory.EditContactControllerCommandFactory.GetEditContactCmd();
                        editContactCmd.Contact = i_Contact;
                        editContactCmd.Groups = AppUser.Groups;
                        editContactCmd.Title = I18N._("Edit Contact");
                        editContactCmd.Info = info;
                        // The contact is tied to the current AppUser before the dialog runs.
                        // OnResult is assigned rather than added, so only this handler receives
                        // the outcome.
                        editContactCmd.Contact.AppUser = AppUser;
                        editContactCmd.OnResult = EditContact_OnResult;
                        editContactCmd.Execute();
                    }
                    else if (i_Group != null)
                    {
                        EditGroupCmd editGroupCmd = cFactory.AppCommandFactory.EditGroupControllerCommandFactory.GetEditGroupCmd();
                        editGroupCmd.Group = i_Group;
                        editGroupCmd.Title = I18N._("Edit Group");
                        editGroupCmd.Handler = EditGroup_OnResult;
                        editGroupCmd.Execute();
                    }
                }
                else
                {
                    NotConnectedWarning();
                }
            }
            else
            {
                FullSyncWarning();
            }
        }

        /// <summary>
        /// Splits the selection by type and handles contacts before groups, with one Yes/No
        /// confirmation for each kind. A single change-request command and a single dialog are
        /// reused for every item: for each deleted item, ChangeRow is overwritten and Execute is
        /// called again. Its result and timeout handlers are attached once, before any send.
        /// </summary>
        public void DeleteContactOrGroup(List<object> listOfItems)
        {
            if (!(control as ContactsControl).FullSyncInProgress)
            {
                if (IsConnectedToServer)
                {
                    List<Contact> itemsToDelContact;
                    List<Group> itemsToDelGroup;
                    var cmd = cFactory.Ctip2ControllerCommandsFactory.GetSendChangeReqCmd();
                    var dialog = cFactory.GuiDialog.GetDialogControl();
                    dialog.Type = DialogType.DIALOG_YESNO;
                    dialog.Icon = DialogIcon.ICON_WARNING;
                    cmd.OnResult += SendChange_OnResult;
                    cmd.OnTimeOut += SendChange_OnTimeOut;
                    // The type test drops null entries and anything that is not a Contact, so
                    // casting with as cannot yield null here.
                    itemsToDelContact = listOfItems.Where(o => o is Contact).Select(o => o as Contact).ToList();
                    itemsToDelGroup = listOfItems.Where(o => o is Group).Select(o => o as Group).ToList();
                    if (itemsToDelContact.Count > 0)
                    {
                        // A contact with a non-empty Number counts as internal. One such contact
                        // cancels the whole call, groups included, because the return comes before
                        // the group branch.
                        if (itemsToDelContact.Any(c => !String.IsNullOrEmpty(c.Number)))
                        {
                            var warCmd = cFactory.GetWarrningDialogCmd();
                            warCmd.Message = I18N._("You can't delete internal contacts.");
                            warCmd.Execute();
                            return;
                        }
                        // An empty list or a No answer sends nothing for contacts. The group
                        // branch below still runs.
                        bool result = dialog.ShowModal(I18N._("Do you really want to remove contact?"), string.Empty);
                        if (result)
                        {
                            itemsToDelContact.ForEach(c =>
                            {
                                // ItemsToDel is keyed by contact Id, so a contact whose Id is
                                // already pending is not sent again. Example: two selected entries
                                // that share Id 5 produce one DelRow. The stored value is the
                                // owner's AppUser Id.
                                if (!cmd.ItemsToDel.ContainsKey(c.Id))
                                {
                                    cmd.ItemsToDel.TryAdd(c.Id, c.AppUser.Id);
                                    // Marks the change as coming from this app before it is sent.
                                    c.Source = ESource.FromApp;
                                    // The exchange deletes the row; the book drops it when that change comes back.
                                    cmd.Param.ChangeRow = new Row() { RowType = ETypeOfRow.DelRow, SyncType = ETypeOfSync.Book, Contact = new RowContact() { ContactId = (uint)c.Id } };
                                    cmd.Execute();
                                }
                            });
                        }
                    }
                    // Groups have no internal-number check and are not recorded in ItemsToDel, so
                    // every confirmed group is sent, even if the same Id appears twice.
                    if (itemsToDelGroup.Count > 0)
                    {
                        bool result = dialog.ShowModal(I18N._("Do you really want to remove group?"), string.Empty);
                        if (result)
                            itemsToDelGroup.ForEach(c =>
                            {
                                c.Source = ESource.FromApp;
                                cmd.Param.ChangeRow = new Row() { RowType = ETypeOfRow.DelRow, SyncType = ETypeOfSync.Book, Group = new RowGroup() { GroupId = (uint)c.Id } };
                                cmd.Execute();
                            });
                    }
                }
                else
                {
                    NotConnectedWarning();
                }
            } 
            else
            {
                FullSyncWarning();
            }
        }

        /// <summary>
        /// itemType decides how addedItem is cast, so addedItem must be a Contact for CONTACT and a
        /// Group for GROUP. Any other itemType value pauses the timer and does nothing else. Both
        /// dialogs report to cmd_OnResult, not to the edit handlers above.
        /// </summary>
        public void AddNewContactOrGroup(object addedItem, BookItemType itemType, Group SelectedGroup)
        {
            if (!(control as ContactsControl).FullSyncInProgress)
            {
                if (IsConnectedToServer)
                {
                    //-- Turn off timer
                    PauseModeTimerCmd pauseTimerCmd = cFactory.PhoneStateCtrlCmdsFactory.GetPauseModeTimerCmd();
                    pauseTimerCmd.TimerOn = false;
                    pauseTimerCmd.Execute();

                    switch (itemType)
                    {
                        case BookItemType.CONTACT:
                            var contact = addedItem as Contact;
                            contact.AppUser = AppUser;
                            // The selected group is added to the new contact before the dialog
                            // opens, so the contact is already a member when the dialog shows it.
                            if (SelectedGroup != null)
                            {
                                contact.Groups.Add(SelectedGroup);
                            }
                            EditContactCmd addContactCmd = cFactory.AppCommandFactory.EditContactControllerCommandFactory.GetEditContactCmd();
                            addContactCmd.Contact = contact;
                            // The list of groups offered comes from control.AppUser, while the
                            // contact itself was tied to this controller's AppUser above.
                            addContactCmd.Groups = control.AppUser.Groups;
                            addContactCmd.Title = I18N._("Add Contact");
                            addContactCmd.Info = false;
                            addContactCmd.OnResult = cmd_OnResult;
                            addContactCmd.Execute();
                            break;

                        case BookItemType.GROUP:
                            var grp = addedItem as Group;
                            grp.AppUser = AppUser;
                            EditGroupCmd addGroupCmd = cFactory.AppCommandFactory.EditGroupControllerCommandFactory.GetEditGroupCmd();
                            addGroupCmd.Group = grp;
                            addGroupCmd.Title = I18N._("Add New Group");
                            addGroupCmd.Handler = cmd_OnResult;
                            addGroupCmd.Execute();
                            break;
                    }
                }
                else
                {
                    NotConnectedWarning();
                }
            }
            else
            {
                FullSyncWarning();
            }
        }

        /// <summary>
        /// Shown when an edit, add or delete is requested while the contacts control reports that a
        /// full sync is in progress.
        /// </summary>
        public void FullSyncWarning()
        {
            var warCmd = cFactory.GetWarrningDialogCmd();
            warCmd.Message = Galrolia.Localization.I18N._("You can't perform this operation during contacts synchronization process.\nPlease try again later.");
            warCmd.Execute();
        }

        /// <summary>
        /// Shared by every entry point here that needs a server connection.
        /// </summary>
        public void NotConnectedWarning()
        {
            var warCmd = cFactory.GetWarrningDialogCmd();
            warCmd.Message = Galrolia.Localization.I18N._("You have to be connected to perform this operation.");
            warCmd.Execute();
        }

        /// <summary>
        /// Data1 is the selected groups-list entry and Data2 is the new contact. A null entry does
        /// nothing at all. This method checks group permissions before calling
        /// AddNewContactOrGroup, which checks the connection and full-sync state again.
        /// </summary>
        private void control_OnAddContactEvent(object sender, DataEventMultiArgs<GroupsListItem, Contact> e)
        {
            if (IsConnectedToServer)
            {
                if (e.Data1 != null)
                {
                    if (e.Data1.Group != null)
                    {
                        // A real group accepts the contact if it is private, or if the user has
                        // ReadWrite on the public book. Example: a public group with read-only
                        // permission leads to the warning, which names the group.
                        if (e.Data1.Group.Private || AppUser.PublicBookPermission == TypeOfPermission.ReadWrite)
                        {
                            AddNewContactOrGroup(e.Data2, BookItemType.CONTACT, e.Data1.Group);
                        }
                        else
                        {
                            var warCmd = cFactory.GetWarrningDialogCmd();
                            warCmd.Message = I18N._("You do not have sufficient access to add contact to group") + " " + e.Data1.Group.Comment;
                            warCmd.Execute();
                        }
                    }
                    else
                    {
                        // No header, or a Private, Last, Favourite or All header, goes to the
                        // final else and adds the contact with no group. Any other header type
                        // enters this branch.
                        if (e.Data1.Header != null &&
                            e.Data1.Header.Type != GroupsListItem.HeaderItem.HeaderType.Private &&
                            e.Data1.Header.Type != GroupsListItem.HeaderItem.HeaderType.Last &&
                            e.Data1.Header.Type != GroupsListItem.HeaderItem.HeaderType.Favourite &&
                            e.Data1.Header.Type != GroupsListItem.HeaderItem.HeaderType.All)
                        {
                            // Of the remaining header types, only Public with ReadWrite permission
                            // may add. Every other header type, and Public without write access,
                            // gets the warning naming the header.
                            if (e.Data1.Header.Type == GroupsListItem.HeaderItem.HeaderType.Public
                                && AppUser.PublicBookPermission == TypeOfPermission.ReadWrite)
                            {
                                AddNewContactOrGroup(e.Data2, BookItemType.CONTACT, null);
                            }
                            else
                            {
                                var warCmd = cFactory.GetWarrningDialogCmd();
                                warCmd.Message = I18N._("You do not have sufficient access to add contact to group") + " " + e.Data1.Header.Name;
                                warCmd.Execute();
                            }
                        }
                        else
                        {
                            AddNewContactOrGroup(e.Data2, BookItemType.CONTACT, null);
                        }
                    }
                }
            }
            else
            {
                NotConnectedWarning();
            }
        }

        /// <summary>
        /// Starts a book sync from the marker stored on AppUser, requesting batches of
        /// NUMBER_OF_SYNC_RECORDS. The reply is handled by MarkerSyncReq_OnResult. A new command is
        /// fetched on each event, and the handler is attached to that new command.
        /// </summary>
        private void control_OnSynchronizeContactsEvent(object sender, DataEventArgs<BookSearchCriteria> e)
        {
            string marker = AppUser.Marker;
            var syncReqCmd = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(marker, SyncReq.NUMBER_OF_SYNC_RECORDS);
            syncReqCmd.Param.SyncType = ETypeOfSync.Book;
            syncReqCmd.OnResult += MarkerSyncReq_OnResult;
            syncReqCmd.Execute();
        }

        #region Private methods

        /// <summary>
        /// Converts one protocol Row into model objects. Each nullable flag defaults to false when
        /// it is absent. A phone with no CmtType gets an empty comment-type string; otherwise the
        /// string is the enum value's name.
        /// </summary>
        private void AddItem(Row item)
        {
            var communicators = new ObservableCollection<Communicator>();
            var phones = new ObservableCollection<Phone>();
            var MphoneAppDB = new ObservableCollection<MobilePhone>();

            switch (item.ContactOrGroup)
            {
                case EContactOrGroupRow.ItsAContact:

                    if (item.Contact.Phone != null)
                    {
                        foreach (var phone in item.Contact.Phone)
                        {
                            phones.Add(new Phone
                            {
                                Id = (int?)phone.PhoneId.Value,
                                Number = phone.Number,
                                Comment = phone.Comment,
                                ServiceId = phone.ServiceId,
                                CmtType
                                = phone.CmtType.HasValue ? phone.CmtType.Value.ToString() : string.Empty,
                                Default = phone.DefaultNo.HasValue ? phone.DefaultNo.Value : false,
                                MobilePhone = phone.MobilePhone.HasValue ? phone.MobilePhone.Value : false,
                                CLIR = phone.CLIR.HasValue ? phone.CLIR.Value : false
                            });
                        }
                    }
                    // An extension number becomes a Ctip1 communicator whose status can be seen.
                    // An IM value becomes a CtipIM communicator without that flag.
                    if (!String.IsNullOrEmpty(item.Contact.ExtNo))
                        communicators.Add(new Communicator
                        {
                            Name = "PhoneCTI: " + item.Contact.ExtNo,
                            Typ = CommunicatorType.Ctip1,
                            CanSeeStatus = true
                        });
                    if (!String.IsNullOrEmpty(item.Contact.IM))
                        communicators.Add(new Communicator
                        {
                            Name = I18N._("Outer") + ": " + item.Contact.IM,
                            Typ = CommunicatorType.CtipIM
                        });

                    // IdInPBX stays null when IdExtNo is missing or zero. Example: IdExtNo 0 gives
                    // null, and IdExtNo 42 gives "42". Type is cast from the wire value after
                    // converting it to Int16.
                    var itemContact = new Contact()
                    {
                        Id = (int)item.Contact.ContactId.Value,
                        Comment = item.Contact.Name,
                        Number = item.Contact.ExtNo,
                        IdInPBX = item.Contact.IdExtNo == null || item.Contact.IdExtNo == 0 ? null : item.Contact.IdExtNo.ToString(),
                        Private = item.Contact.Private.HasValue ? item.Contact.Private.Value : false,
                        Type = (TypeOfContact)(Convert.ToInt16(item.Contact.Type)),
                        Phones = phones,
                        DefaultPhoneId = item.Contact.DefaultPhoneId,
                        IM = item.Contact.IM,
                        Communicators = communicators,
                        Info = item.Contact.Info
                    };

                    // This runs after Phones and DefaultPhoneId are set, because it reads both.
                    CheckDefaultPhone(itemContact);

                    // Favourites are added here, before the contact is placed in any group, and
                    // whether or not the contact already exists.
                    if (item.Contact.Favourite.HasValue && item.Contact.Favourite.Value)
                    {
                        AppUser.AddFavourite(itemContact);
                    }

                    // The contact is passed to AddToBogusGroup on every call, whether or not it
                    // has group Ids.
                    AddToBogusGroup(itemContact);

                    if (item.Contact.GroupId != null)
                    {
                        // For each server group Id, every AppUser group with that Id gets the
                        // contact, unless a contact with the same Id is already in it. Example:
                        // GroupId [3, 7] where only group 3 exists and already holds the contact
                        // adds nothing. Group Ids that are not found are skipped.
                        foreach (var gid in item.Contact.GroupId)
                        {
                            foreach (var grp in AppUser.Groups.Where(g => (uint)g.Id == gid))
                            {
                                bool cnd = grp != null ? grp.Contacts.Where(c => (uint)c.Id == (uint)itemContact.Id).Count() == 0 : false;
                                if (cnd)
                                {
                                    grp.AddContact(itemContact);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A contact with no group Ids goes straight into AppUser's contacts,
                        // unless one with the same Id is there already. A null AppUser skips the
                        // add.
                        bool cnd = AppUser != null ? AppUser.Contacts.Where(c => (uint)c.Id == (uint)itemContact.Id).Count() == 0 : false;
                        if (cnd)
                        {
                            AppUser.Add(itemContact, true);
                        }
                    }
                    // Each added contact is also passed to the add-phone-contact command as a
                    // one-item list.
                    var addPhoneContact = cFactory.AppCommandFactory.GetAddPhoneContact();
                    addPhoneContact.ContactButtons = new List<Contact>() { itemContact };
                    addPhoneContact.Execute();
                    break;

                case EContactOrGroupRow.ItsAGroup:
                    // A group row with no Group payload adds nothing.
                    if (item.Group != null)
                    {
                        // Id and IdServer both come from the server GroupId. A missing Department
                        // becomes 0.
                        var itemGroup = new Group()
                        {
                            Id = (int)item.Group.GroupId.Value,
                            IdServer = item.Group.GroupId,
                            Comment = item.Group.Name,
                            Private = item.Group.Private.HasValue ? item.Group.Private.Value : false,
                            Department = item.Group.Department.HasValue ? item.Group.Department.Value : (byte)0
                        };

                        // A group whose Id AppUser already has is not added again, but the
                        // favourite check below still runs for it.
                        if (AppUser != null && AppUser.Groups.Where(g => (uint)g.Id == (uint)itemGroup.Id).Count() == 0)
                        {
                            AppUser.Add(itemGroup);
                        }

                        if (item.Group.Favourite.HasValue && item.Group.Favourite.Value)
                        {
                            AppUser.AddFavourite(itemGroup);
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Fills in a default phone only when the contact has no Number and DefaultPhoneId equals
        /// 0. Only the first phone is considered. Example: phones with Ids 17 and 20 give
        /// DefaultPhoneId 17. If the first phone has a null Id, the value stays 0 and later phones
        /// are not tried.
        /// </summary>
        private void CheckDefaultPhone(Contact itemContact)
        {
            if (String.IsNullOrEmpty(itemContact.Number) && itemContact.DefaultPhoneId == 0)
            {
                if (itemContact.Phones != null && itemContact.Phones.Count() > 0)
                {
                    if (itemContact.Phones.ElementAt(0).Id != null)
                    {
                        itemContact.DefaultPhoneId = itemContact.Phones.ElementAt(0).Id;
                    }
                }
            }
        }

        /// <summary>
        /// Groups with negative Ids -3, -2 and -1 are picked out by Id, and each is removed only if
        /// it has no contacts. Other negative Ids are ignored. If two groups share one of these
        /// Ids, only the last one found is kept.
        /// </summary>
        private void RemoveEmptyBogusGroups()
        {
            Group groupExternal = null;
            Group groupLocal = null;
            Group groupTemp = null;
            if (AppUser.Groups.Where(g => g.Id < 0).Count() > 0)
            {
                foreach (var group in AppUser.Groups.Where(g => g.Id < 0))
                {
                    switch (group.Id)
                    {
                        case -3:
                            groupTemp = group;
                            break;
                        case -2:
                            groupLocal = group;
                            break;
                        case -1:
                            groupExternal = group;
                            break;
                    }
                }
            }

            // Removal happens after the loop, so AppUser.Groups is not changed while it is being
            // enumerated.
            if (groupExternal != null && groupExternal.Contacts.Count() == 0) { AppUser.Remove(groupExternal); }
            if (groupLocal != null && groupLocal.Contacts.Count() == 0) { AppUser.Remove(groupLocal); }
            if (groupTemp != null && groupTemp.Contacts.Count() == 0) { AppUser.Remove(groupTemp); }
        }

        #endregion

        #endregion
    }
}
