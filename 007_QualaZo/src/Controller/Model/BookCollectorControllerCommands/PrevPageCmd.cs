/*
 * Steps a book collector controller back one page through the facade. The controller starts a new
 * subset and moves back only when it is not processing, and Execute returns whether that happened.
 */
namespace QualaZo.Controller.Model.BookCollectorControllerCommands
{
    internal class PrevPageCmd : BaseBookCmd
    {
        internal PrevPageCmd(IBookCollectorControllerElement cFacade) : base(cFacade)
        {
        }

        public override bool Execute()
        {
            this.facade.ServeBookCollectorController(this);
            return this.done;
        }

        public override void VisitBookCollectorController(IBookCollectorController controller)
        {
            if (!controller.IsProcessing)
            {
                controller.NewSubset();
                controller.GoPrevPage();
                this.done = true;
            }
        }
    }
}
