/*
 * Carries one display-data object to a state controller as a visitor-style command. The caller
 * sets Data, then calls Execute, which hands the command to the facade's ServeStateController and
 * returns the done flag. VisitStateController is the only visit that does any work: it passes Data
 * to the controller's PutData and sets done. Every other controller visit throws
 * NotSupportedException, so this command can be served only to a state controller.
 */
using System;

using QualaZo.Model.ModelApi.DisplayableData;

using SeldaRix.Data;
using QualaZo.Model.ModelApi.DisplayableData;
using QualaZo.View.GUI.GUIPhoneCTI.PhoneCTI;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.ViewController.Voip;

namespace QualaZo.Controller.ViewController.Commands
{    
    /// <summary>
    /// Puts on display data on current Display controller.
    /// </summary>
    internal class PutOnDisplayCmd : AppCommand
    {
        #region Data

        /// <summary>
        /// Holds the payload until a state controller is visited; it stays null unless Data is set
        /// first.
        /// </summary>
        IDisplayData _data_;

        #endregion

        #region Public Accessors

        /// <summary>
        /// Must be set before Execute, because Data is read only when VisitStateController runs,
        /// and an unset value reaches PutData as null.
        /// </summary>
        internal IDisplayData Data
        {
            get { return _data_; }
            set { _data_ = value; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// The facade passed here is the one Execute later asks to serve a state controller.
        /// </summary>
        internal PutOnDisplayCmd(IAppContentFacade fcd)
            : base(fcd)
        {
        }

        #endregion

        #region ICommand Interface

        /// <summary>
        /// The result is whatever done holds after the facade call. It is set to true only inside
        /// VisitStateController, so a run in which no non-null state controller is visited does not
        /// set it here.
        /// </summary>
        public override bool Execute()
        {
            facade.ServeStateController(this);
            return done;
        }

        #endregion

        #region Visitor Overrides

        /// <summary>
        /// A null controller is skipped without setting done, so Execute then does not report
        /// success from this call.
        /// </summary>
        internal override void VisitStateController(IStateController controller)
        {
            if (controller != null)
            {
                controller.PutData(Data);
                done = true;
            }
        }

        #region IAppControllerVisitor

        /// <summary>
        /// Visiting any controller other than a state controller is rejected with
        /// NotSupportedException rather than ignored.
        /// </summary>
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

        internal override void VisitContactsController(IContactsControllerPhone controller)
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

        internal override void VisitMultimediaController(IMultimediaController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitAppController(IGuiController controller)
        {
            throw new NotSupportedException();
        }


        #endregion

        #endregion      


        /// <summary>
        /// These visits also throw, the same as the visits in the region above.
        /// </summary>
        internal override void VisitDialBoardController(IDialBoardControlller controller)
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

        internal override void VisitCallController(ICallController controller)
        {
            throw new NotSupportedException();
        }

        internal override void VisitLinesController(ILinesController controller)
        {
            throw new NotSupportedException();
        }
    }

    
}
