/*
 * Asks the lines-configuration controller to open its outgoing-lines window through double
 * dispatch. Execute hands the command to the facade's lines-config serve method, and the command
 * then reacts only through its Visit overrides. Only the lines-configuration visit does any work.
 * Every other Visit override throws NotSupportedException, so a visit from any other controller
 * kind fails at once instead of being ignored. The inherited done flag carries the outcome back to
 * Execute.
 */
using System;
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Holds no state of its own; the facade and the done flag used below come from the AppCommand
    /// base.
    /// </summary>
    class PeldavexOutLinesConfigWindowCmd : AppCommand
    {
        internal PeldavexOutLinesConfigWindowCmd(IAppContentFacade cFacade)
            : base(cFacade)
        {
        }

        #region Command implementation

        /// <summary>
        /// done is set before the facade call, so Execute reports success even when no visit
        /// occurs. Within this class done is only ever assigned true.
        /// </summary>
        public override bool Execute()
        {
            done = true;

            facade.ServePeldavexLinesConfigController(this);

            return done;
        }

        /// <summary>
        /// A null controller is ignored without error. The window is shown only for a non-null
        /// controller.
        /// </summary>
        internal override void VisitPeldavexLinesConfigController(IPeldavexConfigLineController controller)
        {
            if (controller != null)
            {
                controller.ShowOutLinesWindow();
                done = true;
            }
        }
        #endregion

        #region Unsupported Visits
        /// <summary>
        /// Each of these controller kinds is rejected with NotSupportedException, so serving this
        /// command to any controller other than the lines-configuration one raises an exception at
        /// the caller.
        /// </summary>
        internal override void VisitStateController(IStateController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitActionTabController(IActionTabController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitAppController(IGuiController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitDialBoardController(IDialBoardControlller controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitCallController(ICallController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitMultimediaController(Voip.IMultimediaController controller)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// These overrides throw in the same way as the region above, even though they sit outside
        /// it.
        /// </summary>
        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
            throw new NotSupportedException();
        }
        internal override void VisitFavoriteContactsController(IFavoriteContactsControllerPhone controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitLinesController(ILinesController controller)
        {
            throw new NotSupportedException();
        }
    }
}
