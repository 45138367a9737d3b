/*
 * Opens the line configuration window through a visitor-style round trip. Execute clears the
 * inherited done flag, passes the command to the facade, and returns whatever the facade's
 * callback left in done. The one visit that does work shows the controller it receives and marks
 * the command as completed, so Execute returns true only when a non-null controller was shown
 * during that call.
 */
using System;
using SeldaRix.Data;
using QualaZo.Model;
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    class PeldavexLinesConfigWindowCmd : AppCommand
    {
        public bool ForceOpen = true;

        /// <summary>
        /// Hands the facade to the base constructor; Execute later reaches it through the inherited
        /// facade member.
        /// </summary>
        internal PeldavexLinesConfigWindowCmd(IAppContentFacade cFacade)
            :base(cFacade)
        {

        }


        public override bool Execute()
        {
            // Resetting first keeps a result from an earlier run from being reported if the facade
            // never calls back with a controller.
            done=false;
            // The facade is expected to call VisitPeldavexLinesConfigController on this command; any
            // other visit throws.
            facade.ServePeldavexLinesConfigController(this);
            // done is read after the facade call returns, so it is true only if the visit below
            // ran with a non-null controller before that point.
            return done;
        }

        internal override void VisitPeldavexLinesConfigController(IPeldavexConfigLineController controller)
        {
            // A null controller leaves done false, so Execute reports failure instead of throwing
            // on Show.
            if (controller != null)
            {
                controller.Show();
                // Set only after Show, so a true result means the window was actually asked to
                // appear.
                done = true;
            }
            
        }

        internal override void VisitStateController(IStateController controller)
        {
            throw new NotImplementedException();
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

        internal override void VisitAppController(IGuiController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDialBoardController(IDialBoardControlller controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitCallController(ICallController controller)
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

        internal override void VisitMultimediaController(Voip.IMultimediaController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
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

        internal override void VisitLinesController(ILinesController controller)
        {
            throw new NotImplementedException();
        }
    }
}
