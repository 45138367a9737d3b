using QualaZo.Controller.Commands;
using System;

namespace QualaZo.Controller.ViewController.MainUIControllerCommands
{

    /// <summary>
    /// Window mode command, visit controller and set window mode: windowed or full screen.
    /// </summary>
    internal class WindowModeCmd : IMainUICmd
    {
        private bool? fullScreenOn = null;
        private bool isDone = false;
        private IMainUIControllerElement facade = null;

        public WindowModeCmd(IMainUIControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
                // Null means no mode is chosen until the caller sets FullScreenOn; the controller
                // receives it unchanged.
                FullScreenOn = null;
            }

            else
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Allow to set active window in windowed mode when false, or in fullscreen when true.
        /// </summary>
        public bool? FullScreenOn
        {
            get { return fullScreenOn; }
            set { fullScreenOn = value; }
        }

        /// <summary>
        /// Visit controller and pass him command to be executed form him
        /// </summary>
        /// <returns></returns>
        public bool Execute()
        {
            // Reset on each run so a repeated Execute reports only whether this visit happened.
            isDone = false;

            facade.ServeMainUIController(this);

            return isDone;
        }

        public void VisitMainUIController(IGuiController controller)
        {
            // Passes the nullable value straight through, so null handling is up to the
            // controller.
            controller.SetFullScreen(FullScreenOn);
            isDone = true;
        }
    }
}
