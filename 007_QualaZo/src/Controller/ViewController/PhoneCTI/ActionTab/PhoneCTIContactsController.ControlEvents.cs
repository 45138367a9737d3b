/*
 * Connects the contacts view to the rest of the application by reacting to what the user does in
 * the list. InitEventsHook subscribes handlers to the view control and to protocol and CTI events,
 * loads the book items through a command, and hands that data source to the control. Most handlers
 * turn a view event into a command from cFactory, such as opening a call or message window, XMPP
 * subscribe or unsubscribe, or adding contacts to a group. The rest re-raise the event as one of
 * the controller's own events, sometimes with the controller as sender. Permission replies from
 * the protocol are parsed into AppUser's book permission enums, and the connection change is
 * marshalled onto the control's Dispatcher before the list is refreshed.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Controller.ViewController.PhoneCTI.Commands;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Storage.Book;
using QualaZo.Model.Storage;
using QualaZo.Model.Storage.Book;
using QualaZo.Properties;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using SeldaRix.Data;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.BookCollectorControllerCommands;
using QualaZo.Controller.Model.XMPPControllerCommands;
using QualaZo.Controller.Model.CTIControllerCommands;
using System.Windows.Threading;

#endregion Using directives

namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
	internal partial class PhoneCTIContactsController : WpfGuiController, IBookBoardControllerPhone, IBookBoardController, IBookBoardControllerElement, IContactsControllerPhone, IContactsController, IUIController, IContactsControllerElement, QualaZo.Controller.ViewController.Commands.IKeyPressObserver
	{
		#region Events

		/// <summary>
		/// Backing delegates for the two custom events below; handlers in this class read these
		/// fields directly to raise the events.
		/// </summary>
		private EventHandler<DataEventArgs<Object>> showStatePopup;
		private EventHandler showMainWindow;

		public event EventHandler<DataEventArgs<Object>> ShowStatePopup
		{
			// Lock-free subscribe: combine onto a snapshot, then CompareExchange stores it only if
			// the field still equals that snapshot; if another thread changed it meanwhile, a
			// receives the newer value and the loop retries with it.
			add
			{
				EventHandler<DataEventArgs<Object>> a = this.showStatePopup;
				EventHandler<DataEventArgs<Object>> b;
				do
				{
					b = a;
					EventHandler<DataEventArgs<Object>> c = (EventHandler<DataEventArgs<Object>>)Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref this.showStatePopup, c, b)
;				} while ((object)a != (object)b);
			}
			// Mirrors add with Delegate.Remove; removing a handler that was never added leaves the
			// delegate as it is, so CompareExchange succeeds and the loop ends after one pass.
			remove
			{
				EventHandler<DataEventArgs<Object>> a = this.showStatePopup;
				EventHandler<DataEventArgs<Object>> b;
				do
				{
					b = a;
					EventHandler<DataEventArgs<Object>> c = (EventHandler<DataEventArgs<Object>>)Delegate.Remove(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref this.showStatePopup, c, b)
;				} while ((object)a != (object)b);
			}
		}
		
		public event EventHandler ShowMainWindow
		{
			add
			{
				EventHandler a = this.showMainWindow;
				EventHandler b;
				do
				{
					b = a;
					EventHandler c = (EventHandler)Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref this.showMainWindow, c, b)
;				} while ((object)a != (object)b);
			}
			remove
			{
				EventHandler a = this.showMainWindow;
				EventHandler b;
				do
				{
					b = a;
					EventHandler c = (EventHandler)Delegate.Remove(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref this.showMainWindow, c, b)
;				} while ((object)a != (object)b);
			}
		}

		public event EventHandler<DataEventArgs<Contact>> OnPhoneSelection 
        {
            add {

            }
            remove{

            }
        }

		#endregion Events

        #region PhoneCTI

        public void RestoreState() {
            control.RestoreState();
        }

        #endregion

	    #region IContactsController Members

        /// <summary>
        /// Holds the pageable book source that InitEventsHook obtains from the GetGetItems command.
        /// </summary>
        private IPageableDataSource<IBookItem> BookDataSource
		{
			get { return this.booksDataSource; }
			set { this.booksDataSource = value; }
		}

		#endregion IContactsController Members

		#region WpfGuiController Members

        /// <summary>
        /// Must run after control exists: the casts to ContactsControl throw InvalidCastException
        /// for any other control type. Every call adds the same handlers again, so a second call
        /// makes each event run its handler twice.
        /// </summary>
        private void InitEventsHook()
		{
			control.OnAddContactEvent += new EventHandler<DataEventMultiArgs<GroupsListItem, Contact>>(control_OnAddContactEvent);
			control.OnSynchronizeContactsEvent += new EventHandler<DataEventArgs<BookSearchCriteria>>(control_OnSynchronizeContactsEvent);
			control.OnAddGroupEvent += new EventHandler<DataEventArgs<String>>(control_OnAddGroupEvent);
			control.OnCreateGroup += new EventHandler(control_OnCreateGroup);
			control.OnEditContactEvent += new EventHandler<DataEventMultiArgs<Contact, Group, ObservableCollection<Group>>>(control_OnEditContactEvent);
			control.OnEditGroupEvent += new EventHandler<DataEventArgs<Group>>(control_OnEditGroupEvent);
			control.OnRemoveContactEvent += new EventHandler<DataEventArgs<Contact>>(control_OnRemoveContactEvent);
			control.OnRemoveGroupEvent += new EventHandler<DataEventArgs<Group>>(control_OnRemoveGroupEvent);
            control.OnCreateConferenceEvent +=new EventHandler<DataEventArgs<Group>>(control_OnCreateConferenceEvent);
			control.OnServiceSelected += new EventHandler<DataEventArgs<ContactCallOrder>>(control_OnServiceSelected);
			control.OnContactWith += new EventHandler<DataEventMultiArgs<Object, Object>>(control_OnContactWith);
            control.OnStateChangeClick += new EventHandler<DataEventArgs<Object>>(control_OnStateChangeClick);
            control.OnCommentChangeClick += new EventHandler<DataEventArgs<Object>>(control_OnCommentChangeClick);
			control.OnChangeItemEvent += new EventHandler<DataEventArgs<Object>>(control_OnChangeItemEvent);
			control.OnSetFavoriteEvent += new EventHandler<DataEventMultiArgs<Object, Boolean, Boolean>>(control_OnSetFavoriteEvent);
            control.OnContactClicking += new EventHandler<DataEventMultiArgs<DoubleClickAction?,Contact>>(control_OnContactClicking);
            control.OnChangeExpandEvent += new EventHandler<DataEventArgs<Boolean>>(control_OnChangeExpandEvent);
            control.OnConference += new EventHandler<DataEventMultiArgs<ObservableCollection<ContactsListItem>, string>>(control_OnConference);
			control.OnAddContactsToGroupEvent += new EventHandler<DataEventArgs<Group>>(control_OnAddContactsToGroupEvent);
            control.OnEmptyGroupsList += new EventHandler<DataEventArgs<String>>(control_OnEmptyGroupsList);
			control.OnXMPPSubscribeChangeRequestEvent += new EventHandler<DataEventArgs<Contact>>(control_OnXMPPSubscribeChangeRequestEvent);
			#region PhoneCTI
			
			((ContactsControl)control).OnSMSRecord += new EventHandler<DataEventArgs<Contact>>(PhoneCTIContactsController_OnSMSRecord);
			((ContactsControl)control).OnStopConference += new EventHandler<DataEventArgs<bool>>(PhoneCTIContactsController_OnStopConference);
			((ContactsControl)control).AddingToConferenceEvent += new EventHandler(PhoneCTIContactsController_AddingToConferenceEvent);

			#endregion

            // Runs the item query synchronously here; its BookDataSource is kept on the controller
            // and also given to the control, so both use the same source.
            var cmd = cFactory.BookCommandFactory.GetGetItems();
            cmd.Execute();
           
            BookDataSource = cmd.BookDataSource;
            
            control.AssignDataSource(cmd.BookDataSource);

			// Two handlers on the same OnSyncRecordsBook event; both run for each result, marker
			// handler first, in the order they are added.
			ProtocolCtip2.OnSyncRecordsBook += new EventHandler<DataEventArgs<ISyncReqResult>>(MarkerSyncReq_OnResult);
			ProtocolCtip2.OnSyncRecordsBook += new EventHandler<DataEventArgs<ISyncReqResult>>(HistorySyncReq_OnResult);
			ProtocolCtip2.OnMarkerRecordBook +=new EventHandler<DataEventArgs<object>>(ProtocolCtip2_OnMarkerRecordBook);
			// Connection changes can refresh the static list; see CTIController_OnConnectedChange.
			CTIController.OnConnectedChange += new EventHandler<DataEventArgs<bool>>(CTIController_OnConnectedChange);

            ProtocolCtip2.OnPermissionRecordBook += new EventHandler<DataEventArgs<object>>(ProtocolCtip2_OnPermissionRecordBook);
		}

		/// <summary>
		/// Forwards the original sender and event args unchanged to ShowCommentPopup subscribers.
		/// </summary>
		void control_OnCommentChangeClick(object sender, DataEventArgs<object> e)
		{
            if (ShowCommentPopup != null) ShowCommentPopup(sender, e);
		}

        void control_OnStateChangeClick(object sender, DataEventArgs<object> e)
        {
            // Raised through the backing field, again keeping the view's sender and args.
            if (showStatePopup != null) showStatePopup(sender, e);
        }

        #region PhoneCTI

        /// <summary>
        /// Replaces the sender with this controller and drops the incoming args.
        /// </summary>
        void control_ShowMainWindow(object sender, EventArgs e)
        {
            if (showMainWindow != null) showMainWindow(this, EventArgs.Empty);
        }
        
        private void PhoneCTIContactsController_AddingToConferenceEvent(object sender, EventArgs e)
		{
			if (OnAddToConferenceEvent != null) OnAddToConferenceEvent(this, EventArgs.Empty);
		}
        
        void PhoneCTIContactsController_OnStopConference(object sender, DataEventArgs<bool> e)
        {
			// Re-wraps the flag in new args so subscribers see the controller as sender.
			if (OnStopConferenceEvent != null) OnStopConferenceEvent(this, new DataEventArgs<bool>(e.Data));
        }

		/// <summary>
		/// Data1 is the list of selected contacts and Data2 the mode: "Text" opens a message window
		/// and "Voice" opens a call window. A null list, or any other mode string, does nothing.
		/// </summary>
		void control_OnConference(object sender, DataEventMultiArgs<ObservableCollection<ContactsListItem>, string> e)
		{
            if (e.Data1 != null)
            {
                if (!string.IsNullOrEmpty(e.Data2) && e.Data2 == "Text")
                {
                    HandleCmd cmd = cFactory.AppCommandFactory.GetHandleCmd();
                    // This branch is entered only when Data2 is "Text", so RequestType here is
                    // always ConferenceCall.
                    cmd.RequestType = (e.Data2 == "Text") ? EMsgWndRequestType.ConferenceCall : EMsgWndRequestType.SingleModeCall;
                    cmd.IsSelected = true;
                    cmd.ConferenceContacts = new ObservableCollection<ContactsListItem>();

                    // Copies the items into a new collection, so later changes to the view's
                    // collection are not seen by the command; the items themselves are the same
                    // references.
                    foreach (var item in e.Data1)
                    {
                        var contactsListItem = item as ContactsListItem;
                        cmd.ConferenceContacts.Add(contactsListItem);
                    }

                    // Empty strings from the control become null for the created name, the ID and
                    // the modified name. For example, an empty NameOfCreatedConference gives a
                    // null CreatedConferenceName.
                    if (string.IsNullOrEmpty((control as ContactsControl).NameOfCreatedConference))
                    {
                        cmd.CreatedConferenceName = null;
                    }
                    else
                    {
                        cmd.CreatedConferenceName = (control as ContactsControl).NameOfCreatedConference;
                    }

                    if (string.IsNullOrEmpty((control as ContactsControl).IDOfCreatedConference))
                    {
                        cmd.ConferenceID = null;
                    }
                    else
                    {
                        cmd.ConferenceID = (control as ContactsControl).IDOfCreatedConference;
                    }

                    if (string.IsNullOrEmpty((control as ContactsControl).ModyfingConferenceContacts))
                    {
                        cmd.ModyfiedConferenceName = null;
                    }
                    else
                    {
                        cmd.ModyfiedConferenceName = (control as ContactsControl).ModyfingConferenceContacts;
                    }
                    cmd.Execute();
                }
                else if (!string.IsNullOrEmpty(e.Data2) && e.Data2 == "Voice")
                {

                    // The call window gets no single contact, only the conference list.
                    ServeCallRequestCmd cmd = cFactory.AppCommandFactory.GetServeCallRequestCmd();
                    cmd.CallRequest = CallRequest.ShowCallWindow;
                    cmd.Contact = null;

                    cmd.ConferenceContacts = new ObservableCollection<ContactsListItem>();

                    foreach (var item in e.Data1)
                    {
                        var contactsListItem = item as ContactsListItem;
                        cmd.ConferenceContacts.Add(contactsListItem);
                    }

                    // A non-empty ModyfingConferenceContacts on the control marks this as a change
                    // to an existing conference rather than a new one.
                    if (string.IsNullOrEmpty((control as ContactsControl).ModyfingConferenceContacts))
                    {
                        cmd.ModyfingConference = false;
                    }
                    else
                    {
                        cmd.ModyfingConference = true;
                    }

                    cmd.Execute();
                }

            }

		}
		
		/// <summary>
		/// Toggles presence subscription for a contact with an IM address. If its XMPP communicator
		/// can already see status, the controller unsubscribes. Otherwise, including when there is
		/// no XMPP communicator, it opens the subscribe window.
		/// </summary>
		private void control_OnXMPPSubscribeChangeRequestEvent(object sender, DataEventArgs<Contact> e)
		{
			if (e.Data != null && e.Data.IM != null)
			{
				Communicator XMPPCommunicator = e.Data.Communicators.Where(p => p.Typ == CommunicatorType.XMPP).FirstOrDefault();
				if (XMPPCommunicator != null && XMPPCommunicator.CanSeeStatus)
				{
					XMPPUnsubscribeCmd cmd = cFactory.XMPPControllerCommandsFactory.GetXMPPUnsubscribeCmd();
					cmd.XMPPUsername = e.Data.IM;
					cmd.Execute();

                    // The flag is cleared locally right after Execute, without waiting for any
                    // reply.
                    XMPPCommunicator.CanSeeStatus = false;
				}
				else
				{
					XMPPSubscribeWindowCmd cmd = cFactory.XMPPSubscribeWindowControllerCommandFactory.GetXMPPSubscribeWindowCmd();
                    cmd.OnXMPPSubscribeWindowResult += new OnXMPPSubscribeWindowResultHandler(w_OnXMPPSubscribeWindowResult);
					cmd.AccountToSubscribe = e.Data.IM;
					// Kept on the controller because w_OnXMPPSubscribeWindowResult reads it later;
					// a second request before the window returns overwrites it.
					AccountToSubscribe = e.Data.IM;
					cmd.Execute();
				}
			}
		}

		/// <summary>
		/// e.Data is the login of the local account chosen in the window. With an empty login, no
		/// configured accounts, or no account matching that login, nothing is subscribed.
		/// </summary>
		void w_OnXMPPSubscribeWindowResult(object sender, DataEventArgs<String> e)
		{
			if (!string.IsNullOrEmpty(e.Data) &&
				GalroliaSettings.Default.XMPPAccounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts != null && GalroliaSettings.Default.XMPPAccounts.Accounts.Count > 0)
			{
				// If several accounts share the login, the first one in the settings list is used.
				XMPPAccount account = GalroliaSettings.Default.XMPPAccounts.Accounts.Where(p => p.Login == e.Data).FirstOrDefault();
				if (account != null)
				{
					XMPPSubscribeCmd cmd = cFactory.XMPPControllerCommandsFactory.GetXMPPSubscribeCmd();
					cmd.XMPPUsername = AccountToSubscribe;
					cmd.XMPPAccount = account;
					cmd.Execute();
				}
			}
		}

		/// <summary>
		/// Re-raises the SMS click as a history request for the same contact, with the controller
		/// as sender.
		/// </summary>
		void PhoneCTIContactsController_OnSMSRecord(object sender, DataEventArgs<Contact> e)
		{
			if (ShowHistoryForContact != null) ShowHistoryForContact(this, new DataEventArgs<Contact>(e.Data));
		}

		/// <summary>
		/// Opens the add-from-book flow in AddToGroup mode for the group the view passed.
		/// </summary>
		void control_OnAddContactsToGroupEvent(object sender, DataEventArgs<Group> e)
		{
            var cmd = cFactory.AppCommandFactory.FavoriteContactsControllerCommandFactory.GetAddContactsFromBookCmd();
            cmd.Group = e.Data;
            cmd.AddingMode = AddContactsFromBookCmd.Mode.AddToGroup;
            cmd.Execute();
		}

		#endregion
        #endregion WpfGuiController Members

		#region IGuiController Members
		
		public void ClearSearchCriteria()
		{
			control.ClearSearchBox();
		}
        #region Udostepnienie kategorii z centrali

		/// <summary>
		/// Each permission is turned into a string and parsed case-insensitively into its enum. A
		/// value that matches no member throws ArgumentException, and assignments made before the
		/// failure remain. For example, if PublicBook parses and InternalBook fails, only
		/// PublicBookPermission changes. The logged message always shows the PublicBook value, even
		/// when a later parse failed.
		/// </summary>
		void ProtocolCtip2_OnPermissionRecordBook(object sender, DataEventArgs<Object> e)
		{
			GetPermissionReqResult checkAccessResult = (e.Data as GetPermissionReqResult);
			if (checkAccessResult != null)
			{
				try
				{
                    AppUser.PublicBookPermission = (TypeOfPermission)Enum.Parse(typeof(TypeOfPermission), checkAccessResult.Permission.PublicBook.ToString(), true);
                    AppUser.InternalBookPermission = (TypeOfInternalPermission)Enum.Parse(typeof(TypeOfInternalPermission), checkAccessResult.Permission.InternalBook.ToString(), true);
					AppUser.PrivateBookPermission = (TypeOfPrivatePermission)Enum.Parse(typeof(TypeOfPrivatePermission), checkAccessResult.Permission.PrivateBook.ToString(), true);
				}
				catch (ArgumentException)
				{
					Console.WriteLine("'{0}' is not a member of the TypeOfPermission enumeration.", checkAccessResult.Permission.PublicBook.ToString());
				}
			}
		} 

		#endregion

		#region Combine

		/// <summary>
		/// Sorts the groups, then the user's contact list, then each group's own contacts, all with
		/// default sorting.
		/// </summary>
		private void SortContacts()
		{
			this.AppUser.SortGroups(true);
			this.AppUser.SortContacts(SortingType.DefaultSorting, true);

			foreach (Group group in this.AppUser.Groups)
			{
				group.SortContacts(SortingType.DefaultSorting, true);
			}
		}

        /// <summary>
        /// The event may arrive off the UI thread, so the work is queued on the control's
        /// Dispatcher and this method returns at once. Only a change to connected (true) refreshes
        /// the list; a disconnect does nothing.
        /// </summary>
        void CTIController_OnConnectedChange(object sender, DataEventArgs<bool> e)
        {
			((ContactsControl)control).Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (e.Data)
                {
                    control.RefreshStaticList();
                }
            }));
        }

        /// <summary>
        /// Forwards the expand state with the controller as sender.
        /// </summary>
        void control_OnChangeExpandEvent(object sender, DataEventArgs<Boolean> e)
        {
            if (OnChangeExpandEvent != null) OnChangeExpandEvent(this, new DataEventArgs<bool>(e.Data));
        }


		#endregion

		#endregion IGuiController Members

		#region WPF Command Handlers

        public void OnFilterChange(Int32 filter)
        {
            ((ContactsControl)control).FilterChange(filter);
        }

        /// <summary>
        /// Calls the control's click handler directly, passing fresh RoutedEventArgs.
        /// </summary>
        public void OnExandGroups()
        {
            ((ContactsControl)control).RollupAllNodesClick(this, new RoutedEventArgs());
        }

        public void OnAddContact()
        {
            ((ContactsControl)control).DoOnAddContact(this, null);
        }

        public void OnAddGroup()
        {
            ((ContactsControl)control).DoOnAddGroup(this, null);
        }

        /// <summary>
        /// Picks the number to use, then acts on the double-click setting. If the search box holds
        /// a phone number, the contact's matching phone becomes its default. The number is then
        /// read from DefaultNumber: a Phone gives its Number and CLIR, a string is used as is, and
        /// anything else falls back to SelectedNumber. LastUsed is stamped before any command runs.
        /// </summary>
        public void control_OnContactClicking(object sender, DataEventMultiArgs<DoubleClickAction?,Contact> e)
        {
            DoubleClickAction? actionType = e.Data1;
            Contact contact = e.Data2;

            var cmd = cFactory.AppCommandFactory.GetServeCallRequestCmd();
            var cmdHandle = cFactory.AppCommandFactory.GetHandleCmd();
            // Stays empty when there is no contact, so only the branches that check for a contact
            // can use it.
            string number = "";
            // Set up front on the handle command, but that command runs only for ShowMsgWnd.
            cmdHandle.ClearSearchCriteria = true;
            if(contact != null)
            {
				// With no control, the search is empty and the phone-matching step is skipped.
				string search = control != null ? control.GetSearchBoxText() : string.Empty;
				if (!string.IsNullOrEmpty(search) && search.IsPhoneNumber()) // szczegolny przypadek - w kolumnie wyszukiwania ustawiony jest konkretny numer
				{
					// Removes every "#*" pair. For example, "#*123" becomes "123", which is then
					// compared with the contact's phone numbers.
					search = search.Replace("#*", "");

					// znajdz phone o numerze search
					IEnumerable<Phone> foundPhones = contact.Phones != null && contact.Phones.Any() ? contact.Phones.Where(p => p.Number == search || p.Number == search.Replace("#*", "")) : null;
					// On a match, all defaults are cleared and the first matching phone becomes
					// the only default, with DefaultPhoneId set to its Id.
					if (foundPhones != null && foundPhones.Count()>0) // znaleziony w bazie
					{
						contact.ClearDefaultPhones();
						foundPhones.First().Default = true;
                        contact.DefaultPhoneId = foundPhones.First().Id;
					}
					else // nie znaleziony
					{
						// If no phone matches but the search equals the contact's main Number,
						// defaults are cleared and DefaultPhoneId is set to 0, so no listed phone
						// is the default.
						if (search == contact.Number)
						{
							// ustaw contact.Number
							contact.ClearDefaultPhones();
							contact.DefaultPhoneId = 0;
						}
					}
				}

                if (contact.DefaultNumber is Phone)
                {

                    number = (contact.DefaultNumber as Phone).Number;
                    contact.CLIR = (contact.DefaultNumber as Phone).CLIR;
                }
                else if (contact.DefaultNumber is string)
                {

                    number = contact.DefaultNumber.ToString();
                }
                else
                {
                    number = contact.SelectedNumber;

                }
                contact.LastUsed = DateTime.Now;
            }
            // With no action setting, the contact goes straight to CallOrTransfer, even when it is
            // null.
            if (actionType.HasValue == true)
            {
                switch (actionType)
                {
                    // This case and ShowMsgWnd ignore a click that carries no contact.
                    case DoubleClickAction.ShowCallWnd:
                        if (contact == null) break;
                        cmd.CallRequest = CallRequest.ShowCallWindow;
                        cmd.Contact = contact;
                        // The resolved number is written back to the contact before the call
                        // window opens.
                        contact.SelectedNumber = number;
                        cmd.Execute();
                        break;
                    case DoubleClickAction.ShowMsgWnd:
                        {
							if (contact == null) break;
							cmdHandle.Contact = contact;
							cmdHandle.IsSelected = true;
							cmdHandle.Phone = contact.DefaultNumber;
							// A Phone default opens a single-mode call window; any other default
							// opens the multimodal window.
							cmdHandle.RequestType = contact.DefaultNumber is Phone ? EMsgWndRequestType.SingleModeCall : EMsgWndRequestType.MultimodalWindow;
							cmdHandle.Execute();
							break;
                        }
                    // Calls a new Contact that carries only the number, comment and CLIR, not the
                    // original contact. Nothing happens when there is no contact or the number is
                    // empty.
                    case DoubleClickAction.MakeCall:
                        if (contact != null)
                        {
                            if (number.IsEmpty() == false)
                            {
                                CallOrTransfer(
                                    new Contact()
                                    {
                                        SelectedNumber = number,
                                        Comment = contact.Comment,
                                        CLIR = contact.CLIR
                                    });

                            }
                        }
                        break;
                }

            }
            else
            {
                CallOrTransfer(contact);
            }
        }


		#endregion

        #region Callbacks

        /// <summary>
        /// Shows the view's message in a warning dialog.
        /// </summary>
        void control_OnEmptyGroupsList(object sender, DataEventArgs<String> e)
        {
            var cmd = cFactory.GetWarrningDialogCmd();
            cmd.Message = e.Data;
            cmd.Execute();
        }
		
		/// <summary>
		/// Any item change in the view triggers a full UpdateDatabase.
		/// </summary>
		private void control_OnChangeItemEvent(object sender, DataEventArgs<Object> e)
		{
			UpdateDatabase();
		}

        #endregion
    }
}
