/*
 * Looks up a Contact by phone number in the phone database controller and exposes it together with
 * its comment. The class is an AppCommand, which gives it the shared facade and done flag. It also
 * implements the DatabaseCmd interface, so the facade's ServeDatabaseController can call
 * VisitPhoneCTIDatabaseController back. The caller sets Number, runs Execute, then reads Contact
 * and Comment.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Model.ModelApi;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.Model.PhoneCTI;
using SeldaRix.Data;


namespace QualaZo.Controller.ViewController.Commands
{
	class FindContactByNumberCmd : AppCommand, DatabaseCmd
	{
		string _Number;
		/// <summary>
		/// Number can only be written from outside; the database visit is what reads it.
		/// </summary>
		internal string Number
		{
			private get { return _Number; }
			set { _Number = value; }
		}

		Contact _Contact;
		/// <summary>
		/// Contact and Comment can only be read from outside and are filled in by the database
		/// visit.
		/// </summary>
		internal Contact Contact
		{
			get { return _Contact; }
			private set { _Contact = value; }
		}

		string _Comment;
		internal string Comment
		{
			get { return _Comment; }
			private set { _Comment = value; }
		}

		internal FindContactByNumberCmd(IAppContentFacade fcd)
			: base(fcd)
		{

		}

		public override bool Execute()
		{
			// Comment is cleared first, so a lookup that finds no contact, or is never dispatched,
			// leaves an empty string instead of the previous run's comment.
			Comment = string.Empty;
			facade.ServeDatabaseController(this);
			return done;
		}

		public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
		{
			// The lookup result is stored even when it is null, so after a miss Contact is null
			// while Comment keeps the empty string set in Execute.
			Contact c = controller.FindContact(Number);
			if (c != null)
			{
				Comment = c.Comment;
			}
			Contact = c;
		}

		#region notused
		/// <summary>
		/// These AppCommand visits are empty, so handing this command to any other controller
		/// changes nothing.
		/// </summary>
		internal override void VisitStateController(IStateController controller)
		{
		}

		internal override void VisitDisplayController(IDisplayController controller)
		{
		}

		internal override void VisitActionTabController(IActionTabController controller)
		{
		}

		internal override void VisitFunctionTabController(IFunctionTabController controller)
		{
		}

		internal override void VisitAppCanvasController(ICanvasController controller)
		{
		}

		internal override void VisitContactsController(ViewController.PhoneCTI.IContactsControllerPhone controller)
		{
		}

		internal override void VisitDisplayWindowController(ViewController.PhoneCTI.IDisplayWindowController controller)
		{
		}

		internal override void VisitHistoryBoardController(IHistoryBoardController controller)
		{
		}

		internal override void VisitAppController(IGuiController controller)
		{
		}

		internal override void VisitDialBoardController(ViewController.PhoneCTI.IDialBoardControlller controller)
		{
		}

		internal override void VisitServicesPanelController(IServicesPanelController controller)
		{
		}

		internal override void VisitBookBoardController(IBookBoardController controller)
		{
		}

		internal override void VisitSmsReceiverController(ITrayNotificationController controller)
		{
		}

		internal override void VisitFavoriteContactsController(ViewController.PhoneCTI.IFavoriteContactsControllerPhone controller)
		{
		}

		internal override void VisitFavoriteGroupsController(ViewController.PhoneCTI.IFavoriteGroupsControllerPhone controller)
		{
		}

		internal override void VisitCallController(ICallController controller)
		{
		}

		internal override void VisitLinesController(ViewController.PhoneCTI.ILinesController controller)
		{
		}

		internal override void VisitMultimediaController(Voip.IMultimediaController controller)
		{
		}
		#endregion
	}
}
