/*
 * Connects the action-tab view to its child controllers (dial board, contacts, history, two book
 * boards, favorite groups and favorite contacts) and turns the view's user actions into commands
 * taken from the CommandFactory. The constructor builds the children first, then registers a book
 * content handler, subscribes to view events and finally registers for phone state changes, so
 * every handler can rely on the children existing. Many view events are re-raised as this
 * controller's own events with this as sender. Conference mode is shared between the
 * ActionTabControl.IsConference flag and the history board's Conference setting, and search-box
 * edits are queued through the view's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Galrolia.Localization;
using SeldaRix;
using SeldaRix.Data;
using SeldaRix.Data.History;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands.PhoneCTI;
using QualaZo.Controller.ViewController.PhoneCTI.ActionTab;
using QualaZo.Controller.Model.BookSearchControllerCommands;
using QualaZo.Controller.Model.Redirector;
using QualaZo.Controller.ViewController.Commands;
using QualaZo.Controller.ViewController.Commands.BookBoardControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI.Commands;
using QualaZo.Model.ModelApi.Services;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
using QualaZo.View.ViewApi;
using QualaZo.View.ViewApi.PhoneCTI;
using QualaZo.View.ViewApi.PhoneCTI.ActionTab;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Controller.Model.PhoneStateController.Commands;
using QualaZo.Controller.Model.PhoneStateController.States;
using QualaZo.Properties;
using QualaZo.Controller.ViewController.Commands.PhoneCTI.FavoriteContactsControllerCommands;


namespace QualaZo.Controller.ViewController.PhoneCTI
{
	/// <summary>
	/// Also acts as a host for AppCommand visitors: each Serve method hands one specific child
	/// controller to the command's matching Visit method.
	/// </summary>
	internal class PhoneCTIActionTabController : WpfGuiController, IActionTabController
	{
		/// <summary>
		/// The view; many methods cast it to ActionTabControl or UserControl, so those paths assume
		/// the view is that concrete WPF type.
		/// </summary>
		private IActionTabControl control;
		/// <summary>
		/// Supplies every command used here; InitLocalControllers also assigns its
		/// BookBoardControllerCmFactory.
		/// </summary>
		private CommandFactory factory;
		/// <summary>
		/// Raised with the contacts controller's original sender and arguments, not with this.
		/// </summary>
		public event EventHandler<DataEventArgs<object>> ShowStatePopup;
		public event EventHandler<DataEventArgs<object>> ShowCommentPopup;

		public event EventHandler OnCallReject;
		public event EventHandler OnConferenceClose;
		public event EventHandler ShowMainWindow;
		public event EventHandler OnShowSettings;
		public event EventHandler OnGoToWeb;
		public event EventHandler OnKillWindow;
		public event EventHandler OnUpdate;
		public event EventHandler OnSendReportClick;
		public event EventHandler OnShowAboutWindow;

		private PhoneCTIDialBoardController dialBoardController;
		private PhoneCTIBookBoardController bookBoardController;
		/// <summary>
		/// Second book board, built with no book window; its user control is also linked into the
		/// action-tab view.
		/// </summary>
		private PhoneCTIBookBoardController peldavexBookBoardController;
		public PhoneCTIFavoriteGroupsController favoriteGroupsController;
		public PhoneCTIFavoriteContactsController favoriteContactsController;
		private BookContentHandler bookContentHandler = null;
		private PhoneCTIHistoryBoardController historyBoardController;
		/// <summary>
		/// Read only by historyBoardController_RefreshNotRespondedCalls to check whether the window
		/// was activated.
		/// </summary>
		private IAppWindow Window;

		internal PhoneCTIActionTabController(IActionTabControl ctrl, CommandFactory fctr, IAppWindow wind)
		{
			factory = fctr;
			control = ctrl;
			Window = wind;

			// Must come first: the event handlers subscribed below use ContactsController,
			// historyBoardController and the other children.
			InitLocalControllers();
			InitBookContentHandler();
			BindBookContentHandlerWithBookController();
			control.OnSettingsEvent += new EventHandler(control_OnSettingsEvent);
			control.OnHistoryVisibility += new EventHandler<DataEventArgs<bool>>(control_OnHistoryVisibility);
			control.OnNumberSeleceted += new EventHandler<DataEventArgs<string>>(PhoneCTIActionTabController_OnNumberSeleceted);
			control.OnBookSelected += new EventHandler<DataEventArgs<bool>>(PhoneCTIActionTabController_OnBookSelected);
			control.OnLinesSelected += new EventHandler<DataEventArgs<bool>>(PhoneCTIActionTabController_OnLinesSelected);
			control.OnConfSelected += new EventHandler<DataEventArgs<string>>(PhoneCTIActionTabController_OnConfSelected);
			control.OnContactFromBookSelected += new EventHandler(PhoneCTIActionTabController_OnContactFromBookSelected);
			control.OnGroupFromBookSelected += new EventHandler(PhoneCTIActionTabController_OnGroupFromBookSelected);
			control.OnCallReject += new EventHandler(PhoneCTIActionTabController_OnCallReject);
			control.OnExpandAllVisibilityChanged += new EventHandler<DataEventArgs<Visibility>>(PhoneCTIActionTabController_OnExpandAllVisibilityChanged);
			control.OnHideAppRequest += new EventHandler(PhoneCTIActionTabController_OnHideAppRequest);
			control.OnGoToWeb += new EventHandler(PhoneCTIActionTabController_OnGoToWeb);
			control.OnUpdate += new EventHandler(PhoneCTIActionTabController_OnUpdate);
			control.OnShowSettings += new EventHandler(PhoneCTIActionTabController_OnShowSettings);
			control.OnShowAboutWindow+=new EventHandler(PhoneCTIActionTabController_OnShowAboutWindow);

			control.OnKillWindow += new EventHandler(PhoneCTIActionTabController_OnKillWindow);
			control.OnSendReportClick += new EventHandler(PhoneCTIActionTabController_OnSendReportClick);
			// Registered last, so state updates reach a fully wired view.
			InitStateObservation();
		}

		/// <summary>
		/// Each relay handler below re-raises the view event with this as sender; nothing happens
		/// when no subscriber is attached.
		/// </summary>
		void PhoneCTIActionTabController_OnSendReportClick(object sender, EventArgs e)
		{
			if (OnSendReportClick != null)
				OnSendReportClick(this, EventArgs.Empty);
		}

		void PhoneCTIActionTabController_OnKillWindow(object sender, EventArgs e)
		{
			if (OnKillWindow != null)
				OnKillWindow(this, EventArgs.Empty);
		}

		void PhoneCTIActionTabController_OnShowAboutWindow(object sender, EventArgs e)
		{
			if (OnShowAboutWindow != null)
				OnShowAboutWindow(this, EventArgs.Empty);
		}

		void PhoneCTIActionTabController_OnShowSettings(object sender, EventArgs e)
		{
			if (OnShowSettings != null)
				OnShowSettings(this, EventArgs.Empty);
		}
		void PhoneCTIActionTabController_OnUpdate(object sender, EventArgs e)
		{
			if (OnUpdate != null)
				OnUpdate(this, EventArgs.Empty);
		}
		void PhoneCTIActionTabController_OnGoToWeb(object sender, EventArgs e)
		{
			if (OnGoToWeb != null)
				OnGoToWeb(this, EventArgs.Empty);
		}
		/// <summary>
		/// Starts a conference on the contacts controller with the mode string, then shows the
		/// selection UI only when not in full sync and connected to the server. "Text" gives the
		/// text-conference prompt; any other value gives the phone prompt.
		/// </summary>
		public void PhoneCTIActionTabController_OnConfSelected(object sender, DataEventArgs<string> e)
		{
			(ContactsController as PhoneCTIContactsController).StartConference(e.Data);
			if (!(ContactsController as PhoneCTIContactsController).GetFullSync() && (ContactsController as PhoneCTIContactsController).IsConnectedToServer)
			{
				if (e.Data == "Text")
					ShowConference(I18N._("Select contacts for text conference"));
				else
					ShowConference(I18N._("Select contacts for phone conference"));
			}
		}

		/// <summary>
		/// Sets the view's conference flag, puts the history board into conference mode and shows
		/// the given text as the conference header.
		/// </summary>
		public void ShowConference(string text)
		{
			(control as ActionTabControl).IsConference = true;
			historyBoardController.Conference(true);
			(control as ActionTabControl).Part_ConferenceName.Text = text;
		}

		/// <summary>
		/// The bool payload is ignored; the lines window command runs the same way every time.
		/// </summary>
		private void PhoneCTIActionTabController_OnLinesSelected(object sender, DataEventArgs<bool> e)
		{
			LinesWindowCmd c = factory.AppCommandFactory.GetLinesWindowCmd();
			c.Execute();
		}

		private void PhoneCTIActionTabController_OnHideAppRequest(object sender, EventArgs e)
		{
			ShowOrHideMainWindowCmd showOrHideMainWindowCmd = factory.AppCommandFactory.GetShowOrHideMainWindowCmd();
			showOrHideMainWindowCmd.IsShow = false;
			showOrHideMainWindowCmd.Execute();
		}

		/// <summary>
		/// Builds a throwaway Contact whose comment and single phone number are both the given
		/// string; Phones.Last() is therefore that one phone.
		/// </summary>
		private void PhoneCTIActionTabController_OnSendSmsItemClick(object sender, DataEventArgs<string> e)
		{
			HandleCmd handleCmd = factory.AppCommandFactory.GetHandleCmd();
			handleCmd.Contact = new Contact { Comment = e.Data, Phones = new System.Collections.ObjectModel.ObservableCollection<Phone>() { new Phone() { Number = e.Data } } };
			handleCmd.Phone = handleCmd.Contact.Phones.Last();
			handleCmd.IsSelected = true;
			handleCmd.ClearSearchCriteria = true;
			handleCmd.RequestType = EMsgWndRequestType.Sms;
			handleCmd.Execute();
		}

		private void PhoneCTIActionTabController_OnExpandAllVisibilityChanged(object sender, DataEventArgs<Visibility> e)
		{
			control.SetExpandAllVisibility(e.Data);
		}

		private void PhoneCTIActionTabController_OnCallReject(object sender, EventArgs e)
		{
			if (OnCallReject != null)
				OnCallReject(this, new EventArgs());
		}

		/// <summary>
		/// Ignores the payload and always requests a visible book.
		/// </summary>
		public void PhoneCTIActionTabController_OnBookSelected(object sender, DataEventArgs<bool> e)
		{
			SetBookVisibilityCmd setBookVisibilityCmd = factory.AppCommandFactory.GetSetBookVisibilityCmd();
			setBookVisibilityCmd.IsVisible = true;
			setBookVisibilityCmd.Execute();
		}

		private void PhoneCTIActionTabController_OnGroupFromBookSelected(object sender, EventArgs e)
		{
			var cmd = factory.AppCommandFactory.FavoriteGroupsControllerCommandFactory.GetAddGroupsFromBookCmd();
			// Passes a list holding one new, empty Group.
			cmd.Groups = new List<Group> { new Group() };
			cmd.Execute();
		}

		private void PhoneCTIActionTabController_OnContactFromBookSelected(object sender, EventArgs e)
		{
			var cmd = factory.AppCommandFactory.FavoriteContactsControllerCommandFactory.GetAddContactsFromBookCmd();
			cmd.AddingMode = AddContactsFromBookCmd.Mode.AddToFavourites;
			cmd.Execute();
		}

		public void SetService(bool isOn, EServices serviceName, bool showConfig)
		{
			control.SetService(isOn, serviceName, showConfig);
		}

		/// <summary>
		/// Pushes the user to the view (through the AppUser setter), both favorites controllers and
		/// both book boards; contacts and history controllers are not updated here.
		/// </summary>
		public void UpdateAppUser(AppUser appUser)
		{
			AppUser = appUser;
			favoriteContactsController.AppUser = appUser;
			favoriteGroupsController.AppUser = appUser;
			bookBoardController.UpdateAppUser(appUser);
			peldavexBookBoardController.UpdateAppUser(appUser);
		}

		/// <summary>
		/// Has no backing field: reads and writes go straight to the view.
		/// </summary>
		private AppUser AppUser
		{
			get
			{
				return control.GetAppUser();
			}
			set
			{
				control.SetAppUser(value);
			}
		}

		/// <summary>
		/// Dials a number chosen in the view. A null number does nothing. Otherwise the number is
		/// looked up; a matching stored contact replaces the temporary one so the call uses it.
		/// LastUsed is then stamped with the current time and the call-or-transfer command runs.
		/// Example: "123" with no match calls a new contact whose Number is "123".
		/// </summary>
		private void PhoneCTIActionTabController_OnNumberSeleceted(object sender, DataEventArgs<string> e)
		{
			var contact = new Contact { Number = e.Data };
			FindContactByNumberCmd findContactByNumberCmd = factory.AppCommandFactory.FindContactByNumber();
			CallOrTransferCmd callOrTransferCmd = factory.AppCommandFactory.GetCallOrTransferCmd();

			if (contact.Number != null)
			{
				findContactByNumberCmd.Number = e.Data;
				findContactByNumberCmd.Execute();

				if (findContactByNumberCmd.Contact != null)
				{
					contact = findContactByNumberCmd.Contact;
				}
				contact.LastUsed = DateTime.Now;
				callOrTransferCmd.Contact = contact;
				callOrTransferCmd.Execute();
			}
		}

		void control_OnHistoryVisibility(object sender, DataEventArgs<bool> e)
		{
			// Only showing the history does anything; hiding it, or null args, is ignored.
			if (e != null && e.Data)
			{
				// Subscribers are told first, then the history-clear command runs.
				if (OnHistoryActivate != null)
					OnHistoryActivate(this, new DataEventArgs<bool>(true));
				HistoryClrCmd cmd = factory.Ctip2ControllerCommandsFactory.GetHistoryClrCmd();
				cmd.Execute();
			}
		}

		/// <summary>
		/// The settings button opens the login configuration page as a dialog.
		/// </summary>
		private void control_OnSettingsEvent(object sender, EventArgs e)
		{
			ShowSettingsCmd cmd = factory.AppCommandFactory.GetShowSettings();
			cmd.DialogMode = true;
			cmd.SettingsType = SettingsType.LoginConfiguration;
			cmd.Execute();
		}

		/// <summary>
		/// Both lists are refreshed because settings can change what they display.
		/// </summary>
		public void OnSettingsChanged()
		{
			ContactsController.RefreshContactsList();
			historyBoardController.RefreshHistory();
		}

		public void SendVisitors()
		{
			factory.AppCommandFactory.GetTransmitServicesCmd().Execute();
		}

		/// <summary>
		/// Creates each child controller around a view from the GUI factory; the dial board,
		/// contacts and history views all receive the action tab's search box.
		/// </summary>
		private void InitLocalControllers()
		{
			IGUIPhone _guiFactory = GUIPhoneCTIFactory.GetGui();
			dialBoardController = new PhoneCTIDialBoardController(_guiFactory.GetDialBoardControl(control.GetSearchBox()), factory);
			ContactsController = new PhoneCTIContactsController(_guiFactory.GetContactsControl(control.GetSearchBox()), factory);
			historyBoardController = new PhoneCTIHistoryBoardController(_guiFactory.GetHistoryBoardControl(control.GetSearchBox()), factory);
			bookBoardController = new PhoneCTIBookBoardController(_guiFactory.GetBookUserControl(), _guiFactory.GetBookWindow(), factory);
			peldavexBookBoardController = new PhoneCTIBookBoardController(_guiFactory.GetPeldavexBookUserControl(), null, factory);
			control.LinkBookControlPhone(_guiFactory.GetPeldavexBookUserControl());
			favoriteGroupsController = new PhoneCTIFavoriteGroupsController(_guiFactory.GetFavoriteGroupsDialog(), factory);
			favoriteContactsController = new PhoneCTIFavoriteContactsController(_guiFactory.GetFavoriteContactsDialog(), factory);
			// Book board commands are bound to the main book board, not the second one.
			factory.BookBoardControllerCmFactory = new BookBoardControllerCmFactory(bookBoardController);

			control.LinkHistoryBoard(historyBoardController.GetUserControl());
			control.LinkDialBoard(dialBoardController.GetUserControl());
			control.LinkContacts((ContactsController as PhoneCTIContactsController).GetUserControl());
			(ContactsController as PhoneCTIContactsController).OnChangeExpandEvent += new EventHandler<DataEventArgs<bool>>(contactsController_OnChangeExpandEvent);
			(ContactsController as PhoneCTIContactsController).ShowMainWindow += new EventHandler(PhoneCTIActionTabController_ShowMainWindow);
			(ContactsController as PhoneCTIContactsController).ShowStatePopup += new EventHandler<DataEventArgs<object>>(PhoneCTIActionTabController_ShowStatePopup);
			(ContactsController as PhoneCTIContactsController).ShowCommentPopup += new EventHandler<DataEventArgs<object>>(PhoneCTIActionTabController_ShowCommentPopup);
			// Search text goes to the history board only, while the filter index goes to the
			// contacts controller.
			control.OnFilterChange += new EventHandler<DataEventArgs<int>>(PhoneCTIActionTabController_OnFilterChange);
			control.OnSearchTextChange += new EventHandler<DataEventArgs<String>>(PhoneCTIActionTabController_OnSearchTextChange);
			control.OnExpandGroups += new EventHandler(PhoneCTIActionTabController_OnExpandGroups);
			control.OnAddContact += new EventHandler(PhoneCTIActionTabController_OnAddContact);
			control.OnAddGroup += new EventHandler(PhoneCTIActionTabController_OnAddGroup);
			// The view and the history board (below) share one add-to-conference handler.
			control.AddContactToConference += new EventHandler<DataEventArgs<Contact>>(control_AddContactToConference);
			control.CloseConferenceEvent += new EventHandler(control_CloseConferenceEvent);
			control.OkConferenceEvent += new EventHandler(control_OkConferenceEvent);
			(ContactsController as PhoneCTIContactsController).ShowHistoryForContact += new EventHandler<DataEventArgs<Contact>>(PhoneCTIActionTabController_ShowHistoryForContact);
			(ContactsController as PhoneCTIContactsController).OnStopConferenceEvent += new EventHandler<DataEventArgs<bool>>(PhoneCTIActionTabController_OnStopConferenceEvent);
			(ContactsController as PhoneCTIContactsController).OnAddToConferenceEvent += new EventHandler(PhoneCTIActionTabController_OnAddToConferenceEvent);
			historyBoardController.OnCallNumber += new EventHandler<DataEventArgs<Contact>>(historyBoardController_OnCallNumber);
			historyBoardController.OnClickNumber += new EventHandler<DataEventArgs<Contact>>(historyBoardController_OnClickNumber);
			historyBoardController.RefreshNotRespondedCalls += new EventHandler(historyBoardController_RefreshNotRespondedCalls);
			historyBoardController.OnClickFindContact += new EventHandler<DataEventArgs<string>>(historyBoardController_OnClickFindContact);
			historyBoardController.OnClickEditContact += new EventHandler<DataEventArgs<Contact>>(historyBoardController_OnClickEditContact);
			historyBoardController.AddContactToConference += new EventHandler<DataEventArgs<Contact>>(control_AddContactToConference);
			historyBoardController.OnFindHistoryForContact += new EventHandler<DataEventArgs<Contact>>(historyBoardController_OnFindHistoryForContact);
			historyBoardController.OnFindHistoryForConference += new EventHandler<DataEventArgs<String>>(historyBoardController_OnFindHistoryForConference);
			bookBoardController.OnEditContact += new EventHandler<DataEventArgs<Contact>>(bookBoardController_OnEditContact);
		}
		/// <summary>
		/// Forwards the sender unchanged.
		/// </summary>
		void PhoneCTIActionTabController_ShowCommentPopup(object sender, DataEventArgs<object> e)
		{
			if (ShowCommentPopup != null)
				ShowCommentPopup(sender, e);
		}

		void PhoneCTIActionTabController_ShowStatePopup(object sender, DataEventArgs<object> e)
		{
			if (ShowStatePopup != null)
				ShowStatePopup(sender, e);
		}

		/// <summary>
		/// When no conference is being gathered yet, starts a text conference as if "Text" had been
		/// chosen.
		/// </summary>
		private void PhoneCTIActionTabController_OnAddToConferenceEvent(object sender, EventArgs e)
		{
			if (!(control as ActionTabControl).IsConference)
				PhoneCTIActionTabController_OnConfSelected(sender, new DataEventArgs<string>("Text"));
		}

		void control_OkConferenceEvent(object sender, EventArgs e)
		{
			(ContactsController as PhoneCTIContactsController).OpenConference();
		}

		/// <summary>
		/// Closes the conference on the contacts controller, then notifies subscribers;
		/// EndConferenceGathering and OnEndCollectingConference also call this with null args.
		/// </summary>
		void control_CloseConferenceEvent(object sender, EventArgs e)
		{
			(ContactsController as PhoneCTIContactsController).CloseConference();
			if (OnConferenceClose != null)
				OnConferenceClose(this, System.EventArgs.Empty);
		}

		void control_AddContactToConference(object sender, DataEventArgs<Contact> e)
		{
			// Null contacts are ignored.
			if (e.Data != null)
				(ContactsController as PhoneCTIContactsController).ContactConferenceClick(e.Data);
		}

		/// <summary>
		/// Leaves conference mode on both the view flag and the history board; skipped when the
		/// view is not an ActionTabControl.
		/// </summary>
		void PhoneCTIActionTabController_OnStopConferenceEvent(object sender, DataEventArgs<bool> e)
		{
			if (control != null && control is ActionTabControl)//hack
			{
				(control as ActionTabControl).IsConference = false;
				historyBoardController.Conference(false);//CancelConference
			}
		}

		void PhoneCTIActionTabController_ShowMainWindow(object sender, EventArgs e)
		{
			if (ShowMainWindow != null)
				ShowMainWindow(this, EventArgs.Empty);
		}

		void historyBoardController_OnFindHistoryForContact(object sender, DataEventArgs<Contact> e)
		{
			PhoneCTIActionTabController_ShowHistoryForContact(sender, e);
		}

		void historyBoardController_OnFindHistoryForConference(object sender, DataEventArgs<String> e)
		{
			PhoneCTIActionTabController_ShowHistoryForConference(sender, e);
		}

		/// <summary>
		/// Book board edits open the editor with info set to true; history edits use false.
		/// </summary>
		public void bookBoardController_OnEditContact(object sender, DataEventArgs<Contact> e)
		{
			(ContactsController as PhoneCTIContactsController).EditContactOrGroup(e.Data, true);
		}

		public void DoOnEditContact(Contact con, bool info)
		{
			(ContactsController as PhoneCTIContactsController).EditContactOrGroup(con, info);
		}

		void PhoneCTIActionTabController_OnSearchTextChange(object sender, DataEventArgs<string> e)
		{
			historyBoardController.SetSearchText(e.Data);
		}

		/// <summary>
		/// Switches to contacts, then queues the paste at Background priority so it runs after the
		/// tab switch's pending work. PasteInSearchBox queues again, so the text lands two
		/// dispatcher passes later.
		/// </summary>
		void historyBoardController_OnClickFindContact(object sender, DataEventArgs<string> e)
		{
			ShowContacts();
			(control as System.Windows.Controls.UserControl).Dispatcher.BeginInvoke(new Action(delegate
			{
				PasteInSearchBox(e.Data);
			}),
			System.Windows.Threading.DispatcherPriority.Background);
		}

		void historyBoardController_OnClickEditContact(object sender, DataEventArgs<Contact> e)
		{
			(ContactsController as PhoneCTIContactsController).EditContactOrGroup(e.Data, false);
		}

		/// <summary>
		/// Selects tab index 2 and pastes a quoted query of the contact's comment, a plus sign and
		/// its default number. Example: comment Office, number 100 gives "Office+100" in quotes. A
		/// null contact throws when the queued delegate runs.
		/// </summary>
		void PhoneCTIActionTabController_ShowHistoryForContact(object sender, DataEventArgs<Contact> e)
		{
			control.GetTabs().SelectedIndex = 2;
			(control as System.Windows.Controls.UserControl).Dispatcher.BeginInvoke(new Action(delegate
			{
				PasteInSearchBox('"' + e.Data.Comment + "+" + e.Data.DefaultNumberTextWithCLIR + '"');
			}),
			System.Windows.Threading.DispatcherPriority.Background);
		}

		/// <summary>
		/// Same as above, with the localized word for conference and the conference string.
		/// </summary>
		void PhoneCTIActionTabController_ShowHistoryForConference(object sender, DataEventArgs<String> e)
		{
			control.GetTabs().SelectedIndex = 2;
			(control as System.Windows.Controls.UserControl).Dispatcher.BeginInvoke(new Action(delegate
			{
				PasteInSearchBox('"' + I18N._("Conference") + "+" + e.Data + '"');
			}),
			System.Windows.Threading.DispatcherPriority.Background);
		}

		/// <summary>
		/// Recounts unread calls unless the user can see them: the view is visible, the history tab
		/// is selected and the window was activated. Only HistoryRow entries with Unread true
		/// count. Example: three HistoryRow entries, two unread, set HistoryNumber to 2.
		/// </summary>
		public void historyBoardController_RefreshNotRespondedCalls(object sender, EventArgs e)
		{
			if (!(control as System.Windows.Controls.UserControl).IsVisible || control.GetTabs().SelectedItem != control.GetTabHistory() || !Window.GetWasActivated())
				{
					AppUser.HistoryNumber = AppUser.History.Where(r => r is HistoryRow && (r as HistoryRow).Unread).Count();
				}
		}

		/// <summary>
		/// Calls the contact's first phone, so Phones must not be empty.
		/// </summary>
		private void historyBoardController_OnCallNumber(object sender, DataEventArgs<Contact> e)
		{
			PhoneCTIContactsController con = ContactsController as PhoneCTIContactsController;
			con.control_OnContactWith(this, new DataEventMultiArgs<object, object>(e.Data, e.Data.Phones[0]));
		}

		private void historyBoardController_OnClickNumber(object sender, DataEventArgs<Contact> e)
		{
			PhoneCTIContactsController con = ContactsController as PhoneCTIContactsController;
			// Uses the configured double-click action for the click.
			con.control_OnContactClicking(this,
				new DataEventMultiArgs<DoubleClickAction?, Contact>(Properties.GalroliaSettings.Default.DoubleClickingAction, e.Data));
		}

		/// <summary>
		/// On hide, the search box is also reset for the next time the window opens.
		/// </summary>
		public void OnMainWindowVisibilityChanged(bool visible)
		{
			bookBoardController.SetMainVisibility(visible);
			if (!visible)
			{
				ClearSearchBox();
			}
		}

		public void PhoneCTIActionTabController_OnAddGroup(object sender, EventArgs e)
		{
			(ContactsController as PhoneCTIContactsController).OnAddGroup();
		}

		public void PhoneCTIActionTabController_OnAddContact(object sender, EventArgs e)
		{
			(ContactsController as PhoneCTIContactsController).OnAddContact();
		}

		public void PhoneCTIActionTabController_OnExpandGroups(object sender, EventArgs e)
		{
			(ContactsController as PhoneCTIContactsController).OnExandGroups();
		}

		private void PhoneCTIActionTabController_OnFilterChange(object sender, DataEventArgs<int> e)
		{
			(ContactsController as PhoneCTIContactsController).OnFilterChange(e.Data);
		}

		void contactsController_OnChangeExpandEvent(object sender, DataEventArgs<bool> e)
		{
			control.SetIsAnyNodeExpanded(e.Data);
		}

		public void ShowNotRespondedHistoryFilter()
		{
			historyBoardController.ShowNotRespondedHistoryFilter();
		}

		/// <summary>
		/// With ClearFilters off, the search text is only selected, so new typing replaces it; with
		/// it on, the text is cleared and tab 0 is selected. Both paths notify the dial board and
		/// contacts of the restore.
		/// </summary>
		public void ClearSearchBox()
		{
			if (!GalroliaSettings.Default.ClearFilters)
			{
				control.GetSearchBox().SelectAll();
			}
			else
			{
				control.GetSearchBox().Clear();
				control.GetTabs().SelectedIndex = 0;
			}
			dialBoardController.OnRestoreFromTray();
			(ContactsController as PhoneCTIContactsController).OnRestoreFromTray();
		}

		/// <summary>
		/// Null or empty input clears the box; other input is appended. Example: box "12", p "3"
		/// gives "123". Both run later on the view's dispatcher and leave focus in the box.
		/// </summary>
		public void AddTosearchBox(string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				(control as ActionTabControl).Dispatcher.BeginInvoke(new Action(() =>
					{
						control.GetSearchBox().Clear();
						control.GetSearchBox().Focus();
					}));
			}
			else
			{
				(control as ActionTabControl).Dispatcher.BeginInvoke(new Action(delegate
				{
					control.GetSearchBox().Text += p;
					control.GetSearchBox().Focus();
				}));
			}

		}

		/// <summary>
		/// Replaces the whole search text, queued on the view's dispatcher.
		/// </summary>
		public void PasteInSearchBox(string text)
		{
			(control as ActionTabControl).Dispatcher.BeginInvoke(new Action(delegate
			{
				control.GetSearchBox().Text = text;
			}));
		}

		/// <summary>
		/// Senders that are not IBookStreamHandler are ignored; true assigns the handler to book
		/// search, false releases it.
		/// </summary>
		void contactsController_OnAddBookDataSink(object sender, DataEventArgs<bool> e)
		{
			IBookStreamHandler handler = sender as IBookStreamHandler;
			if (handler != null)
			{
				if (e.Data)
				{
					AssignHandlerCmd assignHandlerCmd = factory.BookSearchCmdFactory.GetAssignHandlerCmd();
					assignHandlerCmd.Handler = handler;
					assignHandlerCmd.Execute();
				}
				else
				{
					ReleaseHandlerCmd releaseHandlerCmd = factory.BookSearchCmdFactory.GetReleaseHandlerCmd();
					releaseHandlerCmd.Handler = handler;
					releaseHandlerCmd.Execute();
				}
			}
		}

		/// <summary>
		/// Creates the content handler and registers it with book search so search results reach
		/// it.
		/// </summary>
		private void InitBookContentHandler()
		{
			bookContentHandler = new BookContentHandler(factory.BookCommandFactory);
			AssignHandlerCmd assignHandlerCmd = factory.BookSearchCmdFactory.GetAssignHandlerCmd();
			assignHandlerCmd.Handler = bookContentHandler;
			assignHandlerCmd.Execute();
		}

		private void BindBookContentHandlerWithBookController()
		{
		}

		internal override IWPFControl GetUserControl()
		{
			return control;
		}

		public bool NewEvent(Events.AbstactEvent data)
		{
			throw new NotImplementedException();
		}

		#region IActionTabController Members
		/// <summary>
		/// Each Serve method passes one object to the command's Visit method: this controller or
		/// one child controller.
		/// </summary>
		public void ServeActionTabController(AppCommand command)
		{
			command.VisitActionTabController(this);
		}

		public void ServeContactsController(AppCommand command)
		{
			command.VisitContactsController(ContactsController as PhoneCTIContactsController);
		}

		public void ServeHistoryBoardController(AppCommand command)
		{
			command.VisitHistoryBoardController(historyBoardController);
		}

		public void ServeBookBoardController(AppCommand command)
		{
			command.VisitBookBoardController(bookBoardController);
		}

		public void ServeDialBoardController(AppCommand command)
		{
			command.VisitDialBoardController(dialBoardController);
		}

		public void IsHistoryModified()
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IActionTabControllerElement Members
		public event EventHandler<DataEventArgs<bool>> OnHistoryActivate;

		/// <summary>
		/// Returns false when there is no view.
		/// </summary>
		public bool IsHistoryVisible()
		{
			bool res = false;
			if (control != null)
			{
				res = control.IsHistoryVisible();
			}
			return res;
		}

		public void ShowHistory()
		{
			if (control != null)
			{
				control.GetTabs().SelectedItem = control.GetTabHistory();
			}
		}

		/// <summary>
		/// Switches to the history tab; the search box is cleared only on request.
		/// </summary>
		public void ShowHistory(bool clearSearchBox)
		{
			if (control != null)
			{
				control.GetTabs().SelectedItem = control.GetTabHistory();
				if (clearSearchBox)
					control.GetSearchBox().Clear();
			}
		}

		public void ShowPhone()
		{
			if (control != null)
			{
				control.GetTabs().SelectedItem = control.GetTabDialBoard();
			}
		}

		public void ShowContacts()
		{
			if (control != null)
			{
				control.ShowContacts();
			}
		}

		public IContactsController ContactsController { get; set; }

		/// <summary>
		/// Makes the view's history marker flash.
		/// </summary>
		public void NotifyInLostCall()
		{
			control.MarkHistoryFlash();
		}

		public void EndConferenceGathering()
		{
			// Closes only while conference mode is on, so repeated calls are harmless.
			if ((control as ActionTabControl).IsConference)
			{
				control_CloseConferenceEvent(this, null);
			}
		}
		#endregion
		/// <summary>
		/// Restores contacts, dial board and history before the view itself.
		/// </summary>
		public void RestoreState()
		{
			ContactsController.RestoreState();
			dialBoardController.RestoreState();
			historyBoardController.RestoreState();
			control.RestoreState();
		}

		#region IPhoneStateObserver Members
		/// <summary>
		/// Registers DoOnState with the phone state controller as the state-change handler.
		/// </summary>
		private void InitStateObservation()
		{
			AddStateObserverCmd findContactCmd = factory.PhoneStateCtrlCmdsFactory.GetAddStateObserverCmd();
			findContactCmd.Handler = DoOnState;
			findContactCmd.Execute();
		}

		/// <summary>
		/// Passes each reported state element straight to the view.
		/// </summary>
		private void DoOnState(object sender, DataEventArgs<IBaseStateElement>  e)
		{
			control.AppCurrentState(e.Data);
		}

		#endregion

		public void ServeFavoriteContactsController(AppCommand cmd)
		{
			cmd.VisitFavoriteContactsController(favoriteContactsController);
		}

		public void ServeFavoriteGroupsController(AppCommand cmd)
		{
			cmd.VisitFavoriteGroupsController(favoriteGroupsController);
		}

		/// <summary>
		/// Closes the gathering only when the contacts controller reports a voice conference.
		/// </summary>
		internal void OnEndCollectingConference()
		{
			if ((ContactsController as PhoneCTIContactsController).IsConferenceVoice())
			{
				control_CloseConferenceEvent(this, null);
			}
		}

		/// <summary>
		/// Passes the key-blocking flag to the view.
		/// </summary>
		public void BlockKeyDown(bool p)
		{
			control.BlockKeyDown(p);
		}
	}
}
