/*
 * Command that asks the state controller to clear application data, optionally limited to one
 * priority level. Execute passes the command to the facade's ServeStateController.
 * VisitStateController then calls CleanData with OfLevel and marks the command done. Execute
 * reports that flag, so a false result means the state controller visit did not complete.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController.Voip;
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// A command for cleaning application data
    /// </summary>
    class CleanDisplayCmd:AppCommand
    {
        /// <summary>
        /// Optional level passed straight through to CleanData; null is forwarded as is, and its
        /// meaning is decided by the state controller.
        /// </summary>
        private EPriorityLevel? oflevel;

        internal EPriorityLevel? OfLevel
        {
            get { return oflevel; }
            set { oflevel = value; }
        }

        internal CleanDisplayCmd(IAppContentFacade fcd)
            : base(fcd)
        {
        }


        /// <summary>
        /// Returns the done flag as it stands after the facade call. Within this class it becomes
        /// true only in VisitStateController, so a serve that never calls back, or calls back with
        /// null, yields false.
        /// </summary>
        public override bool Execute()
        {
            facade.ServeStateController(this);

            return done;
        }

        /// <summary>
        /// Set OfLevel before Execute, since the level is read here at visit time, not when the
        /// command is created.
        /// </summary>
        internal override void VisitStateController(IStateController controller)
        {
            // A null controller is ignored rather than rejected, leaving done false so the caller
            // sees the failure through Execute's return value.
            if (controller != null)
            {
                // CleanData receives the nullable level unchanged; for example, with OfLevel left
                // unset it gets null.
                controller.CleanData(OfLevel);

                done = true;
            }
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitActionTabController(IActionTabController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitMultimediaController(IMultimediaController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitAppController(IGuiController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDialBoardController(ViewController.PhoneCTI.IDialBoardControlller controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteContactsController(IFavoriteContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitCallController(ICallController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitLinesController(ILinesController controller)
        {
            throw new NotImplementedException();
        }
    }
}
