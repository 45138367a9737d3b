/*
 * Connects the dial board view to the command layer. The constructor subscribes to the view's
 * events, and each handler takes a command from the factory, fills it from the event data and
 * executes it. Dialed digits go out either as SIP DTMF or as a CTIP2 send-digit command, depending
 * on settings and terminal type. Contact lookups wrap a database find sub-command inside a book
 * search command, and only a failed find shows a dialog. While the view is visible the controller
 * registers itself as a book stream handler, and it releases that registration when the view is
 * hidden.
 */
namespace QualaZo.Controller.ViewController.PhoneCTI.ActionTab
{
	using System;
	using System.Linq;
	using QualaZo.Controller.Commands;
	using QualaZo.Controller.Model.Ctip2ControllerCommands.Calls;
	using QualaZo.Controller.Model.BookSearchControllerCommands;
	using QualaZo.Controller.Model.PhoneStateController.Commands;
	using QualaZo.Model.Communication.Protocols.Ctip2.Params;
	using QualaZo.Model.Communication.Protocols.Ctip2.Params.DBInerParams;
	using QualaZo.Model.ModelApi.Communication;
	using QualaZo.Model.ModelApi.Communication.Ctip2.Calls;
	using QualaZo.QualaZo_II.Tools;
	using QualaZo.View.ViewApi.ActionTab;
	using SeldaRix.Data;
	using QualaZo.Controller.ViewController.Common;
	using FindSubCmd = QualaZo.Controller.Model.Ctip2ControllerCommands.DB.FindSubCmd;
    using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab;
    using QualaZo.Properties;
    using QualaZo.Controller.ViewController.Commands;
    using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;
    using Galrolia.Localization;

	internal class PhoneCTIDialBoardController : WpfGuiController, IDialBoardControlller, QualaZo.Controller.Model.Redirector.IBookStreamHandler
	{
		#region Private data
		private IDialBoardControl control;
		private CommandFactory factory;
        /// <summary>
        /// The user lives on the concrete DialBoardControl rather than in this class, so both
        /// accessors cast the control. The cast yields null for any other IDialBoardControl
        /// implementation.
        /// </summary>
        private AppUser AppUser
        {
            get { return (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.DialBoardControl).AppUser; }
            set { (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.DialBoardControl).AppUser = value; }
        }
        #endregion

		internal PhoneCTIDialBoardController(IDialBoardControl ctrl, CommandFactory fctr)
		{
			control = ctrl;
			factory = fctr;

			control.OnSelectEvent += new EventHandler<DataEventArgs<string>>(control_OnSelectEvent);
			control.OnConfirmEvent += new EventHandler(control_OnConfirmEvent);
			control.OnShoweContacts += new EventHandler(control_OnShoweContacts);
			control.OnSaveAsContactEvent += new EventHandler<DataEventMultiArgs<string, string>>(control_OnSaveAsContactEvent);
			control.OnAskForContactEvent += new EventHandler<DataEventArgs<BookSearchCriteria>>(control_OnAskForContactEvent);
			control.IsVisibleCh += new EventHandler<DataEventArgs<bool>>(control_IsVisibleCh);
			control.OnDialEvent += new EventHandler<DataEventArgs<string>>(control_OnDialEvent);
		}

		void control_OnDialEvent(object sender, DataEventArgs<string> e)
		{
			// A null or empty digit string sends nothing.
			if (!string.IsNullOrEmpty(e.Data))
			{
                // The SIP path needs all four conditions: a user, a non-empty terminal type, the
                // VOIP setting on, and a terminal type equal to the name of CTSoIP. For example, a
                // "CTSoIP" terminal with IsUsingVOIP false still goes through SendDigitCmd.
                if (AppUser != null && !string.IsNullOrEmpty(AppUser.TerminalType) && Properties.GalroliaSettings.Default.IsUsingVOIP && AppUser.TerminalType == ETerminalType.CTSoIP.ToString())
                {
                    // When FirstCR has no value the digits are dropped without any message.
                    if (factory.SIPFactory.FirstCR.HasValue)
                        factory.SIPFactory.SendDTMF(factory.SIPFactory.FirstCR.Value, e.Data);
                }
                else
                {
                    SendDigitCmd cmd = factory.Ctip2ControllerCommandsFactory.GetSendDigitCmd();
                    cmd.Param = new SendDigitParam();
                    cmd.Param.Digits = e.Data;
                    cmd.Execute();
                }
			}
		}

		/// <summary>
		/// Builds a new contact with one phone number from Data2 and puts the name from Data1 in
		/// Comment. It then switches the pause-mode timer off and opens the contact editor.
		/// </summary>
		void control_OnSaveAsContactEvent(object sender, DataEventMultiArgs<string, string> e)
		{
            Contact contact = new Contact();
            contact.Phones.Add(new Phone { Number = e.Data2 });
            string name = e.Data1;
            contact.Comment = name;

            PauseModeTimerCmd pauseCmd = factory.PhoneStateCtrlCmdsFactory.GetPauseModeTimerCmd();
            pauseCmd.TimerOn = false;
            pauseCmd.Execute();

            EditContactCmd cmd = factory.AppCommandFactory.EditContactControllerCommandFactory.GetEditContactCmd();
            cmd.Contact = contact;

            contact.AppUser = this.AppUser;
            cmd.Contact.AppUser = this.AppUser;
            // This needs a non-null AppUser that has at least one group. With no groups, First()
            // throws InvalidOperationException.
            cmd.ContactParent = contact.AppUser.Groups.First();
            cmd.Groups = contact.AppUser.Groups;
            cmd.Title = I18N._("Add Contact");
            cmd.Info = false;
            cmd.OnResult = new OnResultHandler(cmd_OnResult);
			cmd.Execute();
		}

        /// <summary>
        /// Runs after the editor closes. It passes the resulting contact, the third event value, to
        /// the update command.
        /// </summary>
        void cmd_OnResult(object sender, DataEventMultiArgs<Group, string, Contact> e)
        {
            UpdateContactCmd updateContactCmd = factory.AppCommandFactory.GetUpdateContact();
            updateContactCmd.ContactButton = e.Data3;
            updateContactCmd.Execute();
        }

		void control_OnShoweContacts(object sender, EventArgs e)
		{
            SetContactsVisibilityCmd cmd = factory.AppCommandFactory.GetSetContactsVisibilityCmd();
            cmd.IsVisible = true;
            cmd.Execute();
        }

        /// <summary>
        /// With ClearFilters off, the previous number is kept but selected, so typing replaces it.
        /// With ClearFilters on, the number is emptied.
        /// </summary>
        public void OnRestoreFromTray()
        {
            if (!Properties.GalroliaSettings.Default.ClearFilters)
            {
                (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.DialBoardControl).PART_number.SelectAll();
            }
            else
            {
                (control as QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.ActionTab.DialBoardControl).PART_number.Clear();
            }
        }

		void control_OnAskForContactEvent(object sender, DataEventArgs<BookSearchCriteria> e)
		{
			FindInBookCmd cmd = factory.BookSearchCmdFactory.GetFindInBookCmd();
			cmd.Criteria = e.Data;

			// Filter.Value assumes the criteria carries a filter field. A criteria with no filter
			// throws InvalidOperationException here.
			FilterParam filter = new FilterParam() { Field = e.Data.Filter.Value, Mask = e.Data.Mask };
			FindSubCmd subFindCmd = factory.Ctip2ControllerCommandsFactory.GetFindSubCmd();
			subFindCmd.Param = new DBFindParam()
			{
				Index = e.Data.Position,
				Size = e.Data.Size,
				Source = e.Data.Source,
				Filter = filter
			};
			// The result handler is attached before the find runs, so a failure raised during
			// Execute is still shown.
			subFindCmd.OnResult += new EventHandler<DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.DB.IFindSubCmd, ICmdResult>>(subFind_OnResult);
			cmd.FindCmd = subFindCmd;

			cmd.Execute();
		}

		void subFind_OnResult(object sender, DataEventMultiArgs<QualaZo.Controller.Model.Ctip2ControllerCommands.DB.IFindSubCmd, ICmdResult> e)
		{
			// Only a negative result produces UI here, as an OK-only information dialog showing
			// the code passed through HumanNA.Get. Any other result is ignored by this handler.
			ICmdNegativeResult bad = e.Data2 as ICmdNegativeResult;
			if (bad != null)
			{
				QualaZo.Controller.ViewController.Dialogs.IDialogControl dlg = factory.GuiDialog.GetDialogControl();
				dlg.Icon = QualaZo.Controller.ViewController.Dialogs.DialogIcon.ICON_INFORMATION;
				dlg.Type = QualaZo.Controller.ViewController.Dialogs.DialogType.DIALOG_OK;
				dlg.ShowModal(string.Format(I18N._("Operation failed: {0}"), HumanNA.Get(bad.Code)), string.Empty);
			}
		}

		void control_OnConfirmEvent(object sender, EventArgs e)
		{
            factory.PhoneStateCtrlCmdsFactory.GetConfirmSelectedCmd().Execute();
		}

		void control_IsVisibleCh(object sender, DataEventArgs<bool> e)
		{
			AddMeToBookDataSink(e.Data);
		}

		#region IWPFGuiController implementation
		internal override QualaZo.View.ViewApi.IWPFControl GetUserControl()
		{
			return control;
		}
		#endregion

		void control_OnSelectEvent(object sender, DataEventArgs<string> e)
		{
            // The selected number is wrapped in a fresh Contact bound to the current user. No book
            // entry is looked up.
            ContactPhoneSelectedCmd cmd = factory.PhoneStateCtrlCmdsFactory.GetContactPhoneSelectedCmd();
            cmd.ContactPhone = new Contact();
            cmd.ContactPhone.Number = e.Data;
            cmd.ContactPhone.AppUser = this.AppUser;
            cmd.Execute();
		}

		#region IDialBoardControlller implementation
		public void RestoreState()
		{
			control.RestoreState();
		}

		public void ResponseOnAskForContact(object sender, DataEventArgs<IContactInfo> contact)
		{
			// A null argument and an argument whose Data is null both end in
			// AskForContactResult(null).
			if (contact != null)
			{
				// specific contact/contacts
				control.AskForContactResult(contact.Data);
			}
			else
			{
				// no contact
				control.AskForContactResult(null);
			}
		}
		#endregion

		#region IBookStreamHandler
		/// <summary>
		/// A search this controller asked for starts here while it is the top handler; it only takes
		/// the results (ResponseOnAskForContact), so there is nothing to reset.
		/// </summary>
		public void NewSearch(BookSearchCriteria criteria)
		{
		}
		#endregion

		#region Private methods
		/// <summary>
		/// True registers this controller as the book search handler and false releases it.
		/// Visibility changes drive the choice, so registration follows whether the dial board is
		/// shown.
		/// </summary>
		private void AddMeToBookDataSink(bool add)
		{
			if (add == true)
			{
				AssignHandlerCmd cmd = factory.BookSearchCmdFactory.GetAssignHandlerCmd();
				cmd.Handler = this;
				cmd.Execute();
			}
			else
			{
				ReleaseHandlerCmd cmd = factory.BookSearchCmdFactory.GetReleaseHandlerCmd();
				cmd.Handler = this;
				cmd.Execute();
			}
		}
        #endregion

        public void UpdateAppUser(AppUser appUser)
        {
            this.AppUser = appUser;
        }

        /// <summary>
        /// Double dispatch: the command runs its dial-board-specific logic against this controller.
        /// </summary>
        public void ServeDialBoardController(QualaZo.Controller.ViewController.Commands.AppCommand command)
        {
            command.VisitDialBoardController(this);
        }
    }
}
