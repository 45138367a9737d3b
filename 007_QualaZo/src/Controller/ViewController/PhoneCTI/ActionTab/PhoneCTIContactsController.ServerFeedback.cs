/*
 * Applies the server's contact-book sync results to AppUser's contacts and groups, drives
 * follow-up Book sync requests when the server reports changes, and sends newly created groups to
 * the server. While IsSynchronizing is set, each feedback batch builds new Contact and Group
 * objects; after that, each row goes to UpdateItem, which edits only items that already match it.
 * ProtocolCtip2_OnMarkerRecordBook and CheckReqQueue share ChangeReqSent, so change notices that
 * arrive while a request is out collapse into one follow-up request sent with AppUser.Marker.
 * Results of sent changes show warning or success dialogs, and the NumOfAccessWarn counter decides
 * whether a warning appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Galrolia.Localization;
using QualaZo.Model.ModelApi.Communication;
using SeldaRix.Data;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Collections;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using log4net;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using System.Data;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.XMPPControllerCommands;


namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
    partial class PhoneCTIContactsController : WpfGuiController, IBookBoardControllerPhone, IBookBoardController, IBookBoardControllerElement, IContactsControllerPhone, IContactsController, IUIController, IContactsControllerElement, QualaZo.Controller.ViewController.Commands.IKeyPressObserver
    {
        /// <summary>
        /// Applies one incremental row to every existing contact or group it matches. Fields are
        /// copied only when the row carries them, so a null field leaves the current value alone. A
        /// row that matches nothing changes nothing, because this method never adds items.
        /// </summary>
        private void UpdateItem(QualaZo.Model.Communication.Protocols.Ctip2.Row item)
        {
            // Set when the row carries an IdExtNo; it makes the contact go through
            // AddPhoneContactCmd once its fields are updated.
            bool e_phoneNumber;
            ObservableCollection<Communicator> nowaKolekcja;
            Communicator c;
            Communicator comm;
            bool xmppPresence, xmppCommunicatorOnline;
            QualaZo.Controller.Model.XMPPControllerCommands.XMPPCheckPresenceCmd cmd;

            if (item.ContactOrGroup == EContactOrGroupRow.ItsAContact)
            {
                // A contact matches on extension number, PBX id or IM address that the row carries,
                // so one row may update several contacts.
                IEnumerable<Contact> result = from p in AppUser.Contacts
                                              where (!String.IsNullOrEmpty(item.Contact.ExtNo) && p.Number == item.Contact.ExtNo) || (item.Contact.IdExtNo.HasValue && p.IdInPBX == item.Contact.IdExtNo.Value.ToString()) || (!String.IsNullOrEmpty(item.Contact.IM) && p.IM == item.Contact.IM)
                                              select p;
                // Each matched contact gets the same updates, so one row with both an extension
                // and an IM address can change two different contacts.
                foreach (Contact contact in result)
                {
                    // Reset for each contact, so the AddPhoneContactCmd decision depends only on
                    // the current row.
                    e_phoneNumber = false;
                    if (item.Contact.Name != null)
                    {
                        contact.Comment = item.Contact.Name;
                        // When the row describes the logged-in user's own extension, the user's
                        // display name follows the renamed contact.
                        if (item.Contact.IdExtNo != null && item.Contact.IdExtNo == AppUser.Id)
                        {
                            AppUser.Comment = item.Contact.Name;
                        }
                    }
                    nowaKolekcja = new ObservableCollection<Communicator>();
                    if (!String.IsNullOrEmpty(item.Contact.ExtNo))
                        nowaKolekcja.Add(new Communicator() {Name = "PhoneCTI: " + item.Contact.ExtNo, Typ = CommunicatorType.Phone, CanSeeStatus = true});
                    if (!String.IsNullOrEmpty(item.Contact.IM))
                        nowaKolekcja.Add(new Communicator() { Name = I18N._("Outer")+": " + item.Contact.IM, Typ = CommunicatorType.IM});
                    // A null ExtNo leaves the phone communicator untouched, while an empty string
                    // clears the number and removes the phone communicator further down.
                    if (item.Contact.ExtNo != null)
                    {
                        contact.Number = item.Contact.ExtNo;                        
                        if (!String.IsNullOrEmpty(item.Contact.ExtNo))
                        {
                            if (contact.Communicators != null && contact.Communicators.Count > 0)
                            {
                                // Only the first Phone-type communicator is renamed; any later
                                // ones keep their old names.
                                c = contact.Communicators.Where(p => p.Typ == CommunicatorType.Phone).FirstOrDefault<Communicator>();
                                // When no phone communicator exists, one is inserted at index 0 to
                                // keep it first. It counts as online only when AppState is
                                // "AVAILABLE" or "BRB".
                                if (c != null)
                                    c.Name = "PhoneCTI: " + item.Contact.ExtNo;
                                else
                                    contact.Communicators.Insert(0, new Communicator() { Name = "PhoneCTI: " + item.Contact.ExtNo, Typ = CommunicatorType.Phone, CanSeeStatus = true, IsOnline = (contact.AppState == "AVAILABLE" || contact.AppState == "BRB") ? true : false });
                            }
                            else
                            {
                                // A contact with no communicator list gets a new list that holds
                                // only the phone communicator.
                                contact.Communicators = new ObservableCollection<Communicator>();
                                contact.Communicators.Add(new Communicator() { Name = "PhoneCTI: " + item.Contact.ExtNo, Typ = CommunicatorType.Phone, CanSeeStatus = true, IsOnline = (contact.AppState == "AVAILABLE" || contact.AppState == "BRB") ? true : false });
                            }
                        }
                        else
                        {
                            // An empty ExtNo removes the first phone communicator, if there is
                            // one.
                            if (contact.Communicators != null && contact.Communicators.Count > 0)
                            {
                                c = contact.Communicators.Where(p => p.Typ == CommunicatorType.Phone).FirstOrDefault<Communicator>();
                                if (c!=null)
                                {
                                    contact.Communicators.Remove(c);
                                }
                            }
                        }
                    }

                    // Storing IdInPBX as a string lets it match the IdInPBX comparison in the
                    // query above on later rows.
                    if (item.Contact.IdExtNo != null)
                    {
                        contact.IdInPBX = item.Contact.IdExtNo.ToString();
                        e_phoneNumber = true;
                    }

                    // The ternary maps a false or null Favourite to false and true to true, so the
                    // row's value is copied as a plain bool.
                    if (item.Contact.Favourite != null)
                        contact.IsFavourite = ((item.Contact.Favourite == null || item.Contact.Favourite == false) ? false : item.Contact.Favourite.Value);
                    if (item.Contact.Info != null)
                        contact.Info = item.Contact.Info;

                    // A null IM leaves IM, IMState and the IM communicator as they are; an empty
                    // IM clears all three in the else branch below.
                    if (item.Contact.IM != null)
                    {
                        if (item.Contact.IM.Length > 0)
                        {
                            contact.IM = item.Contact.IM;
                            xmppPresence = false;
                            xmppCommunicatorOnline = false;
                            // The XMPP presence check runs synchronously: isPresence is read right
                            // after Execute returns and decides IMState and the communicator
                            // flags.
                            cmd = cFactory.XMPPControllerCommandsFactory.GetXMPPCheckPresenceCmd();
                            cmd.XMPPUserName = contact.IM;
                            cmd.Execute();
                            // isPresence has three outcomes: true gives "available" and an online
                            // communicator, false gives "unavailable" with status visible but
                            // offline, and any other value gives "unsubscribed" with both flags
                            // false.
                            if (cmd.isPresence == true)
                            {
                                contact.IMState = "available";
                                xmppCommunicatorOnline = true;
                                xmppPresence = true;
                            }
                            else if (cmd.isPresence == false)
                            {
                                contact.IMState = "unavailable";
                                xmppPresence = true;
                            }
                            else
                            {
                                contact.IMState = "unsubscribed";
                            }

                            if (item.Contact.IM.Length > 0)
                            {
                                if (contact.Communicators != null && contact.Communicators.Count > 0)
                                {
                                    // An existing IM communicator is renamed with the "XMPP: "
                                    // prefix and gets the new flags; a missing one is added at the
                                    // end with the localized "Outer" prefix.
                                    comm = contact.Communicators.Where(p => p.Typ == CommunicatorType.IM).FirstOrDefault<Communicator>();
                                    if (comm != null)
                                    {
                                        comm.Name = "XMPP: " + item.Contact.IM;
                                        comm.CanSeeStatus = xmppPresence;
                                        comm.IsOnline = xmppCommunicatorOnline;
                                    }
                                    else
                                        contact.Communicators.Add(new Communicator() { Name = I18N._("Outer") + ": " + item.Contact.IM, Typ = CommunicatorType.IM, CanSeeStatus = xmppPresence, IsOnline = xmppCommunicatorOnline });
                                }
                                else
                                {
                                    // With no communicator list, a new one is created that holds
                                    // only the IM communicator.
                                    contact.Communicators = new ObservableCollection<Communicator>();
                                    contact.Communicators.Add(new Communicator() { Name = I18N._("Outer") + ": " + item.Contact.IM, Typ = CommunicatorType.IM, CanSeeStatus = xmppPresence, IsOnline = xmppCommunicatorOnline });
                                }
                            }
                            else
                            {
                                contact.IM = null;
                                contact.IMState = null;
                                if (contact.Communicators != null && contact.Communicators.Count > 0)
                                {
                                    comm = contact.Communicators.Where(p => p.Typ == CommunicatorType.IM).FirstOrDefault<Communicator>();
                                    if (comm != null)
                                    {
                                        contact.Communicators.Remove(comm);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An empty IM string clears the address and its state and removes the
                            // first IM communicator.
                            contact.IM = null;
                            contact.IMState = null;
                            if (contact.Communicators != null && contact.Communicators.Count > 0)
                            {
                                comm = contact.Communicators.Where(p => p.Typ == CommunicatorType.IM).FirstOrDefault<Communicator>();
                                if (comm != null)
                                {
                                    contact.Communicators.Remove(comm);
                                }
                            }
                        }

                    }

                    if (item.Contact.Private != null)
                        contact.Private = ((item.Contact.Private == null || item.Contact.Private == false) ? false : item.Contact.Private.Value);
                    // Type is converted to a 16-bit integer first and then cast to TypeOfContact,
                    // so the enum value comes straight from the row's number.
                    if (item.Contact.Type != null)
                        contact.Type = (TypeOfContact)Convert.ToInt16(item.Contact.Type);
                    if (item.Contact.DefaultPhoneId != null)
                        contact.DefaultPhoneId = item.Contact.DefaultPhoneId;
                    // Phones are only updated, never added: each row phone changes the contact's
                    // phones that have the same ServiceId, and a row phone with no such match is
                    // ignored.
                    if (item.Contact.Phone != null && item.Contact.Phone.Count > 0)
                    {
                        foreach (RowPhone ph in item.Contact.Phone)
                        {
                            foreach (Phone phone in contact.Phones.Where(p => p.ServiceId == ph.ServiceId))
                            {
                                if (ph.Number != null)
                                    phone.Number = ph.Number;
                                
                                if (ph.ServiceId != null)
                                    phone.ServiceId = ph.ServiceId;
                                if (ph.Comment != null)
                                    phone.Comment = ph.Comment;
                                // CmtType is stored as its string form in the Phone model.
                                if (ph.CmtType != null)
                                    phone.CmtType = ph.CmtType != null ? ph.CmtType.ToString() : String.Empty;
                                if (ph.DefaultNo != null)
                                    phone.Default = ((ph.DefaultNo == null || ph.DefaultNo == false) ? false : ph.DefaultNo.Value);
                                if (ph.MobilePhone != null)
                                    phone.MobilePhone = ((ph.MobilePhone == null || ph.MobilePhone == false) ? false : ph.MobilePhone.Value);
                                if (ph.CLIR != null)
                                    phone.CLIR = ((ph.CLIR == null || ph.CLIR == false) ? false : ph.CLIR.Value);
                            }
                        }
                    }

                    // Called for every matched contact after all its fields are updated.
                    AddToBogusGroup(contact);

                    // Only rows that carry an IdExtNo pass the contact to AddPhoneContactCmd, as a
                    // one-item list.
                    if (e_phoneNumber == true)
                    {
                        QualaZo.Controller.ViewController.Commands.AddPhoneContactCmd cmd1 = cFactory.AppCommandFactory.GetAddPhoneContact();
                        cmd1.ContactButtons = new List<SeldaRix.Data.Contact>() { contact };
                        cmd1.Execute();

                    }
                }
            }
            else if (item.ContactOrGroup == EContactOrGroupRow.ItsAGroup)
            {
                // A group matches by name or by server id, so a row can update a group whose name
                // differs from the row's, as long as the ids are equal.
                IEnumerable<Group> result = from p in AppUser.Groups
                                            where p.Comment == item.Group.Name || p.IdServer == item.Group.GroupId
                                            select p;
                foreach (Group group in result)
                {

                    if (item.Group.Name != null)
                        group.Comment = item.Group.Name;
                    if (item.Group.Favourite != null)
                        group.IsFavourite = ((item.Group.Favourite == null || item.Group.Favourite == false) ? false : item.Group.Favourite.Value);
                    if (item.Group.Private != null)
                        group.Private = ((item.Group.Private == null || item.Group.Private == false) ? false : item.Group.Private.Value);
                    // A non-null Department is cast straight to byte.
                    if (item.Group.Department != null)
                        group.Department = (byte)(item.Group.Department == null ? 0 : (byte)item.Group.Department);

                }
            }
        }

        /// <summary>
        /// Reports whether the contacts control shows a full sync in progress; it reads the flag
        /// from the control, not from this controller.
        /// </summary>
        public bool GetFullSync()
        {
            return (this.control as ContactsControl).FullSyncInProgress;
        }

        /// <summary>
        /// Handles each batch of Book sync rows from the server. During the initial sync it builds
        /// new items, and afterwards it routes rows to UpdateItem.
        /// </summary>
        private void cmd_OnRecordsFeedback(object sender, DataEventArgs<ISyncReqResult> e)
        {
            // Each batch is processed on its own new thread and the handler returns right after
            // Start. This code does not order the threads, so two batches may run at the same
            // time.
            Thread t = new Thread(new ThreadStart(delegate()
            {
                ISyncReqResult re = e.Data as ISyncReqResult;

                // This condition has no braces, so it gates the whole null and exception check
                // below: rows are applied only when there is a result, its code is NO_ERROR or
                // IN_PROGRESS and the sync type is Book or Default. Any other result is dropped
                // without a message.
                if (re != null && (re.ExecutionRes.Code == NACode.NO_ERROR || re.ExecutionRes.Code == NACode.IN_PROGRESS) && (re.SyncType == ETypeOfSync.Book || re.SyncType == ETypeOfSync.Default))

                if (e.Data != null && e.ExceptionOccur == null)
                {
                    // While IsSynchronizing is true, rows are treated as the full book and
                    // appended as new items without checking for duplicates.
                    if (IsSynchronizing)
                    {
                        // IN_PROGRESS means more batches follow. A NO_ERROR batch is the last one,
                        // so the flag is cleared and errorNumberOfSyncRecords is subtracted from
                        // AppUser.Records before this batch's rows are added.
                        if (re.ExecutionRes.Code != NACode.IN_PROGRESS)
                        {
                            IsSynchronizing = false;
                            AppUser.Records -= errorNumberOfSyncRecords;
                        }
                        IEnumerator<Row> enumerator = e.Data.Rows.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            Row item = enumerator.Current;
                            if (item.ContactOrGroup == EContactOrGroupRow.ItsAContact)
                            {
                                try
                                {
                                    // A fresh Contact is built from the row; unlike UpdateItem, no
                                    // matching against existing contacts is done here.
                                    Contact contact = new Contact();
                                    if (item.Contact.Name != null)
                                        contact.Comment = item.Contact.Name;
                                    // CommentUC holds an upper-cased copy of Comment, taken after
                                    // the row's name is set.
                                    contact.CommentUC = contact.Comment.ToUpper();
                                    // As in UpdateItem, the user's own extension row also sets the
                                    // user's display name.
                                    if (item.Contact.IdExtNo != null && item.Contact.IdExtNo == AppUser.Id)
                                    {
                                        AppUser.Comment = item.Contact.Name;
                                    }
                                    ObservableCollection<Communicator> collection = new ObservableCollection<Communicator>();
                                    if (!String.IsNullOrEmpty(item.Contact.ExtNo))
                                        collection.Add(new Communicator() { Name = "PhoneCTI: " + item.Contact.ExtNo, Typ = CommunicatorType.Phone, CanSeeStatus = true });

                                    if (!String.IsNullOrEmpty(item.Contact.IM))
                                        collection.Add(new Communicator() { Name = I18N._("Outer") + ": " + item.Contact.IM, Typ = CommunicatorType.IM });
                                    // A contact whose ExtNo is present but yields no communicators
                                    // is skipped. Example: ExtNo "" with IM null gives an empty
                                    // collection and the continue skips the row, while ExtNo null
                                    // with IM null still adds a contact with no communicators.
                                    if (item.Contact.ExtNo != null)
                                    {
                                        contact.Number = item.Contact.ExtNo;

                                        if (!collection.Any<Communicator>())
                                            continue;
                                    }
                                    // New phone communicators get no IsOnline value here, unlike
                                    // those inserted by UpdateItem.
                                    contact.Communicators = collection;

                                    if (item.Contact.IdExtNo != null)
                                        contact.IdInPBX = item.Contact.IdExtNo.ToString();
                                    if (item.Contact.Favourite != null)
                                        contact.IsFavourite = ((item.Contact.Favourite == null || item.Contact.Favourite == false) ? false : item.Contact.Favourite.Value);
                                    if (item.Contact.Info != null)
                                        contact.Info = item.Contact.Info;

                                    // IM is copied as it stands, including null or empty.
                                    contact.IM = item.Contact.IM;

                                    if (item.Contact.Private != null)
                                        contact.Private = ((item.Contact.Private == null || item.Contact.Private == false) ? false : item.Contact.Private.Value);
                                    if (item.Contact.Type != null)
                                        contact.Type = (TypeOfContact)Convert.ToInt16(item.Contact.Type);
                                    if (item.Contact.DefaultPhoneId != null)
                                        contact.DefaultPhoneId = item.Contact.DefaultPhoneId;
                                    // Phones are built fresh from the row, replacing the contact's
                                    // phone list only when the row has at least one phone.
                                    if (item.Contact.Phone != null && item.Contact.Phone.Count > 0)
                                    {
                                        contact.Phones = new ObservableCollection<Phone>();
                                        foreach (RowPhone ph in item.Contact.Phone)
                                        {
                                            Phone p = new Phone();
                                            if (ph.Number != null)
                                                p.Number = ph.Number;
                                            if (ph.ServiceId != null)
                                                p.ServiceId = ph.ServiceId;
                                            if (ph.Comment != null)
                                                p.Comment = ph.Comment;
                                            if (ph.CmtType != null)
                                                p.CmtType = ph.CmtType != null ? ph.CmtType.ToString() : String.Empty;
                                            if (ph.DefaultNo != null)
                                                p.Default = ((ph.DefaultNo == null || ph.DefaultNo == false) ? false : ph.DefaultNo.Value);
                                            if (ph.MobilePhone != null)
                                                p.MobilePhone = ((ph.MobilePhone == null || ph.MobilePhone == false) ? false : ph.MobilePhone.Value);
                                            if (ph.CLIR != null)
                                                p.CLIR = ((ph.CLIR == null || ph.CLIR == false) ? false : ph.CLIR.Value);
                                            contact.Phones.Add(p);
                                        }
                                    }

                                    // A WpfGuiException thrown while the contact is built or added
                                    // drops that row without a message; other exceptions are not
                                    // caught here.
                                    AppUser.Contacts.Add(contact);
                                }
                                catch (WpfGuiException) { }
                            }
                            else if (item.ContactOrGroup == EContactOrGroupRow.ItsAGroup)
                            {
                                // A group row with no Name keeps the new Group's default Comment.
                                try
                                {
                                    Group group = new Group();
                                    if (item.Group.Name != null)
                                        group.Comment = item.Group.Name;
                                    if (item.Group.Favourite != null)
                                        group.IsFavourite = ((item.Group.Favourite == null || item.Group.Favourite == false) ? false : item.Group.Favourite.Value);
                                    if (item.Group.Private != null)
                                        group.Private = ((item.Group.Private == null || item.Group.Private == false) ? false : item.Group.Private.Value);
                                    if (item.Group.Department != null)
                                        group.Department = (byte)(item.Group.Department == null ? 0 : (byte)item.Group.Department);

                                    // Any exception while building or adding a group is caught and
                                    // written to the control's phone log, and the loop goes on
                                    // with the next row.
                                    AppUser.Groups.Add(group);
                                }
                                catch (Exception exp) { ((ContactsControl)control).PhoneLog("Error: PhoneCTIContactsController.cmd_OnRecords: Book/Active/Record/Group: "+exp.Message); }
                            }
                        }
                    }
                    else
                    {
                        // After the initial sync, every row is treated as a change to existing
                        // items.
                        IEnumerator<QualaZo.Model.Communication.Protocols.Ctip2.Row> enumerator = e.Data.Rows.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            QualaZo.Model.Communication.Protocols.Ctip2.Row item = enumerator.Current;
                            UpdateItem(item);

                        }
                    }
                }
            }));
            t.Start();
        }


        /// <summary>
        /// The marker is assigned first, so UpdateDatabase runs with the new value in
        /// AppUser.Marker.
        /// </summary>
        public void SaveMarker(String marker)
        {
            AppUser.Marker = marker;
            UpdateDatabase();
        }

        /// <summary>
        /// Sends the queued follow-up Book sync when ChangeReqSent shows that change notices
        /// arrived while a request was out, then resets the counter. Example: a value of 2 sends
        /// one request with the current marker and ends at 0, while 1 sends nothing and also ends
        /// at 0.
        /// </summary>
        public void CheckReqQueue()
        {
            if (ChangeReqSent > 1)
            {
                String marker = AppUser.Marker;
                QualaZo.Controller.Model.Ctip2ControllerCommands.SyncReqCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(marker, QualaZo.Model.Communication.Protocols.Ctip2.SyncReq.NUMBER_OF_SYNC_RECORDS);
                cmd.Param.SyncType = ETypeOfSync.Book;
                cmd.OnResult += MarkerSyncReq_OnResult;
                cmd.Execute();
            }
            // The reset happens in both cases, so the next change notice starts a new request in
            // ProtocolCtip2_OnMarkerRecordBook.
            ChangeReqSent = 0;
        }

        /// <summary>
        /// Reacts to the server's auto change notices: Book notices start or queue a marker-based
        /// Book sync, HistoryCall notices request call history, and notices of any other type are
        /// ignored.
        /// </summary>
        private void ProtocolCtip2_OnMarkerRecordBook(object sender, DataEventArgs<object> e)
        {
            AutoChangeReqResult autoChReqResult = e.Data as AutoChangeReqResult;
            // ChangeReqSent is 0 when no Book request is out, 1 after one is sent, and 2 once more
            // notices have come in. Example: three notices in a row send one request and leave the
            // counter at 2 for CheckReqQueue.
            if (autoChReqResult != null && autoChReqResult.SyncType == QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfSync.Book)
            {
                if (ChangeReqSent == 0)
                {
                    String marker = AppUser.Marker;
                    // The request starts from AppUser.Marker, so the server returns records
                    // changed since that marker, at most NUMBER_OF_SYNC_RECORDS of them.
                    QualaZo.Controller.Model.Ctip2ControllerCommands.SyncReqCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(marker, QualaZo.Model.Communication.Protocols.Ctip2.SyncReq.NUMBER_OF_SYNC_RECORDS);
                    cmd.Param.SyncType = QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfSync.Book;
                    cmd.OnResult += MarkerSyncReq_OnResult;
                    cmd.Execute();

                    ChangeReqSent = 1;
                }
                else
                {
                    // Further notices are not sent at once; they only mark that one follow-up
                    // request is needed, however many arrive.
                    ChangeReqSent = 2;
                }
            }
            else if (autoChReqResult != null && autoChReqResult.SyncType == QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfSync.HistoryCall)
            {
                // The rows come back through OnSyncRecordsBook to HistorySyncReq_OnResult.
                QualaZo.Controller.Model.Ctip2ControllerCommands.SyncReqCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(AppUser.HistoryMarker, QualaZo.Model.Communication.Protocols.Ctip2.SyncReq.NUMBER_OF_SYNC_RECORDS);
                cmd.Param.SyncType = QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfSync.HistoryCall;
                // History requests go out for every HistoryCall notice, with no ChangeReqSent
                // gating and no OnResult handler attached here.
                cmd.Execute();
            }
        }

        /// <summary>
        /// The event's string is not used; an empty Group goes to AddNewContactOrGroup as a GROUP
        /// item.
        /// </summary>
        private void control_OnAddGroupEvent(object sender, DataEventArgs<String> e)
        {
            AddNewContactOrGroup(new Group(), BookItemType.GROUP, null);
        }

        private void control_OnCreateGroup(object sender, EventArgs e)
        {
            Group group = new Group();
            // The new group is pre-filled with the Contact of each entry in the control's
            // ConferenceContacts before it goes to AddNewContactOrGroup.
            ObservableCollection<ContactsListItem> allNowExceptBookContacts = (control as ContactsControl).ConferenceContacts;
            foreach (ContactsListItem contact in allNowExceptBookContacts)
            {
                group.Contacts.Add(contact.Contact);
            }
            
            AddNewContactOrGroup(group, BookItemType.GROUP, null);
        }


        /// <summary>
        /// Sends a group from Data1 to the server as a Book AddRow change. Data2 and Data3 are not
        /// read, and a null Data1 sends nothing.
        /// </summary>
        private void cmd_OnResult(object sender, DataEventMultiArgs<Group, String, Group> e)
        {
            Group g0;
            if ((g0 = e.Data1) != null)
            {
                QualaZo.Model.Communication.Protocols.Ctip2.Row row = new Row();
                row.RowType = QualaZo.Model.ModelApi.Communication.Ctip2.ETypeOfRow.AddRow;
                row.SyncType = ETypeOfSync.Book;
                // Department is reduced to a flag: any value above 0 is sent as 1 and 0 is sent as
                // null. Example: Department 3 is sent as 1.
                row.Group = new RowGroup() { Name = g0.Comment, Favourite = g0.SyncFavorite, Private = g0.Private, Department = g0.Department > 0 ? (byte)1 : (byte?)null };

                QualaZo.Controller.Model.Ctip2ControllerCommands.SendChangeCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetSendChangeReqCmd();
                // The result handler shows a warning for a negative result with an error code and
                // a success note for anything else. It then leaves NumOfAccessWarn at 0 by setting
                // it to 1 and decrementing it.
                cmd.OnResult += (object s, DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.ISendChangeCmd, QualaZo.Model.ModelApi.Communication.ICmdResult> r) =>
                {
                    QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult condition = r.Data2 as QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult;
                    // The warning is shown only while NumOfAccessWarn is at most 1. With one send
                    // out, the counter is 1 here.
                    if (condition != null && condition.Code != QualaZo.Model.ModelApi.Communication.NACode.NO_ERROR && NumOfAccessWarn <= 1)
                    {
                        // NoResources gets the records-limit message; every other error code gets
                        // the access message.
                        if (condition.Code != QualaZo.Model.ModelApi.Communication.NACode.NoResources)
                        {
                            WarningDialogCmd c = cFactory.GetWarrningDialogCmd();
                            c.Message = I18N._("You do not have sufficient access to perform this operation");
                            c.Execute();
                        }
                        else
                        {
                            WarningDialogCmd warn = cFactory.GetWarrningDialogCmd();
                            warn.Message = I18N._("Sorry but records limit in database has been reached");
                            warn.Execute();
                        }
                        NumOfAccessWarn = 1;
                    }
                    else
                    {
                        // The success note is non-modal, so it does not block the UI.
                        InformDialogCmd inform = cFactory.GetInformDialogCmd();
                        inform.Message = I18N._("Group added successfully");
                        inform.Modal = false;
                        inform.Execute();

                        NumOfAccessWarn = 1;
                    }
                    NumOfAccessWarn--;
                };

                cmd.OnTimeOut += SendChange_OnTimeOut;
                // The counter is raised before Execute, so it already counts this send when the
                // result handler runs.
                NumOfAccessWarn++;
                cmd.Param.ChangeRow = row;
                cmd.Execute();
            }
        }

        /// <summary>
        /// Shared timeout handler for sent changes: it asks the user to try again and does not
        /// resend the change.
        /// </summary>
        private void SendChange_OnTimeOut(object sender, DataEventArgs<ISendChangeCmd> e)
        {
            WarningDialogCmd warn = cFactory.GetWarrningDialogCmd();
            warn.Message = I18N._("Sorry, but your operation was not processed by the server\nTry again");
            warn.Execute();
        }

        /// <summary>
        /// Like the group result handler but with no success message: a negative result shows a
        /// warning when NumOfAccessWarn is at most 1. Example: a counter of 2 with no warning ends
        /// at 1, and a counter of 1 that shows a warning ends at 0.
        /// </summary>
        private void SendChange_OnResult(object sender, DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.ISendChangeCmd, ICmdResult> e)
        {

            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult condition = e.Data2 as QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult;
            if (condition != null && condition.Code != NACode.NO_ERROR && NumOfAccessWarn <= 1)
            {
                if (condition.Code != NACode.NoResources)
                {
                    WarningDialogCmd c = cFactory.GetWarrningDialogCmd();
                    c.Message = I18N._("You do not have sufficient access to perform this operation");
                    c.Execute();
                }
                else
                {
                    WarningDialogCmd warn = cFactory.GetWarrningDialogCmd();
                    warn.Message = I18N._("Sorry but records limit in database has been reached");
                    warn.Execute();
                }
                NumOfAccessWarn = 1;
            }
            // Runs for every result, so each result lowers the count of outstanding sends by one.
            NumOfAccessWarn--;
        }

        /// <summary>
        /// Result handler for a contact change: a warning on a negative result with an error code,
        /// otherwise a non-modal "Contact added successfully" note. NumOfAccessWarn ends at 0
        /// either way.
        /// </summary>
        private void SendChange_OnResultWithOKContact(object sender, DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.ISendChangeCmd, ICmdResult> e)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult condition = e.Data2 as QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult;
            if (condition != null && condition.Code != NACode.NO_ERROR && NumOfAccessWarn <= 1)
            {
                if (condition.Code != NACode.NoResources)
                {
                    WarningDialogCmd c = cFactory.GetWarrningDialogCmd();
                    c.Message = I18N._("You do not have sufficient access to perform this operation");
                    c.Execute();
                }
                else
                {
                    WarningDialogCmd warn = cFactory.GetWarrningDialogCmd();
                    warn.Message = I18N._("Sorry but records limit in database has been reached");
                    warn.Execute();
                }
                NumOfAccessWarn = 1;
            }
            else
            {
                InformDialogCmd inform = cFactory.GetInformDialogCmd();
                inform.Message = I18N._("Contact added successfully");
                inform.Modal = false;
                inform.Execute();
                NumOfAccessWarn = 1;
            }
            NumOfAccessWarn--;
        }

        /// <summary>
        /// Handles the result of each marker-based Book sync request sent from this file.
        /// </summary>
        private void MarkerSyncReq_OnResult(object sender, DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.ISyncReqCmd, ICmdResult> e)
        {
            QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult r = e.Data2 as QualaZo.Model.Communication.Protocols.Telephone.CTIP.Results.CmdNegativeResult;
            // On a negative result to a request that carried a marker, the marker is cleared and
            // the Book sync is sent again with that null marker. This handler is attached to the
            // retry too, but a refused request without a marker is not sent again unchanged.
            if (r != null && r.Code != NACode.NO_ERROR && e.Data1.Param.Marker != null)
            {
                AppUser.Marker = null;
                String marker = AppUser.Marker;
                QualaZo.Controller.Model.Ctip2ControllerCommands.SyncReqCmd cmd = cFactory.Ctip2ControllerCommandsFactory.GetSyncReqCmd(marker, QualaZo.Model.Communication.Protocols.Ctip2.SyncReq.NUMBER_OF_SYNC_RECORDS);
                cmd.Param.SyncType = QualaZo.Model.Communication.Protocols.Ctip2.Params.ETypeOfSync.Book;
                cmd.OnResult += MarkerSyncReq_OnResult;
                cmd.Execute();
            }
        }
    }
}
