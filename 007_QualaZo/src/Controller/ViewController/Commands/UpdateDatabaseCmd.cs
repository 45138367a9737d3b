/*
 * Asks the phone database controller to save a chosen part of its data. Execute hands the command
 * to the facade's ServeDatabaseController and returns the inherited done flag. Only
 * VisitPhoneCTIDatabaseController sets that flag, after it passes Param to controller.Update.
 * Every other visit method throws NotImplementedException, so this command works only when served
 * to the database controller.
 */
using QualaZo.Controller.Model.DatabaseControllerCommands;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using SeldaRix.Data;
using System;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Command for update database. Visit Database Controller with information about which part of database need be saved
    /// on vault.
    /// </summary>
    internal class UpdateDatabaseCmd : AppCommand, DatabaseCmd
    {
        /// <summary>
        /// Selects which data the database controller saves; SaveAll covers the whole database.
        /// </summary>
        public enum EDataBaseUpdateType
        {
            SaveContacts,
            SaveContactsBackup,
            SaveHistory,
            SaveLines,
            SaveAll
        }

        /// <summary>
        /// A public field that defaults to SaveAll; set it before Execute to narrow the save.
        /// </summary>
        public EDataBaseUpdateType Param = EDataBaseUpdateType.SaveAll;

        internal UpdateDatabaseCmd(IAppContentFacade fcd)
            : base(fcd)
        {
        }

        #region StandardCommand

        public override bool Execute()
        {
            // Returns false if the facade never called back into VisitPhoneCTIDatabaseController.
            facade.ServeDatabaseController(this);
            return done;
        }

        /// <summary>
        /// This and the other view-controller visits throw, so serving this command to any
        /// controller except the database one raises NotImplementedException.
        /// </summary>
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

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Visit Database and set Params to let it know about which type of update binder should be done.
        /// </summary>
        /// <param name="controller"></param>
        public void VisitPhoneCTIDatabaseController(Model.PhoneCTI.IDatabaseControllerPhone controller)
        {
            // The database controller receives the selected update type and decides what to write.
            controller.Update(Param);
            done = true;
        }

        /// <summary>
        /// Multimedia controllers cannot serve this command either.
        /// </summary>
        internal override void VisitMultimediaController(Voip.IMultimediaController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayWindowController(ViewController.PhoneCTI.IDisplayWindowController controller)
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

        internal override void VisitFavoriteContactsController(ViewController.PhoneCTI.IFavoriteContactsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitFavoriteGroupsController(ViewController.PhoneCTI.IFavoriteGroupsControllerPhone controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitCallController(ICallController controller)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The lines controller throws too; saving lines goes through Param set to SaveLines.
        /// </summary>
        internal override void VisitLinesController(ViewController.PhoneCTI.ILinesController controller)
        {
            throw new NotImplementedException();
        }
    }
}
