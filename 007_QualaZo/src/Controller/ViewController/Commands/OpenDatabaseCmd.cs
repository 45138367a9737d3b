/*
 * Opens the application database through a visitor-style command: Execute hands the command to the
 * facade's database controller, which calls back VisitPhoneCTIDatabaseController. That callback
 * opens the database, sends the application user on success and records the outcome in the
 * inherited done flag. Execute then reads the flag, shows a modal localized error dialog on
 * failure and returns the flag to its caller.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Dialogs;
using QualaZo.View.ViewApi;
using QualaZo.Controller.Model.PhoneCTI;
using QualaZo.Controller.ViewController.Voip;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using Galrolia.Localization;


namespace QualaZo.Controller.ViewController.Commands
{
    class OpenDatabaseCmd: AppCommand, DatabaseCmd, IAbstractCommand
    {
        /// <summary>
        /// Dialog factory, used only on the failure path of Execute to build the error message box.
        /// </summary>
        private IGUIDialog _factory;

        internal OpenDatabaseCmd( IAppContentFacade fcd, IGUIDialog factory) : 
            base( fcd)
        {
           this._factory = factory;
        }

        /// <summary>
        /// This and the other empty visit members mean the command does nothing for those
        /// controllers; only the database controller visit does any work.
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

        public override bool Execute()
        {
            // The result depends on the facade calling VisitPhoneCTIDatabaseController before this
            // call returns, since done is read right after.
            base.facade.ServeDatabaseController( this);
            if( !done)
            {
                // A fresh dialog control is requested for each failure and set to a single OK
                // button with an error icon before it is shown.
                IDialogControl dialog = _factory.GetDialogControl();
                dialog.Type = DialogType.DIALOG_OK;
                dialog.Icon = DialogIcon.ICON_ERROR;
                // The message goes through I18N._ for translation, and the second argument is left
                // empty.
                dialog.ShowModal( I18N._("Error opening database! Application will be closed."), string.Empty);
            }
            return done;
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
        }

        /// <summary>
        /// Called back by the database controller during Execute; this is where the open attempt
        /// actually happens.
        /// </summary>
        public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller)
        {
            bool tmp = false;
            if (!controller.OpenDatabase() )
            {
                tmp = false;
            }
            else
            {
                tmp = true;
            }


            if (tmp)
            {
                // The application user is sent only after a successful open, so a failed open
                // never reaches TransmitAppUser.
                controller.TransmitAppUser();
            }
            // Written last, so done reports the open result whether or not the user was sent.
            base.done = tmp;
        }

        internal override void VisitMultimediaController(IMultimediaController controller)
        {
        }

        internal override void VisitDisplayWindowController(Controller.ViewController.PhoneCTI.IDisplayWindowController controller)
        {
        }

        internal override void VisitContactsController(Controller.ViewController.PhoneCTI.IContactsControllerPhone controller)
        {
        }

        internal override void VisitAppController(IGuiController controller)
        {
        }

        internal override void VisitDialBoardController(Controller.ViewController.PhoneCTI.IDialBoardControlller controller)
        {
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
        }

        internal override void VisitFavoriteContactsController(Controller.ViewController.PhoneCTI.IFavoriteContactsControllerPhone controller)
        {
        }

        internal override void VisitFavoriteGroupsController(Controller.ViewController.PhoneCTI.IFavoriteGroupsControllerPhone controller)
        {
        }

        internal override void VisitCallController(ICallController controller)
        {
        }

        internal override void VisitLinesController(Controller.ViewController.PhoneCTI.ILinesController controller)
        {
        }
    }
}
