/*
 * Base for the view commands, using a visitor scheme. A subclass Execute asks the facade to serve
 * the command to one controller, and that controller calls back the matching Visit method. Every
 * Visit method does nothing by default, so a command overrides only the ones it needs. The done
 * flag carries the outcome from the visit back to the value Execute returns.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Voip;
using QualaZo.Controller.ViewController.PhoneCTI;
using Galrolia.Localization;

namespace QualaZo.Controller.ViewController.Commands {
	internal abstract class AppCommand : IAbstractCommand {
		/// <summary>
		/// Set once by the constructor; subclasses use it in Execute to choose which controller
		/// serves them.
		/// </summary>
		protected IAppContentFacade facade;
		/// <summary>
		/// One Visit method per controller kind; a command overrides the ones it acts on.
		/// </summary>
		internal virtual void VisitStateController( IStateController controller ) { }
		internal virtual void VisitDisplayController( IDisplayController controller ) { }
		internal virtual void VisitActionTabController( IActionTabController controller ) { }
		internal virtual void VisitFunctionTabController( IFunctionTabController controller ) { }
		internal virtual void VisitAppCanvasController( ICanvasController controller ) { }
		internal virtual void VisitAppController( IGuiController controller ) { }
		internal virtual void VisitDialBoardController( IDialBoardControlller controller ) { }
		internal virtual void VisitContactsController( IContactsControllerPhone controller ) { }
		internal virtual void VisitCallController( ICallController controller ) { }
		internal virtual void VisitLinesController( QualaZo.Controller.ViewController.PhoneCTI.ILinesController controller ) { }
		internal virtual void VisitHistoryBoardController( IHistoryBoardController controller ) { }
		internal virtual void VisitServicesPanelController( IServicesPanelController controller ) { }
		internal virtual void VisitBookBoardController( IBookBoardController controller ) { }
		internal virtual void VisitMultimediaController( IMultimediaController controller ) { }
		internal virtual void VisitDisplayWindowController( QualaZo.Controller.ViewController.PhoneCTI.IDisplayWindowController controller ) { }
		internal virtual void VisitSmsReceiverController( ITrayNotificationController controller ) { }
		internal virtual void VisitFavoriteContactsController( IFavoriteContactsControllerPhone controller ) { }
		internal virtual void VisitFavoriteGroupsController( IFavoriteGroupsControllerPhone controller ) { }
		internal virtual void VisitPeldavexLinesConfigController( IPeldavexConfigLineController controller ) { }
		
		protected AppCommand( IAppContentFacade appFacade ) {
			facade = appFacade;
		}

		/// <summary>
		/// Starts false and is set only by subclass visits; this base never resets it.
		/// </summary>
		protected bool done = false;
		/// <summary>
		/// Each subclass picks its controller through a facade Serve method and returns done
		/// afterwards.
		/// </summary>
		public abstract bool Execute();
	}
}
