using QualaZo.Controller.Model.BookCollectorControllerCommands;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.Storage.Book;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Redirector
{
    /// <summary>
    /// Book stream handler feeding the book collector: a new search resets the collected pages to
    /// the criteria's page size, and each contact found is added to them.
    /// </summary>
    internal class BookContentHandler : IBookStreamHandler
    {
        private BookCommandFactory factory;

        public BookContentHandler(BookCommandFactory factory)
        {
            this.factory = factory;
        }

        public void NewSearch(BookSearchCriteria criteria)
        {
            ResetCmd cmd = factory.GetResetCmd();
            cmd.Criteria = criteria;
            cmd.Execute();
        }

        /// <summary>
        /// A reply without a contact adds nothing.
        /// </summary>
        public void ResponseOnAskForContact(object sender, DataEventArgs<IContactInfo> contact)
        {
            if (contact != null && contact.Data != null)
            {
                AddItemCmd cmd = factory.GetAddItemCmd();
                cmd.Item = new BookItem(contact.Data.ObjectInPBX != null ? contact.Data.ObjectInPBX.Id : null, contact.Data.Number, contact.Data.CName);
                cmd.Execute();
            }
        }
    }
}
