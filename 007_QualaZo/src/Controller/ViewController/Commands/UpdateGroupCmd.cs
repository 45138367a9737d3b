/*
 * Wraps a Group in a command that asks the facade to serve it to the database controller. Execute
 * passes the command to the facade's ServeDatabaseController and then returns the base class's
 * done flag as it stands after that call. Only the Group property carries data. Every Visit method
 * in this class has an empty body, so visiting any of these controllers does nothing here.
 */
namespace QualaZo.Controller.ViewController.Commands
{
    using Model.DatabaseControllerCommands;
    using SeldaRix.Data;
    using QualaZo.Controller.Model.PhoneCTI;
    using QualaZo.Controller.ViewController.PhoneCTI;
    using QualaZo.Controller.ViewController.Voip;
    using System.Xml.XPath;

    /// <summary>
    /// Derives from AppCommand to join the visitor dispatch and implements DatabaseCmd so the
    /// facade can route it to the database controller.
    /// </summary>
    internal class UpdateGroupCmd : AppCommand, DatabaseCmd
    {
        internal UpdateGroupCmd(IAppContentFacade fcd)
            : base(fcd)
        {

        }
        /// <summary>
        /// The return value is not computed here; it is whatever done holds once
        /// ServeDatabaseController returns.
        /// </summary>
        public override bool Execute()
        {
            facade.ServeDatabaseController(this);
            return done;
        }

        /// <summary>
        /// Empty, like each Visit method below, so this command takes no action on the state
        /// controller.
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

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
        }

        /// <summary>
        /// Backing field for the group the command carries; the property stores and returns it
        /// unchanged, with no null check.
        /// </summary>
        private Group group;
        public Group Group
        {
            get { return group; }
            set { group = value; }
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
        }

        /// <summary>
        /// Declared public and not as an override, unlike the other Visit methods; its body is
        /// empty.
        /// </summary>
        public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
        {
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
