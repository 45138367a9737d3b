namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Opens the settings (as a dialog when DialogMode) on the page SettingsType names, through the
    /// application canvas. Execute returns true when the settings were accepted.
    /// </summary>
    internal class ShowSettingsCmd : AppCommand
    {
        public bool DialogMode { get; set; }
        public SettingsType SettingsType { get; set; }

        internal ShowSettingsCmd(IAppContentFacade fcd)
            : base(fcd) { }

        public override bool Execute()
        {
            done = false;
            facade.ServeAppCanvasController(this);
            return done;
        }

        internal override void VisitAppCanvasController(ICanvasController controller)
        {
            if (controller != null)
            {
                done = controller.ShowSettings(DialogMode, SettingsType) == true;
            }
        }
    }
}
