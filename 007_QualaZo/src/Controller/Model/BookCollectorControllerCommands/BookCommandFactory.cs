using System;

namespace QualaZo.Controller.Model.BookCollectorControllerCommands
{
    /// <summary>
    /// Builds the book collector commands, each served by the same facade.
    /// </summary>
    internal class BookCommandFactory
    {
        private IBookCollectorControllerElement facade = null;

        public BookCommandFactory(IBookCollectorControllerElement facade)
        {
            if (facade != null)
            {
                this.facade = facade;
            }
            else
            {
                throw new ArgumentNullException();
            }
        }

        public GetItemsCmd GetGetItems()
        {
            return new GetItemsCmd(facade);
        }

        public ResetCmd GetResetCmd()
        {
            return new ResetCmd(facade);
        }

        public AddItemCmd GetAddItemCmd()
        {
            return new AddItemCmd(facade);
        }
    }
}
