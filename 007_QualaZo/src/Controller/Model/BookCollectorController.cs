/*
 * Wraps one NoCachePageableBookCollector and forwards every control call to it: reset, add,
 * completion, closing and paging. Commands reach it by double dispatch: a command passed to
 * ServeBookCollectorController gets this object back through VisitBookCollectorController and
 * calls the IBookCollectorController members it needs. DataSource returns that same collector, so
 * readers see each add, reset and page move at once.
 */
using QualaZo.Controller.Model.BookCollectorControllerCommands;
using QualaZo.Model.Storage.Book;
using QualaZo.Model.ModelApi.Storage.Book;
using QualaZo.Controller.ViewController.Common;

namespace QualaZo.Controller.Model
{
    class BookCollectorController : IBookCollectorController, IBookCollectorControllerElement
    {
        private int rowCount;

        NoCachePageableBookCollector collector;
        /// <summary>
        /// The setter is private, so only Init replaces the collector; every other member reads it
        /// through this property.
        /// </summary>
        protected NoCachePageableBookCollector Collector { get { return collector; } private set { collector = value; } }

        #region IBookCollectorController Members

        /// <summary>
        /// Returns the collector itself, so the view pages over the same object that Add and Reset
        /// change.
        /// </summary>
        public IPageableDataSource<IBookItem> DataSource
        {
            get
            {
                return this.Collector;
            }
        }

        public bool IsDataComplete
        {
            get { return this.Collector.ReachEndPage; }
        }


        public bool IsProcessing
        {
            get { return this.Collector.IsProcessing; }
        }

        /// <summary>
        /// empty constructor, default size is 10
        /// </summary>
        public BookCollectorController()
        {
            this.Init(10);
        }

        /// <summary>
        /// Both constructors go through here, and each call makes a new collector, so no two
        /// controllers share one.
        /// </summary>
        private void Init(ushort rows)
        {
            this.rowCount = rows;
            Collector = new NoCachePageableBookCollector();
        }

        /// <summary>
        /// rowcount indicates the number of data rows
        /// </summary>
        /// <param name="rowCount"></param>
        public BookCollectorController(ushort rowCount)
        {
            this.Init(rowCount);



        }

        /// <summary>
        /// Only criteria.Size is passed on; a null criteria throws NullReferenceException before
        /// the collector is touched.
        /// </summary>
        public void Reset( BookSearchCriteria criteria)
        {
            this.Collector.Reset( criteria.Size);
        }

        public void MarkCompleted()
        {
            this.Collector.MarkCompleted();
        }

        public void Add(IBookItem item)
        {
            this.Collector.Add(item);
        }

        #endregion

        #region IBookCollectorControllerElement Members

        /// <summary>
        /// Hands this object back to the command, which then calls the members it needs, as
        /// ResetCmd does with Reset.
        /// </summary>
        public void ServeBookCollectorController(IBookCmd command)
        {
            command.VisitBookCollectorController(this);
        }

        #endregion


        public void GoNextPage()
        {
            this.Collector.GoNextPage();
        }

        public void GoPrevPage()
        {
            this.Collector.GoPrevPage();
        }

        public void GoNextPageDelayed()
        {
            this.Collector.NewSubset();
            this.Collector.GoNextPageDelayed();
        }

        public void MarkClosed()
        {
            this.Collector.MarkClosed();
        }

        public void GoFirstPage()
        {
            this.Collector.GoFirstPage();
        }

        public void ClearContent()
        {
            this.Collector.Clear();
        }
        public void NewSubset()
        {
            this.Collector.NewSubset();
        }
    }
}
