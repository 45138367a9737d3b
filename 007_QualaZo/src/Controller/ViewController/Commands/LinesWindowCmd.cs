/*
 * Opens the lines window through the facade's lines controller. ForceOpen chooses between Show and
 * Open on that controller.
 */
using QualaZo.Controller.ViewController.PhoneCTI;

namespace QualaZo.Controller.ViewController.Commands
{
    internal class LinesWindowCmd : AppCommand
    {
        public bool ForceOpen = true;

        internal LinesWindowCmd(IAppContentFacade cFacade) : base(cFacade)
        {
        }

        #region Overrides
        public override bool Execute()
        {
            // Reset before dispatch, so Execute reports true only if the visit reached a non-null
            // controller.
            done = false;
            facade.ServeLinesController(this);
            return done;
        }

        internal override void VisitLinesController(ILinesController controller)
        {
            if (controller != null)
            {
                if (ForceOpen)
                {
                    controller.Show();
                }
                else
                {
                    controller.Open();
                }
                done = true;
            }
        }
        #endregion
    }
}
