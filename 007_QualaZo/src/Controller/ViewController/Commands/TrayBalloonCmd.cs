/*
 * Execute offers the command to the facade's ServeAppController. The visit shows the balloon and
 * sets done only when the controller is a PhoneCTIController, and Execute returns done.
 */
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Shows a balloon (Title, Text, for Timeout milliseconds) at the tray icon.
    /// </summary>
    internal class TrayBalloonCmd : AppCommand
    {
        public string Title { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// All three values are passed unchanged to ShowTrayBalloon, so set them before Execute.
        /// </summary>
        public int Timeout { get; set; }

        internal TrayBalloonCmd(IAppContentFacade fcd)
            : base(fcd) { }

        public override bool Execute()
        {
            facade.ServeAppController(this);
            return done;
        }

        internal override void VisitAppController(IGuiController controller)
        {
            if (controller is PhoneCTIController)
            {
                (controller as PhoneCTIController).ShowTrayBalloon(Title, Text, Timeout);
                done = true;
            }
        }
    }
}
