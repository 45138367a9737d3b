using System;
using System.Collections.Generic;
using QualaZo.Controller.ViewController.AppSettingsControllerCommands;


using SeldaRix.Data;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Command to display services list in the menu and settings
    /// </summary>
    class ServicesListCmd : AppCommand, IAppSettingsCmd
    {
        /// <summary>
        /// List of services 
        /// </summary>
        public Group Services
        {
            get;
            set;
        }


        /// <summary>
        /// bDone1 is set by the app settings visit, bDone2 by the services panel visit.
        /// </summary>
        private bool bDone1 = false, bDone2 = false;

        /// <summary>
        /// Default constructor 
        /// </summary>
        /// <param name="fcd">facade</param>
        public ServicesListCmd(IAppContentFacade fcd)
            : base(fcd)
        { }

        /// <summary>
        /// Checks if controller is visited. Should call proper method on Active Controller if one is not visited this should not be called 
        /// </summary>
        /// <param name="controller">state controller that should be visited</param>
        internal override void VisitStateController(IStateController controller)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Checks if controller is visited. Should call proper method on Active Controller if one is not visited this should not be called 
        /// </summary>
        /// <param name="controller">display controller that should be visited</param>
        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Checks if controller is visited. Should call proper method on Active Controller if one is not visited this should not be called 
        /// </summary>
        /// <param name="controller">action tab controller that should be visited</param>
        internal override void VisitActionTabController(IActionTabController controller)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks if controller is visited. Should call proper method on Active Controller if one is not visited this should not be called 
        /// </summary>
        /// <param name="controller">function tab controller that should be visited</param>
        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks if controller is visited. Should call proper method on Active Controller if one is not visited this should not be called 
        /// </summary>
        /// <param name="controller">call controller that should be visited</param>
        internal override void VisitCallController(ICallController controller)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks if controller is visited. Should call proper method on Active Controller if one is not visited this should not be called 
        /// </summary>
        /// <param name="controller">lines controller that should be visited</param>
        internal override void VisitLinesController(ViewController.PhoneCTI.ILinesController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks if controller is visited. Should call proper method on Active Controller if one is not visited this should not be called 
        /// </summary>
        /// <param name="controller">history board controller that should be visited</param>
        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Executes for every command once for added controller
        /// </summary>
        /// <returns>true if done</returns>
        public override bool Execute()
        {
            // With no Services nothing is served, and done is returned unchanged, so the command
            // stays pending until Services is assigned.
            if (Services != null)
            {
                // Both controllers receive the same Services instance, and the settings controller
                // is served first.
                facade.ServeAppSettingsController(this);
                facade.ServeServicesPanelController(this);

                // Done when both flags are set. After both visits, done. If
                // only one visit happened, done is false. If neither controller called back, done
                // is also false.
                done = (this.bDone1 && this.bDone2);
            }

            return done;
        }

        /// <summary>
        /// Executes for every command once for added controller
        /// </summary>
        /// <param name="controller">the controller that should be executed</param>
        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            // The panel gets the group itself, so later changes to Services are seen by both
            // consumers.
            controller.Services(this.Services);
            this.bDone2 = true;
            
        }

        /// <summary>
        /// Executes for every command once for added controller
        /// </summary>
        /// <param name="controller">the controller that should be executed</param>
        public void VisitAppSettingsController(IAppSettingsController controller)
        {
            controller.Services(this.Services);

            this.bDone1 = true;

        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitMultimediaController(Voip.IMultimediaController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitDisplayWindowController(ViewController.PhoneCTI.IDisplayWindowController controller)
        {
            throw new NotImplementedException();
        }

        internal override void VisitContactsController(ViewController.PhoneCTI.IContactsControllerPhone controller)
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


    }
}
