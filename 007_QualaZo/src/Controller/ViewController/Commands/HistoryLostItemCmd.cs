/*
 * Command that tells the action tab controller about a lost call. Execute clears the done flag and
 * hands itself to the facade's ServeActionTabController; the result it returns depends on whether
 * VisitActionTabController runs during that call. Every other visit method is empty, so this
 * command has no effect if any other controller is served.
 */
using QualaZo.Controller.ViewController.Voip;
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    internal class HistoryLostItemCmd : AppCommand
    {
        internal HistoryLostItemCmd(IAppContentFacade fcd) : base(fcd) { }

        internal override void VisitStateController(IStateController controller)
        {
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
        }

        internal override void VisitActionTabController(IActionTabController controller)
        {
            // Reached only through ServeActionTabController in Execute; this is the one visit in
            // this class that acts.
            controller.NotifyInLostCall();

            // In this class, done is set to true only here, so Execute reports success only if the
            // facade called back into this method.
            done = true;
        }

        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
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

        public override bool Execute()
        {
            // Cleared first so that a result left over from an earlier Execute cannot be returned.
            this.done = false;
            this.facade.ServeActionTabController(this);
            // False when the facade did not call VisitActionTabController during the serve call.
            return this.done;
        }

        internal override void VisitMultimediaController(IMultimediaController controller)
        {
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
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
    }
}
