/*
 * Execute clears isDone and lets the facade's ServeMainUIController call back
 * VisitMainUIController. The visit applies IsVisible through MultiVisibility and sets isDone, so
 * the result tells whether the callback happened.
 */
using System;

namespace QualaZo.Controller.ViewController.MainUIControllerCommands
{
    /// <summary>
    /// Shows or hides the multi-selection panel of the main UI.
    /// </summary>
    class SetMultiVisibilityCmd : IMainUICmd
    {
        private bool isDone = false;
        private IMainUIControllerElement cFacade = null;

        public bool IsVisible { get; set; }

        public SetMultiVisibilityCmd(IMainUIControllerElement cFacade)
        {
            if (cFacade != null)
            {
                this.cFacade = cFacade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public void VisitMainUIController(IGuiController controller)
        {
            controller.MultiVisibility(IsVisible);
            isDone = true;
        }

        public bool Execute()
        {
            // Cleared on each run so that a success from an earlier Execute is not reported again
            // when the facade makes no callback.
            isDone = false;
            cFacade.ServeMainUIController(this);
            return isDone;
        }
    }
}
