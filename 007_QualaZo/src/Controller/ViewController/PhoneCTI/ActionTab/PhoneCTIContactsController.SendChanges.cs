/*
 * Turns address-book edits into change rows for the server and routes events from the contacts
 * view to application commands. SetFavourite and SendChangedItems build Row objects of type
 * Update, AddField or DelField and send each one through an ISendChangeCmd. Results and timeouts
 * of those commands go to SendChange_OnResult and SendChange_OnTimeOut. The remaining handlers
 * turn view events into HandleCmd, EditModeCmd and ServiceSelectedCmd calls, or pass them to
 * DeleteContactOrGroup and EditContactOrGroup. Shared state includes the control cast to
 * ContactsControl for its full-sync flag, IsConnectedToServer, the stored AppUser contacts and
 * groups used as the comparison baseline, and the NumOfAccessWarn counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using Galrolia.Localization;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;

using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Controller.ViewController.Dialogs;
using System.Collections.ObjectModel;
using System.Windows;

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab 
{
    partial class PhoneCTIContactsController : WpfGuiController, IBookBoardControllerPhone, IContactsControllerPhone, IKeyPressObserver 
    {
        /// <summary>
        /// Sends one Update row for each item whose favourite flag differs from the requested
        /// value. Items that are neither Contact nor Group are ignored. Nothing is sent while a
        /// full sync runs or while the server is not connected; a warning is shown instead.
        /// </summary>
        public void SetFavourite(List<Object> list, bool isFavourite)
        {
            if (!((control as ContactsControl).FullSyncInProgress) )
            {
                if (IsConnectedToServer)
                {
                    ISendChangeCmd cmd = null;

                    // All items share one command object, and its result and timeout handlers are
                    // attached once, so every Execute below reports through the same two handlers.
                    cmd = cFactory.Ctip2ControllerCommandsFactory.GetSendChangeReqCmd();
                    cmd.OnResult += new EventHandler<DataEventMultiArgs<ISendChangeCmd, ICmdResult>>(SendChange_OnResult);
                    cmd.OnTimeOut += new EventHandler<DataEventArgs<ISendChangeCmd>>(SendChange_OnTimeOut);

                    // Items already in the requested state are filtered out. For example, with
                    // three contacts of which one is already a favourite and isFavourite true,
                    // only two rows are sent.
                    var contacts = (from o in list
                                  where o is Contact
                                  select o as Contact).Where(c => c.SyncFavorite != isFavourite).ToList();

                    var groups = (from o in list
                                  where o is Group
                                  select o as Group).Where(g => g.SyncFavorite != isFavourite).ToList();

                    groups.ForEach(delegate(Group _g)
                    {
                        // The group row carries the group's full data, not only the flag: the name
                        // comes from Comment, and Private and Department are copied unchanged.
                        Row _row = new Row() { RowType = ETypeOfRow.Update, SyncType = ETypeOfSync.Book };

                        _row.Group = new RowGroup()
                            {
                                GroupId = (UInt16)_g.Id,
                                Name    = _g.Comment,
                                Favourite = isFavourite,
                                Private = _g.Private,
                                Department = _g.Department
                            };
                        // ChangeRow is replaced before each Execute, so at the moment of each call
                        // the parameter holds only the current item's row.
                        cmd.Param.ChangeRow = _row;

                        cmd.Execute();
                    });

                    contacts.ForEach(delegate(Contact _c)
                    {
                        // The array is indexed by Row.ERows, but only the CONTACT slot is filled
                        // and sent.
                        Row[] _rows = new Row[2];

                        _rows[(int)Row.ERows.CONTACT] = new Row()
                            {
                                RowType = ETypeOfRow.Update,
                                SyncType = ETypeOfSync.Book
                            };
                        // A negative contact Id is sent as 0, so Id -1 becomes ContactId 0. An
                        // empty or null IdInPBX gives a null IdExtNo; any other value goes through
                        // Convert.ToUInt16, which throws FormatException on non-numeric text and
                        // OverflowException outside 0..65535. GroupId is left null.
                        _rows[(int)Row.ERows.CONTACT].Contact = new RowContact
                            {
                                ContactId = (UInt16)(_c.Id < 0 ? 0 : _c.Id),
                                ExtNo = _c.Number,
                                Name = _c.Comment,
                                Type = (ContactType)_c.Type,
                                Private = _c.Private,
                                Favourite = isFavourite,
                                Info = _c.Info,
                                IM = _c.IM,
                                DefaultPhoneId = _c.DefaultPhoneId,
                                IdExtNo = string.IsNullOrEmpty(_c.IdInPBX) ? (UInt16?)null : Convert.ToUInt16(_c.IdInPBX),
                                GroupId = null,
                            };

                        cmd.Param.ChangeRow = _rows[(int)Row.ERows.CONTACT];

                        cmd.Execute();
                    });
                }
                else
                {
                    // Without a server connection no row is built and only the warning is shown.
                    NotConnectedWarning();
                }
            }
            else
            {
                // This branch is reached when the view reports a running full sync.
                FullSyncWarning();
            }
        }

        /// <summary>
        /// Data1 is the clicked item and Data2 the requested favourite state. Removing a favourite
        /// (false) needs a Yes/No confirmation for a Contact or a Group. Adding a favourite is sent
        /// at once. With Data2 false and an item of any other type, nothing happens.
        /// </summary>
        private void control_OnSetFavoriteEvent(object sender, DataEventMultiArgs<object, bool, bool> e)
        {
            if (e.Data2 == false)
            {
                if (e.Data1 is Contact)
                {
                    IDialogControl dlgCtrl = cFactory.GuiDialog.GetDialogControl();

                    dlgCtrl.Type = DialogType.DIALOG_YESNO;
                    dlgCtrl.Icon = DialogIcon.ICON_WARNING;

                    // A Yes answer returns true and sends the removal. The same dialog text
                    // pattern is used for groups below.
                    bool dlgResult = dlgCtrl.ShowModal(I18N._("Do you really want to remove this contact from favorites?"), String.Empty);

                    if (dlgResult)
                    {
                        SetFavourite(new List<object>() { e.Data1 },e.Data2);
                    }
                    else
                    {
                        // Declining sends no change and refreshes the contacts list instead.
                        RefreshContactsList();
                    }
                }
                else if (e.Data1 is Group)
                {
                    IDialogControl dlgCtrl = cFactory.GuiDialog.GetDialogControl();

                    dlgCtrl.Type = DialogType.DIALOG_YESNO;
                    dlgCtrl.Icon = DialogIcon.ICON_WARNING;

                    bool dlgResult = dlgCtrl.ShowModal(I18N._("Do you really want to remove this group from favorites?"), String.Empty);

                    if (dlgResult)
                    {

                        SetFavourite(new List<object>() { e.Data1 }, e.Data2);
                    }
                    else
                    {
                        RefreshContactsList();
                    }
                }
            }
            else
            {
                // Marking an item as favourite needs no confirmation, whatever its type.
                SetFavourite(new List<object>() { e.Data1 }, e.Data2);
            }
        }

        /// <summary>
        /// Asks the application command layer to save the contacts, using the SaveContacts update
        /// type.
        /// </summary>
        private void UpdateDatabase()
        {
            UpdateDatabaseCmd updateDbContactCmd = cFactory.AppCommandFactory.GetUpdateDatabaseCmd();
            updateDbContactCmd.Param = UpdateDatabaseCmd.EDataBaseUpdateType.SaveContacts;
            updateDbContactCmd.Execute();
        }

        /// <summary>
        /// Builds a HandleCmd for the item in Data1, a Contact or a Group, and the channel in
        /// Data2. ClearSearchCriteria follows the ClearFilters setting.
        /// </summary>
        public void control_OnContactWith(object sender, DataEventMultiArgs<object, object> e)
        {
            HandleCmd hcmd = cFactory.AppCommandFactory.GetHandleCmd();
            Phone _phone = e.Data2 as Phone;
            PhoneItem _phoneitem = e.Data2 as PhoneItem;

            // Phone receives Data2 whatever its type. The two casts above are used only to choose
            // the request type.
            hcmd.Phone = e.Data2;
            if (e.Data1 is Group)
            {
                hcmd.Group = e.Data1 as Group;
            }

            if (e.Data1 is Contact)
            {
                hcmd.Contact = e.Data1 as Contact;
            }

            hcmd.IsSelected = true;
            hcmd.ClearSearchCriteria = GalroliaSettings.Default.ClearFilters;

            // The request opens a dial window if Data2 is a Phone, or a PhoneItem of type Landline
            // or Mobile. Any other PhoneItem type, or any other object, opens a message window
            // instead. For example, a PhoneItem whose type is neither Landline nor Mobile gives
            // MsgWndTypeMsg.
            hcmd.RequestType = (_phone != null || (_phoneitem != null && (_phoneitem.PhoneType == ContactPhoneType.Landline || _phoneitem.PhoneType == ContactPhoneType.Mobile))) ? EMsgWndRequestType.MsgWndTypeDial : EMsgWndRequestType.MsgWndTypeMsg;

            hcmd.Execute();
        }

        /// <summary>
        /// Same as control_OnContactWith, except that search criteria are always cleared instead of
        /// following the setting.
        /// </summary>
        public void control_OnContactWithHistory(object sender, DataEventMultiArgs<object, object> e)
        {
            HandleCmd hcmd = cFactory.AppCommandFactory.GetHandleCmd();

            Phone _phone = e.Data2 as Phone;
            PhoneItem _phoneitem = e.Data2 as PhoneItem;

            hcmd.Phone = e.Data2;
            if (e.Data1 is Group)
            {
                hcmd.Group = e.Data1 as Group;
            }

            if (e.Data1 is Contact)
            {
                hcmd.Contact = e.Data1 as Contact;
            }

            hcmd.IsSelected = true;
            hcmd.ClearSearchCriteria = true;

            hcmd.RequestType = (_phone != null || (_phoneitem != null && (_phoneitem.PhoneType == ContactPhoneType.Landline || _phoneitem.PhoneType == ContactPhoneType.Mobile))) ? EMsgWndRequestType.MsgWndTypeDial : EMsgWndRequestType.MsgWndTypeMsg;

            hcmd.Execute();
        }

        /// <summary>
        /// Passes the ContactCallOrder chosen in the view on to the phone-state command.
        /// </summary>
        private void control_OnServiceSelected(object sender, DataEventArgs<ContactCallOrder> e)
        {
            ServiceSelectedCmd cmd = cFactory.PhoneStateCtrlCmdsFactory.GetServiceSelectedCmd();
            cmd.Selected = e.Data;
            cmd.Execute();
        }

        /// <summary>
        /// EDIT enters edit mode and NORMAL leaves it. Any other EAppMode throws, so a new mode
        /// needs its own case here.
        /// </summary>
        private void control_OnEnterNewAppModeEvent(object sender, DataEventArgs<AppModeArgs> e)
        {
            switch (e.Data.EAppMode)
            {
                case EAppMode.EDIT:
                    EditModeCmd cmdEnter = cFactory.PhoneStateCtrlCmdsFactory.GetEditModeCmd();
                    cmdEnter.EnterEdit = true;
                    cmdEnter.Execute();
                    break;

                case EAppMode.NORMAL:
                    EditModeCmd cmdExit = cFactory.PhoneStateCtrlCmdsFactory.GetEditModeCmd();
                    cmdExit.EnterEdit = false;
                    cmdExit.Execute();
                    break;

                default:
                    throw new Exception("Unserved change mode rqst");
            }
        }

        private void control_OnCreateConferenceEvent(object sender, DataEventArgs<Group> e)
        {
        }

        /// <summary>
        /// The single group is wrapped in a list because DeleteContactOrGroup takes a mixed list of
        /// items.
        /// </summary>
        private void control_OnRemoveGroupEvent(object sender, DataEventArgs<Group> e)
        {
            DeleteContactOrGroup(new List<Object>() { (Object)e.Data});
        }

        private void control_OnRemoveContactEvent(object sender, DataEventArgs<Contact> e)
        {
            DeleteContactOrGroup(new List<Object>() { e.Data });
        }

        /// <summary>
        /// Both edit handlers pass false. For contacts, only Data1 is used; the group and
        /// group-collection arguments are not passed on.
        /// </summary>
        private void control_OnEditGroupEvent(object sender, DataEventArgs<Group> e)
        {
            EditContactOrGroup(e.Data, false);

        }

        private void control_OnEditContactEvent(object sender, DataEventMultiArgs<Contact, Group, ObservableCollection<Group>> e)
        {
            EditContactOrGroup(e.Data1, false);
        }

        /// <summary>
        /// Compares each item with the stored AppUser entry of the same Id and sends only the
        /// differences. changeReq carries Update rows for groups and contacts, changeReqAddFields
        /// carries AddField rows for new phones and groups, and changeReqDeletePhone carries
        /// DelField rows for removed ones. For each contact they are sent in that order: AddField,
        /// then DelField, then Update. Each Execute increments NumOfAccessWarn by one. An item with
        /// no stored match sends nothing.
        /// </summary>
        public void SendChangedItems(List<Object> items)
        {
            ISendChangeCmd changeReqDeletePhone = cFactory.Ctip2ControllerCommandsFactory.GetSendChangeReqCmd() as ISendChangeCmd;
            ISendChangeCmd changeReqAddFields = cFactory.Ctip2ControllerCommandsFactory.GetSendChangeReqCmd() as ISendChangeCmd;
            ISendChangeCmd changeReq = cFactory.Ctip2ControllerCommandsFactory.GetSendChangeReqCmd() as ISendChangeCmd;
            changeReq.OnResult += new EventHandler<DataEventMultiArgs<ISendChangeCmd, ICmdResult>>(SendChange_OnResult);
            changeReq.OnTimeOut += new EventHandler<DataEventArgs<ISendChangeCmd>>(SendChange_OnTimeOut);
            
            changeReqAddFields.OnResult += new EventHandler<DataEventMultiArgs<ISendChangeCmd, ICmdResult>>(SendChange_OnResult);
            changeReqAddFields.OnTimeOut += new EventHandler<DataEventArgs<ISendChangeCmd>>(SendChange_OnTimeOut);
                    
            changeReqDeletePhone.OnResult += new EventHandler<DataEventMultiArgs<ISendChangeCmd, ICmdResult>>(SendChange_OnResult);
            changeReqDeletePhone.OnTimeOut += new EventHandler<DataEventArgs<ISendChangeCmd>>(SendChange_OnTimeOut);
                    

            // These hold the current item; they are reassigned on each pass through the loop.
            Contact contact = null;
                    Group currGroup = null;
                    foreach (var item in items)
                    {
                        if (item is Group)
                        {
                            currGroup = item as Group;
                            // The sync and connection checks run once for each group item, so a
                            // list with several groups shows one warning per group.
                            if (!((control as ContactsControl).FullSyncInProgress))
                            {
                                if (IsConnectedToServer)
                                {
                                    if (currGroup != null)
                                    {
                                        Row _changedRow = new Row() 
                                            { 
                                                RowType = ETypeOfRow.Update,
                                                SyncType = ETypeOfSync.Book
                                            };
                                        // A RowGroup is created only if Comment, favourite,
                                        // Private or Department differs from the stored group.
                                        // Then only the fields that differ are set. For example,
                                        // if only Department changed, the row carries GroupId and
                                        // Department and leaves Name, Favourite and Private unset.
                                        bool changeFound = false;
                                        foreach (Group _g in AppUser.Groups.Where(_grp => _grp.Id == currGroup.Id))
                                        {
                                            if (currGroup.Comment != _g.Comment || currGroup.SyncFavorite != _g.IsFavourite || currGroup.Private != _g.Private || currGroup.Department != _g.Department)
                                            {
                                                changeFound = true;
                                                // The four checks below can only be true when this
                                                // branch has run, so _changedRow.Group is never null
                                                // when they write to it.
                                                _changedRow.Group = new RowGroup() { GroupId = (uint)currGroup.Id };
                                            }

                                            if (currGroup.Comment != _g.Comment)
                                            {
                                                _changedRow.Group.Name = currGroup.Comment;
                                            }

                                            if (currGroup.SyncFavorite != _g.IsFavourite)
                                            {
                                                _changedRow.Group.Favourite = currGroup.SyncFavorite;
                                            }

                                            if (currGroup.Private != _g.Private)
                                            {
                                                _changedRow.Group.Private = currGroup.Private;
                                            }

                                            if (currGroup.Department != _g.Department)
                                            {
                                                _changedRow.Group.Department = currGroup.Department;
                                            }
                                        }

                                        // An Update row is sent only when at least one group field
                                        // differs.
                                        if (changeFound)
                                        {
                                            ++NumOfAccessWarn;
                                            changeReq.Param.ChangeRow = _changedRow;
                                            changeReq.Execute();
                                        }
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
                        else if (item is Contact)
                        {
                            contact = item as Contact;

                            if (contact != null)
                            {
                                // The stored contact with the same Id is the baseline for all
                                // three kinds of row.
                                foreach (var contactDB in AppUser.Contacts.Where(g => g.Id == contact.Id))
                                {
                                    // This row becomes the Update row for scalar fields and edited
                                    // phones. It starts with only ContactId, and its RowType and
                                    // SyncType are set just before sending. The AddField and
                                    // DelField rows take their Contact from Clone() of it, here
                                    // and below, before any changed field is written into it, so
                                    // they carry the ContactId plus only their own phones and
                                    // groups.
                                    Row _rowRemovePhone = new Row();
                                    _rowRemovePhone.Contact = new RowContact() { ContactId = (uint)contactDB.Id };

                                    // new phones and groups ---------------- "ADD_FIELD" ---------------------------
                                    Row _rowAddFields = new Row() { RowType = ETypeOfRow.AddField, SyncType = ETypeOfSync.Book };
                                    _rowAddFields.Contact = _rowRemovePhone.Contact.Clone();

                                    bool contChanged = false;
                                    // Phones with no Id are not yet known on the server. Each is
                                    // added without an id, with its comment type worked out by
                                    // TranslateCmtType. For example, two new phones give one
                                    // AddField row that lists both.
                                    foreach (Phone _p in contact.Phones.Where(i => !i.Id.HasValue))
                                    {
                                        _rowAddFields.Contact.AddPhone(null, _p.MobilePhone, _p.CLIR, _p.Number, TranslateCmtType(_p.Comment), _p.Comment, _p.ServiceId, _p.Default);
                                        contChanged = true;                                        
                                    }

                                    // Groups with a negative Id are skipped. A group whose Id is
                                    // not among the stored contact's groups is added by Id.
                                    foreach (Group grp in contact.Groups)
                                    {
                                        if (grp.Id < 0) continue;
                                        bool service_exists = false;
                                        foreach (Group dbgroup in contactDB.Groups.Where(gro => gro.Id == grp.Id))
                                        {
                                            service_exists = true;
                                            break;
                                        }

                                        if (!service_exists)
                                        {
                                            _rowAddFields.Contact.AddGroup((uint)grp.Id);
                                            contChanged = true;                                            
                                        }
                                    }

                                    // The AddField row is sent only if at least one phone or group
                                    // was added.
                                    if (contChanged)
                                    {
                                        ++NumOfAccessWarn;
                                        changeReqAddFields.Param.ChangeRow = _rowAddFields;
                                        changeReqAddFields.Execute();
                                    }
                                    // ------------ "DEL_FIELD"--------------------------
                                    Row _rowDelField = new Row() { RowType = ETypeOfRow.DelField, SyncType = ETypeOfSync.Book };
                                    _rowDelField.Contact = _rowRemovePhone.Contact.Clone();

                                    contChanged = false;
                                    // A stored phone whose Id no longer appears in the edited
                                    // contact is deleted by Id alone, with all other arguments
                                    // null. A stored phone with a null Id is never deleted.
                                    foreach (Phone _p in contactDB.Phones)
                                    {
                                        Phone service = null;
                                        bool service_exists = false;
                                        foreach (Phone phon in contact.Phones.Where(ph => ph.Id == _p.Id))
                                        {
                                            service = phon;
                                            service_exists = true;
                                            break;
                                        }

                                        if (!service_exists && _p.Id != null)
                                        {
                                            _rowDelField.Contact.AddPhone((uint)_p.Id, null, null, null, null, null, null, null);
                                            contChanged = true;                                          
                                        }
                                    }
                                    // The same rule applies to groups: a non-negative stored group
                                    // missing from the edited contact is removed.
                                    foreach (Group grp in contactDB.Groups)
                                    {
                                        if (grp.Id < 0) continue;
                                        Group service = null;
                                        bool service_exists = false;

                                        foreach (Group gr in contact.Groups.Where(gro => gro.Id == grp.Id))
                                        {
                                            service = gr;
                                            service_exists = true;
                                            break;
                                        }

                                        if (!service_exists)
                                        {
                                            _rowDelField.Contact.AddGroup((uint)grp.Id);
                                            contChanged = true;                                            
                                        }
                                    }

                                    // The DelField row is sent only if at least one phone or group
                                    // was removed.
                                    if (contChanged)
                                    {
                                        ++NumOfAccessWarn;
                                        changeReqDeletePhone.Param.ChangeRow = _rowDelField;
                                        changeReqDeletePhone.Execute();
                                    }


                                    // --------- "ADD, UPDATE, DEL" ------------
                                    bool anyChange = false;
                                    // Any differing scalar field marks the contact as changed. The
                                    // favourite state compares the stored IsFavourite with the
                                    // edited SyncFavorite.
                                    if (contactDB.Number != contact.Number ||
                                        contactDB.Private != contact.Private ||
                                        contactDB.Type != contact.Type ||
                                        contactDB.Info != contact.Info ||
                                        contactDB.IM != contact.IM ||
                                        contactDB.Comment != contact.Comment ||
                                        contactDB.IdInPBX != contact.IdInPBX ||
                                        contactDB.DefaultPhoneId != contact.DefaultPhoneId ||
                                        contactDB.IsFavourite != contact.SyncFavorite)
                                    { 
                                        anyChange = true;
                                    }

                                    // Each field is written only when it differs, so the Update
                                    // row carries just the changed values and leaves the others
                                    // unset.
                                    if (contactDB.Comment != contact.Comment)
                                    {
                                        _rowRemovePhone.Contact.Name = contact.Comment;
                                    }

                                    if (contactDB.Info != contact.Info)
                                    {
                                        _rowRemovePhone.Contact.Info = contact.Info;
                                    }

                                    if (contactDB.IM != contact.IM)
                                    {
                                        _rowRemovePhone.Contact.IM = contact.IM;
                                    }

                                    if (contactDB.Number != contact.Number)
                                    {
                                        _rowRemovePhone.Contact.ExtNo = contact.Number;
                                    }

                                    if (contactDB.IdInPBX != contact.IdInPBX)
                                    {
                                        // This IdInPBX conversion follows the same rules as in
                                        // SetFavourite: empty or null gives null, and non-numeric
                                        // or out-of-range text throws.
                                        _rowRemovePhone.Contact.IdExtNo = string.IsNullOrEmpty(contact.IdInPBX) ? (UInt16?)null : Convert.ToUInt16(contact.IdInPBX);
                                    }

                                    if (contactDB.Private != contact.Private)
                                    {
                                        _rowRemovePhone.Contact.Private = contact.Private;
                                    }

                                    if (contactDB.Type != contact.Type)
                                    {
                                        // The contact type goes through Convert.ToInt16 before the
                                        // cast to ContactType.
                                        _rowRemovePhone.Contact.Type = (ContactType)Convert.ToInt16(contact.Type);
                                    }

                                    if (contactDB.IsFavourite != contact.SyncFavorite)
                                    {
                                        _rowRemovePhone.Contact.Favourite = contact.SyncFavorite;
                                    }

                                    if (contactDB.DefaultPhoneId != contact.DefaultPhoneId)
                                    {
                                        _rowRemovePhone.Contact.DefaultPhoneId = contact.DefaultPhoneId;
                                    }

                                    // Phones present in both versions are matched by Id. A
                                    // RowPhone is built only when Number, Comment or ServiceId
                                    // differs and the edited phone has an Id, and only the
                                    // differing parts are copied. A changed Comment also sets
                                    // CmtType through TranslateCmtType.
                                    foreach (Phone _contactPhone in contactDB.Phones)
                                    {
                                        foreach (Phone _p in contact.Phones.Where(i => i.Id == _contactPhone.Id))
                                        {
                                            RowPhone _tmpRP = null;
                                            if (_contactPhone.Number != _p.Number || _contactPhone.Comment != _p.Comment || _contactPhone.ServiceId != _p.ServiceId)
                                            {
                                                if (_p.Id != null)
                                                {
                                                    anyChange = true;
                                                    _tmpRP = new RowPhone() { PhoneId = (uint)_p.Id };
                                                }
                                            }

                                            if (_contactPhone.Number != _p.Number && _tmpRP != null)
                                            {
                                                _tmpRP.Number = _p.Number;
                                            }

                                            if (_contactPhone.Comment != _p.Comment && _tmpRP != null)
                                            {
                                                _tmpRP.Comment = _p.Comment;
                                                _tmpRP.CmtType = TranslateCmtType(_p.Comment);
                                            }

                                            if (_contactPhone.ServiceId != _p.ServiceId && _tmpRP != null)
                                            {
                                                _tmpRP.ServiceId = _p.ServiceId;
                                            }

                                            // Building _tmpRP always sets anyChange, so this
                                            // condition reduces to _tmpRP being non-null.
                                            // MobilePhone, CLIR and DefaultNo are never assigned
                                            // above, so they are passed with RowPhone's default
                                            // values.
                                            if (anyChange && _tmpRP != null)
                                            {
                                                _rowRemovePhone.Contact.AddPhone(_tmpRP.PhoneId, _tmpRP.MobilePhone, _tmpRP.CLIR, _tmpRP.Number, _tmpRP.CmtType, _tmpRP.Comment, _tmpRP.ServiceId, _tmpRP.DefaultNo);
                                            }
                                        }
                                    }

                                    // The Update row is sent if any scalar field or any matched
                                    // phone changed. RowType and SyncType are set here because the
                                    // row was created without them.
                                    if (anyChange)
                                    {
                                        _rowRemovePhone.RowType = ETypeOfRow.Update;
                                        _rowRemovePhone.SyncType = ETypeOfSync.Book;
                                        ++NumOfAccessWarn;
                                        changeReq.Param.ChangeRow = _rowRemovePhone;
                                        changeReq.Execute();
                                    }
                                }
                            }
                        }
                    }
                }
            }

    }
