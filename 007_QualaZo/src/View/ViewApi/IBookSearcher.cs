/*
 * Describes a contact lookup round trip: OnAskForContact carries this searcher and
 * BookSearchCriteria, and answers come back through AskForContactResult, with the find command and
 * its result, or through ResponseOnAskForContact, with contact info.
 */
using System;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Controller.ViewController.Common;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Controller.Model.Ctip2ControllerCommands.DB;


namespace QualaZo.View.ViewApi
{
    public interface IBookSearcher
    {
        
        event EventHandler<DataEventMultiArgs<IBookSearcher, BookSearchCriteria >> OnAskForContact;
        void AskForContactResult( object sender, DataEventMultiArgs<IFindSubCmd, ICmdResult> e);
        void ResponseOnAskForContact(object sender, DataEventArgs<IContactInfo> contact);
    }
}
