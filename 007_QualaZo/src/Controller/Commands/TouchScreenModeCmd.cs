/*
 * Switches the main UI between full screen with the mouse hidden and windowed with the mouse
 * shown. Execute picks the target mode, hands itself to the facade, and reports success only if
 * VisitMainUIController runs with a controller during that call.
 */
using QualaZo.Controller.ViewController.MainUIControllerCommands;
using QualaZo.Controller.ViewController;

namespace QualaZo.Controller.Commands
{
    class TouchScreenModeCmd : BaseCmd, IMainUICmd
    {
        #region Properties

        /// <summary>
        /// Null means toggle from the saved setting; true or false forces that mode.
        /// </summary>
        private bool? touchMode = null;
        public bool? TouchOn {
            get { return touchMode; }
            set { touchMode = value; }
        }

        #endregion

        public TouchScreenModeCmd(IContentFacade fcd) : base(fcd) {
        }

        #region Overrides of BaseCmd

        public override void VisitAppController(IGuiController controler)
        {
        }

        public override void VisitAppSettingsController(IAppSettingsController controller)
        {
        }

        public override void VisitPropertiesController(Model.IPropertiesController controller)
        {
        }

        public override void VisitNotificationsController(INotificationsController controller)
        {
        }

        private bool OnOff = false;

        public override bool Execute() {
            // Reset so that a result from an earlier run cannot carry over into this one.
            done = false;
            bool on = false;
            if (touchMode.HasValue) {
                on = touchMode.Value;
            }
            else {
                // Example: with TouchMode saved as true and TouchOn null, on becomes false, so
                // full screen is turned off and the mouse is shown.
                on = !Properties.GalroliaSettings.Default.TouchMode;
            }
            OnOff = on;
            facade.ServeMainUIController(this);
            // True only if the facade called VisitMainUIController with a non-null controller
            // before returning.
            return done;
        }

        #endregion

        #region IMainUICmd Members

        public void VisitMainUIController(IGuiController controller) {
            if (controller != null) {
                controller.SetFullScreen(OnOff);
                controller.SetMouse(!OnOff);
                done = true;
            }
        }

        #endregion
    }
}
