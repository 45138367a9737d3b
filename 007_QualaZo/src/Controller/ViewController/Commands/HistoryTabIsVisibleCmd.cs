namespace QualaZo.Controller.ViewController.Commands
{
    /// <summary>
    /// Asks the action tab whether the history board is visible; the answer is in IsVisible.
    /// </summary>
    internal class HistoryTabIsVisibleCmd : AppCommand
    {
        public bool IsVisible { get; private set; }

        internal HistoryTabIsVisibleCmd(IAppContentFacade fcd)
            : base(fcd) { }

        public override bool Execute()
        {
            facade.ServeActionTabController(this);
            return done;
        }

        internal override void VisitActionTabController(IActionTabController controller)
        {
            if (controller != null)
            {
                IsVisible = controller.IsHistoryVisible();
                done = true;
            }
        }
    }
}
