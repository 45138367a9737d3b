/*
 * Declares the book search controller. It receives IBookSearchControllerCmd commands and, through
 * IDBRecordsObserver, observes database records. Assign and Release attach and detach
 * IBookStreamHandler instances, and NewSearch starts a search from BookSearchCriteria.
 */
using QualaZo.Controller.AppSettings;
using QualaZo.Controller.Model.BookSearchControllerCommands;
using QualaZo.Controller.Model.ClientInfoControllerCommands;
using QualaZo.Controller.Model.CTIControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Redirector;

using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Common;

using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix;
using SeldaRix.Data;



namespace QualaZo.Controller.Model
{
    internal interface IBookSearchController : IBookSearchControllerElement, IDBRecordsObserver
    {
        void Assign(IBookStreamHandler control);
        void Release(IBookStreamHandler control);

        void NewSearch(BookSearchCriteria criteria);        
    }

    internal interface IBookSearchControllerElement
    {
        void ServeBookSearchController(IBookSearchControllerCmd cmd);        
    }
}
