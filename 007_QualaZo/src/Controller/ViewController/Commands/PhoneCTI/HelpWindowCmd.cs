/*
 * Carries a help text and a show/hide flag to the phone CTI view. Execute hands the command to the
 * facade's ServeAppController and returns the inherited done flag. Of the visit overrides, only
 * VisitAppController acts: it calls ShowHideHelp with the two values and sets done, while every
 * other visit is empty.
 */
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.ViewController.Voip;

namespace QualaZo.Controller.ViewController.Commands.PhoneCTI
{
    class HelpWindowCmd : AppCommand
    {
        #region Members
        string str;
        bool isShow;
        #endregion
        
        #region Properties

        /// <summary>
        /// Help content passed as the second argument to ShowHideHelp; set it before calling
        /// Execute.
        /// </summary>
        internal string Text
        {
            get { return str; }
            set { str = value; }
        }

        /// <summary>
        /// Passed as the first argument to ShowHideHelp, choosing between showing and hiding the
        /// help; set it before Execute.
        /// </summary>
        internal bool IsShow
        {
            get { return isShow; }
            set { isShow = value; }
        }

        #endregion

        /// <summary>
        /// The facade goes to the base constructor and is later reached through the inherited
        /// facade field in Execute.
        /// </summary>
        internal HelpWindowCmd(IAppContentFacade fcd)
            : base(fcd)
        {
        }

        public override bool Execute()
        {
            facade.ServeAppController(this);
            // Execute does not reset done itself, so the result reflects whatever the visits left
            // in it.
            return done;
        }

        #region IAppController

        internal override void VisitAppController(IGuiController controller)
        {
            // A null controller is skipped and done keeps its previous value.
            if (controller != null)
            {
                (controller as PhoneCTIController).ShowHideHelp(IsShow, Text);
                done = true;
            }
        }



        /// <summary>
        /// These visits do nothing, so a visit through any of these controllers leaves done
        /// unchanged.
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

        internal override void VisitMultimediaController(IMultimediaController controller)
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


        #endregion


    }
}
