/*
 * Clears the phone display. Execute passes the command to the facade's ServeDisplayController and
 * then returns the inherited done flag. VisitDisplayController assigns null data to the display
 * controller and sets that flag, so Execute returns true only if that visit ran during the facade
 * call. The class derives from AppCommand and has one Visit override for each kind of controller
 * the application has.
 */
using System;
namespace QualaZo.Controller.ViewController.Commands
{
    class ClearPhoneCmd : AppCommand
    {
        internal ClearPhoneCmd(IAppContentFacade fcd) : base(fcd)
        {}

        public override bool Execute()
        {
            facade.ServeDisplayController(this);
            // done is read after the facade call returns. It is true only if
            // VisitDisplayController ran during that call; otherwise it keeps whatever value the
            // base class gave it.
            return done;
        }


        internal override void VisitStateController(IStateController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayController(IDisplayController controller)
        {
            // Passing null as the data is how the display is cleared. What the controller does
            // with null is up to its own AssignData.
            controller.AssignData(null);
            // Setting done here is what lets Execute report success once the facade call returns.
            done = true;
        }
        internal override void VisitCallController(ICallController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitLinesController(QualaZo.Controller.ViewController.PhoneCTI.ILinesController controller)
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

        internal override void VisitMultimediaController(QualaZo.Controller.ViewController.Voip.IMultimediaController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayWindowController(QualaZo.Controller.ViewController.PhoneCTI.IDisplayWindowController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitContactsController(QualaZo.Controller.ViewController.PhoneCTI.IContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitAppController(IGuiController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDialBoardController(QualaZo.Controller.ViewController.PhoneCTI.IDialBoardControlller controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteContactsController(QualaZo.Controller.ViewController.PhoneCTI.IFavoriteContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteGroupsController(QualaZo.Controller.ViewController.PhoneCTI.IFavoriteGroupsControllerPhone controller)
        {
            throw new NotImplementedException();
        }
    }
}
