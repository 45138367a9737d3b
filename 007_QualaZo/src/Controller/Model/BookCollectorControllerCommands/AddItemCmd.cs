/*
 * A command that adds one book item: set Item, then Execute hands the command to the facade and
 * returns the done flag that the visit sets.
 */
namespace QualaZo.Controller.Model.BookCollectorControllerCommands
{
    using QualaZo.Model.ModelApi.Storage.Book;

    internal class AddItemCmd : BaseBookCmd
    {
        private IBookItem item = null;

        internal AddItemCmd(IBookCollectorControllerElement cFacade)
            : base(cFacade)
        {
        }

        public override bool Execute()
        {
            facade.ServeBookCollectorController(this);
            return done;
        }

        public override void VisitBookCollectorController(IBookCollectorController controller)
        {
            if (Item != null)
            {
                controller.Add(Item);
            }
            // Set even when Item is null, so Execute reports success without adding anything.
            done = true;
        }

        public IBookItem Item
        {
            get { return item; }
            set { item = value; }
        }
    }
}
