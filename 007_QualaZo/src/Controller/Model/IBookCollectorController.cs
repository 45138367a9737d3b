/*
 * Declares the controller that gathers book items into a pageable data source. It is reset with
 * search criteria, filled item by item through Add, marked completed or closed, and paged forward,
 * back, forward after a delay, or to the first page. IsDataComplete and IsProcessing report its
 * state, and ServeBookCollectorController accepts IBookCmd commands.
 */
using QualaZo.Controller.AppSettings;
using QualaZo.Controller.Model.BookCollectorControllerCommands;
using QualaZo.Controller.Model.ClientInfoControllerCommands;
using QualaZo.Controller.Model.CTIControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Controller.Model.Redirector;

using QualaZo.Controller.ViewController;
using QualaZo.Controller.ViewController.Common;

using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Storage.Book;
using Newtonsoft.Json;


namespace QualaZo.Controller.Model
{
    internal interface IBookCollectorController : IBookCollectorControllerElement
    {
        /// <summary>
        /// Read-only, so callers can page through the source but cannot replace it.
        /// </summary>
        IPageableDataSource<IBookItem> DataSource
        {
            get;
        }

        bool IsDataComplete { get; }

        bool IsProcessing { get; }

        void Reset(BookSearchCriteria criteria);

        void NewSubset();

        void MarkCompleted();

        void MarkClosed();

        void Add(IBookItem item);

        void GoNextPage();

        void GoPrevPage();

        void GoNextPageDelayed();

        void GoFirstPage();

        void ClearContent();
    }

    internal interface IBookCollectorControllerElement
    {
        void ServeBookCollectorController(IBookCmd command);
    }
}
