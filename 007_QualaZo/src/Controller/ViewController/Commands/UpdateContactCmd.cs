/*
 * Command object that carries a Contact for a database update. A caller assigns the contact
 * through ContactButton, and then Execute passes the command to the facade's
 * ServeDatabaseController and returns the inherited done flag. The class is both an AppCommand,
 * with one Visit override for each view controller, and a DatabaseCmd, which adds
 * VisitPhoneCTIDatabaseController for the phone database controller. The contact is kept in a
 * private field that only the property reads or writes.
 */
using System;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using SeldaRix.Data;
namespace QualaZo.Controller.ViewController.Commands
{
    class UpdateContactCmd : AppCommand, DatabaseCmd
    {
        /// <summary>
        /// The contact this command carries. It stays null until ContactButton is assigned.
        /// </summary>
        Contact cvm;


        internal UpdateContactCmd(IAppContentFacade fcd)
            : base(fcd)
        { 
        }

        public override bool Execute()
        {
            // The database controller is served, not the display controller, because this command
            // belongs to the database side.
            facade.ServeDatabaseController(this);
            // This class never sets done itself, so the result is whatever value the base class or
            // the served controller leaves in it.
            return done;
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

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// A plain get and set over cvm with no checks, so null or a replacement contact is
        /// accepted at any time before or after Execute.
        /// </summary>
        public Contact ContactButton
        {
            get { return cvm; }
            set { cvm = value; }
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new NotImplementedException();
        }
        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This method is public and is not an override, because it belongs to the DatabaseCmd side
        /// of the class and not to the internal AppCommand visit set.
        /// </summary>
        public void VisitPhoneCTIDatabaseController(QualaZo.Controller.Model.PhoneCTI.IDatabaseControllerPhone controller)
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

        internal override void VisitCallController(ICallController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitLinesController(QualaZo.Controller.ViewController.PhoneCTI.ILinesController controller)
        {
            throw new NotImplementedException();
        }
    }
}
