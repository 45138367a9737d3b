/*
 * Toggles multimedia: Execute passes this command through the facade to the multimedia and app
 * settings controllers, and only the settings visit sets the done flag that Execute returns.
 */
using QualaZo.Controller.ViewController.Voip;

namespace QualaZo.Controller.ViewController.Commands.Settings
{
    class SetMultimediaCmd : AppCommand, AppSettingsControllerCommands.IAppSettingsCmd
    {
        private bool isActive;
        private bool storeSettings;

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public bool StoreSettings
        {
            get { return storeSettings; }
            set { storeSettings = value; }
        }

        public SetMultimediaCmd(IAppContentFacade fcd)
            : base(fcd)
        {
            // Defaults mean multimedia off and not stored, so callers set both properties before
            // Execute.
            IsActive = false;
            StoreSettings = false;
        }

        public void VisitAppSettingsController(IAppSettingsController controller)
        {
            controller.MultimediaEnabled(IsActive, StoreSettings);
            // Execute returns this flag, so success depends on the settings controller having been
            // visited.
            done = true;
        }

        public override bool Execute()
        {
            facade.ServeMultimediaController(this);
            facade.ServeAppSettingsController(this);

            return done;
        }

        internal override void VisitMultimediaController(IMultimediaController controller)
        {
            // Only visibility follows IsActive here; StoreSettings matters only to the settings
            // controller.
            controller.SetMultimediaVisible(IsActive);
        }
    }
}
