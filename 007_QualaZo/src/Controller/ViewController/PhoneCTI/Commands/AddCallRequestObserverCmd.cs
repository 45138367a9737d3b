/*
 * Subscribes Handler to the display window controller's OnCallRequestChangeEvent, whose arguments
 * carry a nullable CallRequest. Execute asks the AppCommand facade to serve the display window
 * controller. The callback subscribes the handler and sets the inherited done flag, which Execute
 * returns. The other AppCommand visits are empty, so handing this command to any other controller
 * does nothing.
 */
using QualaZo.Controller.ViewController.Commands;
using QualaZo.QualaZo_II.Tools;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using System;

namespace QualaZo.Controller.ViewController.PhoneCTI.Commands
{
	class AddCallRequestObserverCmd : AppCommand
	{
		internal AddCallRequestObserverCmd(IAppContentFacade fcd)
			: base(fcd)
		{

		}

		/// <summary>
		/// Handler must be assigned before Execute, because the visit subscribes whatever this
		/// field holds at that moment.
		/// </summary>
		public EventHandler<DataEventArgs<CallRequest?>> Handler;

		public override bool Execute()
		{
			facade.ServeDisplayWindowController(this);
			return done;
		}

		internal override void VisitDisplayWindowController(IDisplayWindowController controller)
		{
			// A null controller is skipped, and done keeps its value, so a fresh command returns
			// false in that case.
			if (controller != null)
			{
				// Each Execute that reaches this line adds Handler again, so repeated runs
				// subscribe it more than once.
				controller.OnCallRequestChangeEvent += Handler;
				done = true;
			}
		}

		#region not used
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

		internal override void VisitContactsController(IContactsControllerPhone controller)
		{
		}

		internal override void VisitHistoryBoardController(IHistoryBoardController controller)
		{
		}

		internal override void VisitServicesPanelController(IServicesPanelController controller)
		{
		}

		internal override void VisitBookBoardController(IBookBoardController controller)
		{
		}

		internal override void VisitMultimediaController(Voip.IMultimediaController controller)
		{
		}

		internal override void VisitAppController(IGuiController controller)
		{
		}

		internal override void VisitDialBoardController(IDialBoardControlller controller)
		{
		}

		internal override void VisitSmsReceiverController(ITrayNotificationController controller)
		{
		}

		internal override void VisitFavoriteContactsController(IFavoriteContactsControllerPhone controller)
		{
		}

		internal override void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller)
		{
		}

		internal override void VisitCallController(ICallController controller)
		{
		}

		internal override void VisitLinesController(ILinesController controller)
		{
		}
		#endregion
	}
}
