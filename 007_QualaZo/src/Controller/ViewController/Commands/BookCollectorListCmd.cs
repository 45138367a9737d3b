/*
 * A view command whose Execute asks the facade to serve the book board controller and returns
 * whether that visit happened. Only VisitBookBoardController completes, by setting done. The other
 * overridden visits throw NotImplementedException, while the peldavex lines visit keeps the empty
 * base body.
 */
using System;
using System.Windows;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Voip;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.ViewController.Commands {
	internal class BookCollectorListCmd : AppCommand {
		internal BookCollectorListCmd(
			IAppContentFacade fcd
		) : base( fcd ) { }

		/// <summary>
		/// done is set only inside the visit, so false means the facade called
		/// VisitBookBoardController neither in this run nor in any earlier one, since the flag is
		/// never cleared.
		/// </summary>
		public override bool Execute() {
			facade.ServeBookBoardController( this );
			return done;
		}

		/// <summary>
		/// Execute requests only the book board controller, so a visit from any other controller
		/// kind fails with NotImplementedException raised back through whoever served the command.
		/// </summary>
		internal override void VisitStateController( IStateController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitDisplayController( IDisplayController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitActionTabController( IActionTabController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitFunctionTabController( IFunctionTabController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitAppCanvasController( ICanvasController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitHistoryBoardController( IHistoryBoardController controller ) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// The controller argument is not read; the visit only records that the book board
		/// controller was reached.
		/// </summary>
		internal override void VisitBookBoardController( IBookBoardController controller ) {
			done = true;
		}

		internal override void VisitServicesPanelController( IServicesPanelController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitMultimediaController( IMultimediaController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitDisplayWindowController( IDisplayWindowController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitContactsController( IContactsControllerPhone controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitAppController( IGuiController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitDialBoardController( IDialBoardControlller controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitSmsReceiverController( ITrayNotificationController controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitFavoriteContactsController( QualaZo.Controller.ViewController.PhoneCTI.IFavoriteContactsControllerPhone controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitFavoriteGroupsController( QualaZo.Controller.ViewController.PhoneCTI.IFavoriteGroupsControllerPhone controller ) {
			throw new NotImplementedException();
		}

		internal override void VisitCallController( ICallController controller ) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// A VisitPeldavexLinesConfigController call falls through to the empty base method and
		/// leaves done unchanged.
		/// </summary>
		internal override void VisitLinesController( QualaZo.Controller.ViewController.PhoneCTI.ILinesController controller ) {
			throw new NotImplementedException();
		}

	}
}
