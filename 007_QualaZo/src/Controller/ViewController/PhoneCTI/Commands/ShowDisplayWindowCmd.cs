/*
 * Asks the display-window controller to show a call request. Execute passes the command to the
 * facade's ServeDisplayWindowController, and only the display-window visit does anything: it
 * forwards CallRequest, Contact and ErrorText to ServeCallRequest and marks the command done.
 * Every other controller visit is an empty override, so this command has no effect on those
 * controllers.
 */
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController.PhoneCTI.Commands
{
    class ShowDisplayWindowCmd : AppCommand
    {
        internal ShowDisplayWindowCmd(IAppContentFacade fcd)
            :base(fcd)
        {
            
        }

        public override bool Execute()
        {
            facade.ServeDisplayWindowController(this);
            // Returns the done flag, which the display-window visit sets only when it runs with a
            // controller and a call request.
            return done;
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            // Both a controller and a CallRequest value are required; if either is missing nothing
            // is shown and done is not set.
            if (controller != null && CallRequest != null)
            {
                // Contact and ErrorText may be null and are passed as they are; the third argument
                // is always null here.
                controller.ServeCallRequest(CallRequest, Contact, null, ErrorText);
                done = true;
            }
        }

        SeldaRix.Data.Contact contact = null;
        public SeldaRix.Data.Contact Contact
        {
            get { return contact; }
            set { contact = value; }
        }

        SeldaRix.Data.Contact holded_contact = null;
        public SeldaRix.Data.Contact HoldedContact
        {
            get { return holded_contact; }
            set { holded_contact = value; }
        }

        /// <summary>
        /// A nullable CallRequest, so null means no request has been set and the visit skips the
        /// display call.
        /// </summary>
        QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallRequest? callReq = null;
        public QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI.CallRequest? CallRequest
        {
            get { return callReq; }
            set { callReq = value; }
        }

        /// <summary>
        /// An optional message handed to ServeCallRequest along with the call request.
        /// </summary>
        string errText = null;
        public string ErrorText
        {
            get { return errText; }
            set { errText = value; }
        }


        /// <summary>
        /// This and the remaining Visit overrides are empty, so serving this command to any
        /// controller other than the display window leaves done unchanged.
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

        internal override void VisitContactsController(IContactsControllerPhone controller)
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
