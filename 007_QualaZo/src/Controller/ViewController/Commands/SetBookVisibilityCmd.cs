/*
 * Shows or hides the book board through a visitor-style command. A caller sets IsVisible and then
 * calls Execute, which clears done and asks the facade to serve the book board controller with
 * this command. When that controller visits, VisitBookBoardController applies the flag and sets
 * done. Every other Visit hook is empty, so no other controller is affected.
 */
namespace QualaZo.Controller.ViewController.Commands
{
    class SetBookVisibilityCmd : AppCommand
    {
        private bool _isVisible;
        public bool IsVisible { get => _isVisible; set => _isVisible = value; }

        internal SetBookVisibilityCmd(IAppContentFacade fcd): base(fcd)
        {
            // Defaults to hidden, so calling Execute without first setting IsVisible hides the
            // book board.
            IsVisible = false;
        }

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

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            // Applies whatever IsVisible holds when the visit happens, so the flag must be set
            // before Execute is called.
            controller.SetVisibility(IsVisible);
            // This is the only place in the class that sets done to true, and Execute reads it
            // right after the facade call.
            done = true;
        }

        public override bool Execute()
        {
            // Clearing done first means that a call in which the book board controller never
            // visits returns false instead of a stale true from an earlier run.
            done = false;
            facade.ServeBookBoardController(this);
            return done;
        }

        internal override void VisitMultimediaController(Voip.IMultimediaController controller)
        {
        }

        internal override void VisitDisplayWindowController(ViewController.PhoneCTI.IDisplayWindowController controller)
        {
        }

        internal override void VisitContactsController(ViewController.PhoneCTI.IContactsControllerPhone controller)
        {
        }

        internal override void VisitCallController(ICallController controller)
        {
        }

        internal override void VisitLinesController(ViewController.PhoneCTI.ILinesController controller)
        {
        }

        internal override void VisitAppController(IGuiController controller)
        {
        }

        internal override void VisitDialBoardController(ViewController.PhoneCTI.IDialBoardControlller controller)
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
    }
}
