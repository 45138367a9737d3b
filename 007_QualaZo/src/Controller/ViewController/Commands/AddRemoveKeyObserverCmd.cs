/*
 * Connects or disconnects one key-press observer's KeyPress event to another observer's
 * DoOnKeyPress handler. The caller sets SourceController, TargetController and IsAdded, then calls
 * Execute, which asks the facade to serve the app controller. VisitAppController then does the
 * wiring with the two observers stored on the command. Execute returns the base class's done flag,
 * which is set only when both observers were non-null, so false means nothing was wired or
 * unwired.
 */
using System;

namespace QualaZo.Controller.ViewController.Commands
{
    using QualaZo.Controller.ViewController.PhoneCTI;
    using QualaZo.Controller.ViewController.AppSettingsControllerCommands;
    class AddRemoveKeyObserverCmd : AppCommand
    {
        /// <summary>
        /// True subscribes the target to the source's key presses and false unsubscribes it. The
        /// field defaults to false, so a command whose flag is never set removes the handler rather
        /// than adding it.
        /// </summary>
        private bool isAdded;

        /// <summary>
        /// Observer whose KeyPress event is subscribed to or unsubscribed from.
        /// </summary>
        private IKeyPressObserver source;
        /// <summary>
        /// Observer whose DoOnKeyPress method receives the source's key presses.
        /// </summary>
        private IKeyPressObserver target;
        internal AddRemoveKeyObserverCmd(IAppContentFacade fcd)
            : base(fcd)
        {

        }
        /// <summary>
        /// Serves only the app controller, and the return value reflects whatever
        /// VisitAppController set in done during that call.
        /// </summary>
        public override bool Execute()
        {
            this.facade.ServeAppController(this);
            return done;
        }

        internal override void VisitStateController(IStateController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitDialBoardController(IDialBoardControlller controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitSmsReceiverController(ITrayNotificationController controller)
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

        internal override void VisitDisplayController(IDisplayController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitActionTabController(IActionTabController controller)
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

        internal override void VisitContactsController(IContactsControllerPhone controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitDisplayWindowController(IDisplayWindowController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitHistoryBoardController(IHistoryBoardController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitServicesPanelController(IServicesPanelController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitBookBoardController(IBookBoardController controller)
        {
            throw new System.NotImplementedException();
        }

        internal override void VisitMultimediaController(QualaZo.Controller.ViewController.Voip.IMultimediaController controller)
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

        public bool IsAdded
        {
            get { return this.isAdded; }
            set { this.isAdded = value; }
        }

        public IKeyPressObserver SourceController
        {
            get { return this.source; }
            set { this.source = value; }
        }

        public IKeyPressObserver TargetController
        {
            get { return this.target; }
            set { this.target = value; }
        }

        /// <summary>
        /// The controller argument is ignored; the wiring relies only on the observers stored on
        /// the command.
        /// </summary>
        internal override void VisitAppController(IGuiController controller)
        {
            this.VisitController(SourceController, TargetController);
        }

        /// <summary>
        /// If either observer is null, nothing is wired and done keeps its previous value.
        /// </summary>
        private void VisitController(IKeyPressObserver source, IKeyPressObserver target)
        {
            if (source != null && target != null)
            {
                if (this.IsAdded)//hozzá
                {
                    source.KeyPress += new System.Windows.Input.KeyEventHandler(target.DoOnKeyPress);
                }
                else//elvevés
                {
                    // Removing with a newly created delegate works because C# delegate equality
                    // compares the target object and the method, so this detaches a handler added
                    // earlier for the same target. If no such handler was attached, the removal
                    // silently does nothing and done still becomes true.
                    source.KeyPress -= new System.Windows.Input.KeyEventHandler(target.DoOnKeyPress);
                }
                done = true;
            }
        }
    }
}
