/*
 * Spreads one AppUser to many controllers. The caller sets AppUser, then Execute asks the facade
 * to serve, in turn, the contacts, state, action tab, settings, display window, tray notification,
 * dial board, app, book board and history board controllers. The matching Visit method on this
 * command passes the user on through UpdateAppUser, or through the AppUser property for the
 * settings controller. Execute returns done, which is true if any visit that sets it ran; the tray
 * notification and settings visits do not set it.
 */
namespace QualaZo.Controller.ViewController.Commands
{
    using QualaZo.Controller.ViewController.AppSettingsControllerCommands;
    using QualaZo.Controller.ViewController.PhoneCTI;
    using SeldaRix.Data;

    internal class TransmitAppUserCmd : AppCommand, IAppSettingsCmd
    {
        /// <summary>
        /// The user pushed to every served controller. It is not checked for null, so a null user
        /// is passed on unchanged.
        /// </summary>
        private AppUser m_app_user;

        internal TransmitAppUserCmd(IAppContentFacade fcd)
            : base(fcd)
        {
        }

        #region IAppSettingsCmd Members

        public AppUser AppUser
        {
            get
            {
                return this.m_app_user;
            }
            set
            {
                this.m_app_user = value;
            }
        }
        #endregion
        /// <summary>
        /// The order of the Serve calls sets the order in which controllers receive the user.
        /// Execute never resets done, so once one visit sets it, it stays true.
        /// </summary>
        public override bool Execute()
        {
            this.facade.ServeContactsController(this);
            this.facade.ServeStateController(this);
            this.facade.ServeActionTabController(this);
            this.facade.ServeAppSettingsController(this);
            this.facade.ServeDisplayWindowController(this);
            this.facade.ServeTrayNotificationController(this);
            this.facade.ServeDialBoardController(this);
            this.facade.ServeAppController(this);
            this.facade.ServeBookBoardController(this);
            this.facade.ServeHistoryBoardController(this);
            this.facade.ServeCtip2Controller(null);
            return this.done;
        }
        #region AbstractAppCmds
        #region implement transmission
        /// <summary>
        /// Each visit that sets done records a completed handoff to that controller.
        /// </summary>
        internal override void VisitStateController(IStateController controller)
        {
            controller.UpdateAppUser(this.AppUser);
            done = true;
        }

        /// <summary>
        /// The interface is cast to the concrete PhoneCTIActionTabController to reach its
        /// UpdateAppUser method.
        /// </summary>
        internal override void VisitActionTabController(IActionTabController controller)
        {
            (controller as PhoneCTIActionTabController).UpdateAppUser(this.AppUser);
            done = true;
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            controller.UpdateAppUser(this.AppUser);
            done = true;
        }

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            controller.UpdateAppUser(this.AppUser);
            done = true;
        }

        /// <summary>
        /// Uses the UpdateAppUser method of the concrete PhoneCTIController.
        /// </summary>
        internal override void VisitAppController(IGuiController controller)
        {
            (controller as PhoneCTIController).UpdateAppUser(this.AppUser);
            done = true;
        }

        internal override void VisitDialBoardController(IDialBoardControlller controller)
        {
            controller.UpdateAppUser(this.AppUser);
            done = true;
        }
        /// <summary>
        /// Cast to the phone-specific book board interface, which carries UpdateAppUser.
        /// </summary>
        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            (controller as IBookBoardControllerPhone).UpdateAppUser(AppUser);
            done = true;
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            controller.UpdateAppUser(AppUser);
            done = true;
        }

        /// <summary>
        /// Unlike the other visits, this one leaves done unchanged, so if only the tray
        /// notification controller were served, Execute would not return true.
        /// </summary>
        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
        {
            (controller as PhoneCTITrayNotificationController).UpdateAppUser(AppUser);
        }

        #endregion
        #endregion
        #region IAppSettingsCmd
        /// <summary>
        /// Sets the user through a property instead of UpdateAppUser, and also leaves done
        /// unchanged.
        /// </summary>
        public void VisitAppSettingsController(IAppSettingsController controller)
        {
            (controller as PhoneCTISettingsController).AppUser = this.AppUser;
        }
        #endregion
        #region unused
        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitFunctionTabController(IFunctionTabController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitMultimediaController(QualaZo.Controller.ViewController.Voip.IMultimediaController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitFavoriteContactsController(IFavoriteContactsControllerPhone controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitFavoriteGroupsController(IFavoriteGroupsControllerPhone controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitCallController(ICallController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitLinesController(ILinesController controller)
        {
            throw new System.NotImplementedException();
        }
        #endregion
    }
}
