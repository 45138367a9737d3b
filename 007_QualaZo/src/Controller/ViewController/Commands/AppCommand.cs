using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Voip;
using QualaZo.Controller.ViewController.PhoneCTI;
using Galrolia.Localization;

namespace QualaZo.Controller.ViewController.Commands {
	/// <summary>
	/// Base for commands dispatched through the app facade; each facade Serve method calls back the
	/// matching Visit method on the command.
	/// </summary>
	internal abstract class AppCommand : IAbstractCommand {
		protected IAppContentFacade facade;
		/// <summary>
		/// One Visit method per controller kind; adding a controller kind requires an override in
		/// every concrete command.
		/// </summary>
		internal abstract void VisitStateController( IStateController controller );
		internal abstract void VisitDisplayController( IDisplayController controller );
		internal abstract void VisitActionTabController( IActionTabController controller );
		internal abstract void VisitFunctionTabController( IFunctionTabController controller );
		internal abstract void VisitAppCanvasController( ICanvasController controller );
		internal abstract void VisitAppController( IGuiController controller );
		internal abstract void VisitDialBoardController( IDialBoardControlller controller );
		internal abstract void VisitContactsController( IContactsControllerPhone controller );
		internal abstract void VisitCallController( ICallController controller );
		internal abstract void VisitLinesController( QualaZo.Controller.ViewController.PhoneCTI.ILinesController controller );
		internal abstract void VisitHistoryBoardController( IHistoryBoardController controller );
		internal abstract void VisitServicesPanelController( IServicesPanelController controller );
		internal abstract void VisitBookBoardController( IBookBoardController controller );
		internal abstract void VisitMultimediaController( IMultimediaController controller );
		internal abstract void VisitDisplayWindowController( QualaZo.Controller.ViewController.PhoneCTI.IDisplayWindowController controller );
		internal abstract void VisitSmsReceiverController( ITrayNotificationController controller );
		internal abstract void VisitFavoriteContactsController( IFavoriteContactsControllerPhone controller );
		internal abstract void VisitFavoriteGroupsController( IFavoriteGroupsControllerPhone controller );
		
		protected AppCommand( IAppContentFacade appFacade ) {
			facade = appFacade;
		}

		/// <summary>
		/// Set by a Visit method during Execute; Execute returns it to report whether the target
		/// controller was reached.
		/// </summary>
		protected bool done = false;
		public abstract bool Execute();
	}
}
