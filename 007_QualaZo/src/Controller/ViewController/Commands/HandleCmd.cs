/*
 * A command object carries a contact, a conference contact list or a group, plus request details,
 * to the phone controllers. Execute hands it to the facade for the contacts controller and then
 * for the call controller. VisitContactsController can clear the search criteria.
 * VisitCallController picks which Handle overload to call from ConferenceID, Contact,
 * ConferenceContacts, RequestType and Group. In this class, done is set only in
 * VisitCallController, so Execute's result reports whether any Handle call was made.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using SeldaRix.Data;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// The visit methods for the contacts and call controllers do the work. Every other visit
    /// method throws NotImplementedException.
    /// </summary>
    internal class HandleCmd : AppCommand
    {
        public string ModyfiedConferenceName { get; set; }
        public string CreatedConferenceName { get; set; }
        public string ConferenceID { get; set; }

        /// <summary>
        /// ConferenceID is left null here, so by default VisitCallController takes the
        /// non-conference branch. ClearSearchCriteria starts false, so the search is cleared only
        /// when a caller asks for it.
        /// </summary>
        internal HandleCmd(IAppContentFacade cFacade) : base(cFacade)
        {
            ClearSearchCriteria = false;
            ModyfiedConferenceName = null;
            CreatedConferenceName = null;
        }

        private Contact contact;

        /// <summary>
        /// The setter stamps LastUsed with the current local time before storing the contact.
        /// Because it dereferences value, assigning null throws NullReferenceException.
        /// </summary>
        public Contact Contact
        {
            get { return contact; }
            set
            {
                value.LastUsed = DateTime.Now;
                contact = value;
            }
        }

        private ObservableCollection<ContactsListItem> conferenceContacts;

        /// <summary>
        /// The list is always stored. LastUsed is stamped only on items of type CONTACT, and only
        /// at the moment of assignment, so a null or empty list stamps nothing. Items added to the
        /// collection later are never stamped.
        /// </summary>
        public ObservableCollection<ContactsListItem> ConferenceContacts
        {
            get { return conferenceContacts; }
            set
            {
                conferenceContacts = value;

                if ((value != null) && (value.Count > 0))
                {
                    foreach (ContactsListItem item in value)
                    {
                        if (item.ItemType == ContactsListItemType.CONTACT)
                        {
                            item.Contact.LastUsed = DateTime.Now;
                        }
                    }
                }
            }
        }

        public Group Group { get; set; }

        public DateTime? Date { get; set; }

        public string MessageId { get; set; }

        public EMsgWndRequestType RequestType { get; set; }

        public bool ClearSearchCriteria { get; set; }

        public object Phone { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Conference handling and Group handling are separate steps. One visit can call both a
        /// contact or conference Handle and the Group Handle.
        /// </summary>
        internal override void VisitCallController(ICallController controller)
        {
            // With no conference id, a set Contact always takes priority. ConferenceContacts is
            // used only for Conference requests, and any other combination makes no call in this
            // branch.
            if (string.IsNullOrEmpty(ConferenceID) == true)
            {
                if (Contact != null)
                {
                    controller.Handle(Contact, RequestType, Phone, IsSelected, Date, MessageId);
                    done = true;
                }
                else if ((ConferenceContacts != null) && (RequestType == EMsgWndRequestType.Conference))
                {
                    controller.Handle(ConferenceContacts, RequestType, IsSelected, ModyfiedConferenceName, CreatedConferenceName, ConferenceID);
                    done = true;
                }
            }
            else
            {
                if (RequestType == EMsgWndRequestType.History)
                {
                    // With no list supplied, the list is rebuilt from the contacts of
                    // Contact.AppUser. This needs Contact to be set.
                    if (ConferenceContacts == null)
                    {
                        List<Contact> result = null;
                        try
                        {
                            // When CreatedConferenceName is set, result stays null. Handle then
                            // receives a null ConferenceContacts.
                            if (string.IsNullOrEmpty(CreatedConferenceName) == true)
                            {
                                // A contact is kept when one of its SmsLog entries has a ConfId
                                // equal to ConferenceID. For example, with ConferenceID "7", a
                                // contact whose log holds entries with ConfId "3" and "7" is
                                // included. The empty catch turns any exception here, such as a
                                // null Contact, into a null result.
                                result = Contact.AppUser.Contacts.Where(c => ((c.SmsLog != null) && (c.SmsLog.Any() == true) && (c.SmsLog.Any(s => s.ConfId == ConferenceID) == true))).ToList();
                            }
                        }
                        catch { }

                        if (result != null)
                        {
                            // Setting the property runs its setter while the collection is still
                            // empty. As a result, the contacts added below do not get LastUsed
                            // stamped. A query that matches nothing still yields an empty,
                            // non-null list.
                            ConferenceContacts = new ObservableCollection<ContactsListItem>();

                            foreach (Contact c in result)
                            {					
                                ConferenceContacts.Add(new ContactsListItem { Contact = c });
                            }
                        }

                        controller.Handle(ConferenceContacts, RequestType, IsSelected, ModyfiedConferenceName, CreatedConferenceName, ConferenceID);
                        done = true;
                    }
                    else
                    {
                        controller.Handle(ConferenceContacts, RequestType, IsSelected, ModyfiedConferenceName, CreatedConferenceName, ConferenceID);
                        done = true;
                    }
                }
                else if (ConferenceContacts != null)
                {
                    controller.Handle(ConferenceContacts, RequestType, IsSelected, ModyfiedConferenceName, CreatedConferenceName, ConferenceID);
                    done = true;
                }
            }

            // This runs after the branches above, whatever their outcome.
            if (Group != null)
            {
                controller.Handle(Group, RequestType, Phone);
                done = true;
            }
        }

        /// <summary>
        /// This method does not set done. Clearing the search alone therefore makes Execute return
        /// false.
        /// </summary>
        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            if ((controller != null) && (this.ClearSearchCriteria == true))
            {
                controller.ClearSearchCriteria();
            }
        }

        /// <summary>
        /// The contacts controller is served before the call controller. Any search clearing
        /// happens before the call controller's Handle runs.
        /// </summary>
        public override bool Execute()
        {
            done = false; // ustawione dla kontroli poprawnoœci
            this.facade.ServeContactsController(this);
            this.facade.ServeCallController(this);
            return done; // je¿eli obs³ugiwana tablica call controller lub 
            // contacts controller
        }

        /// <summary>
        /// Execute makes only the two Serve calls, so these visit methods are not reached through
        /// this class. Any other route that reaches one of them gets NotImplementedException.
        /// </summary>
        internal override void VisitStateController(IStateController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitActionTabController(IActionTabController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitLinesController(ILinesController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitAppController(IGuiController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDialBoardController(IDialBoardControlller controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitMultimediaController(ViewController.Voip.IMultimediaController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteContactsController(IFavoriteContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller)
        {
            throw new NotImplementedException();
        }
    }
}
