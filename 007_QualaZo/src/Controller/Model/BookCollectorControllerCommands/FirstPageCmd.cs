/*
 * Execute passes this command to the facade and returns the done flag, which only
 * VisitBookCollectorController sets, after it starts a new subset and goes to the first page.
 */
namespace QualaZo.Controller.Model.BookCollectorControllerCommands
{
  internal class FirstPageCmd : BaseBookCmd
  {
    internal FirstPageCmd(IBookCollectorControllerElement cFacade)
      : base(cFacade)
    {
    }

    public override bool Execute()
    {
      this.facade.ServeBookCollectorController((IBookCmd) this);
      return this.done;
    }

    public override void VisitBookCollectorController(IBookCollectorController controller)
    {
      controller.NewSubset();
      controller.GoFirstPage();
      this.done = true;
    }
  }
}
