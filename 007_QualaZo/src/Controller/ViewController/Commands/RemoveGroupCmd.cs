/*
 * Removes a Group through the database controller, with the command acting as a visitor. A caller
 * sets Group and then calls Execute, which hands the command to the facade's database controller.
 * When that controller calls VisitPhoneCTIDatabaseController, the call is forwarded to
 * VisitDatabaseController, which runs controller.Remove on the stored Group and sets the inherited
 * done flag. Execute then returns done as it stands once the facade call has returned.
 */
using System;
using System.Collections.Generic;
using QualaZo.Controller.Model;
using QualaZo.Controller.Model.PhoneCTI;
using QualaZo.Controller.ViewController.Voip;
using QualaZo.Controller.ViewController.PhoneCTI;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.DatabaseControllerCommands;
using SeldaRix.Data;
namespace QualaZo.Controller.ViewController.Commands {
   class RemoveGroupCmd : AppCommand, DatabaseCmd {
      /// <summary>
      /// The group to delete. It stays null until the Group property is set and is passed to the
      /// controller exactly as stored.
      /// </summary>
      private Group group;            
      internal RemoveGroupCmd(IAppContentFacade fcd):base(fcd) {}
      /// <summary>
      /// Reads done right after ServeDatabaseController returns, so true is reported only if the
      /// database visit ran during that call. Whether the visit runs is decided by the facade, not
      /// by this method.
      /// </summary>
      public override bool Execute() {
         facade.ServeDatabaseController(this);
         return done;
      }    
      internal override void VisitStateController(IStateController controller) {
        throw new NotImplementedException();
      }
      internal override void VisitDisplayController(IDisplayController controller) {
        throw new NotImplementedException();
      }
      internal override void VisitActionTabController(IActionTabController controller) {
        throw new NotImplementedException();
      }
      internal override void VisitFunctionTabController(IFunctionTabController controller) {
        throw new NotImplementedException();
      }
      internal override void VisitAppCanvasController(ICanvasController controller) {
        throw new NotImplementedException();
      }
      internal override void VisitHistoryBoardController(IHistoryBoardController controller) {
        throw new NotImplementedException();
      }
      /// <summary>
      /// Shared target of the phone database entry point. done is set only after Remove returns, so
      /// if Remove throws, done keeps its previous value and the exception leaves this method.
      /// </summary>
      private void VisitDatabaseController(IDatabaseController controller) {
         controller.Remove(Group);
         done = true;
      }
      /// <summary>
      /// Must be assigned before Execute, because VisitDatabaseController reads it when the visit
      /// runs, not when the command is constructed.
      /// </summary>
      public Group Group {
         get { return group; }
         set { group = value; }
      }
      internal override void VisitBookBoardController(IBookBoardController controller) {
         throw new NotImplementedException();
      }
      internal override void VisitServicesPanelController(IServicesPanelController controller) {
         throw new NotImplementedException();
      }
      /// <summary>
      /// Public entry point for the phone database controller. The IDatabaseControllerPhone is
      /// passed straight to the general IDatabaseController handling, so the removal logic lives in
      /// one place.
      /// </summary>
      public void VisitPhoneCTIDatabaseController(IDatabaseControllerPhone controller) {
         VisitDatabaseController(controller);
      }
      internal override void VisitMultimediaController(IMultimediaController controller) {
         throw new NotImplementedException();
      }
      internal override void VisitDisplayWindowController(IDisplayWindowController controller) {
         throw new NotImplementedException();
      }
      internal override void VisitContactsController(IContactsControllerPhone controller) {
         throw new NotImplementedException();
      }
      internal override void VisitAppController(IGuiController controller) {
         throw new System.NotImplementedException();
      }
      internal override void VisitDialBoardController(IDialBoardControlller controller) {
         throw new System.NotImplementedException();
      }
      internal override void VisitSmsReceiverController(ITrayNotificationController controller) {
         throw new System.NotImplementedException();
      }
      internal override void VisitFavoriteContactsController(IFavoriteContactsControllerPhone controller) {
         throw new System.NotImplementedException();
      }
      internal override void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller) {
         throw new System.NotImplementedException();
      }
      internal override void VisitCallController(ICallController controller) {
         throw new System.NotImplementedException();
      }
      internal override void VisitLinesController(ILinesController controller) {
         throw new System.NotImplementedException();
      }
  }
}
