/*
 * Closes the application canvas and does nothing else. Execute passes this command to the facade's
 * ServeAppCanvasController. Of all the visit methods, only VisitAppCanvasController acts: it calls
 * Close on the controller it receives. Every other visit method is empty, so if this command
 * reaches any other controller, nothing happens. Execute returns the inherited done flag, and no
 * code in this class assigns that flag.
 */
namespace QualaZo.Controller.ViewController.Commands
{
    internal class CloseApplicationCmd : AppCommand
    {
        internal CloseApplicationCmd(IAppContentFacade fcd)
            : base(fcd) { }

        /// <summary>
        /// Left empty on purpose: closing the application does not touch the state controller. The
        /// other empty visit methods below follow the same pattern.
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

        /// <summary>
        /// This is the only visit method with a body, so this is where closing actually happens.
        /// </summary>
        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            controller.Close();
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
        }

        public override bool Execute()
        {
            // This routes the command only to the canvas controller, not through every controller
            // type.
            facade.ServeAppCanvasController(this);
            // The result comes from the base class's done field, which this class never changes.
            return done;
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

        internal override void VisitDisplayWindowController(ViewController.PhoneCTI.IDisplayWindowController controller)
        {
        }

        internal override void VisitContactsController(ViewController.PhoneCTI.IContactsControllerPhone controller)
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

        internal override void VisitCallController(ICallController controller)
        {
        }

        internal override void VisitLinesController(ViewController.PhoneCTI.ILinesController controller)
        {
        }
    }
}
