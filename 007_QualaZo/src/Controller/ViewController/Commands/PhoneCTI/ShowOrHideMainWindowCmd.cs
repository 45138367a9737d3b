/*
 * Shows or hides the phone CTI main window when the app controller visits it. Set IsShow, then
 * call Execute. Execute hands the command to the facade's ServeAppController and returns done,
 * which VisitAppController sets after passing IsShow to ShowOrHideWindow. Every other visitor
 * method is an empty override, so the command has an effect only through the app controller.
 */
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI
{
    class ShowOrHideMainWindowCmd : AppCommand
    {
        private bool isShow;

        internal bool IsShow
        {
            get { return isShow; }
            set { isShow = value; }
        }

        internal ShowOrHideMainWindowCmd(IAppContentFacade fcd)
            : base(fcd)
        {
        }

        public override bool Execute()
        {
            // done stays false when the controller handed to the visit is null.
            facade.ServeAppController(this);
            return done;
        }

        internal override void VisitAppController(IGuiController controller)
        {
            // ShowOrHideWindow is called on the concrete PhoneCTIController, so the app controller
            // passed in has to be of that type.
            if (controller != null)
            {
                (controller as PhoneCTIController).ShowOrHideWindow(IsShow);
                done = true;
            }
        }

        /// <summary>
        /// Empty: visits from the other controllers leave done unchanged, so Execute's result
        /// depends only on VisitAppController.
        /// </summary>
        internal override void VisitActionTabController(IActionTabController controller)
        {
        }

        internal override void VisitStateController(IStateController controller)
        {
        }

        internal override void VisitDisplayController(IDisplayController controller)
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
        }

        internal override void VisitMultimediaController(Voip.IMultimediaController controller)
        {
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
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
