/*
 * Receives contact lookups and new searches; ResponseOnAskForContact has the sender-and-args
 * shape, so it can subscribe directly to an EventHandler<DataEventArgs<IContactInfo>>.
 */
using QualaZo.Controller.ViewController.Common;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Controller.Model.Redirector
{
    public interface IBookStreamHandler
    {
        void ResponseOnAskForContact(object sender, DataEventArgs<IContactInfo> contact);
        void NewSearch(BookSearchCriteria criteria);
        
    }
}
