/*
 * Holds a notification count as a command in the AppCommand visitor scheme, where the constructor
 * passes the facade to the base class and each controller type has its own Visit hook. In this
 * class every Visit hook is empty and Execute makes no facade call. The command therefore only
 * stores Count and reports the inherited done flag.
 */
namespace QualaZo.Controller.ViewController.Commands
{
    class NotificationsCountCmd : AppCommand
    {
        private int _count;

        public NotificationsCountCmd(IAppContentFacade facade)
            : base(facade)
        {
            // Count starts at zero until a caller sets it, and no member of this class reads it
            // back.
            Count = 0;
        }

        public int Count { get => _count; set => _count = value; }

        /// <summary>
        /// All Visit overrides here are empty, so a visit from any controller leaves that
        /// controller and this command unchanged.
        /// </summary>
        internal override void VisitStateController(IStateController controller)
        {
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
        }

        internal override void VisitCallController(ICallController controller)
        {
        }

        internal override void VisitLinesController(ViewController.PhoneCTI.ILinesController controller)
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

        /// <summary>
        /// Returns done as it stands, because nothing in this class assigns it.
        /// </summary>
        public override bool Execute()
        {
            return done;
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
    }
}
