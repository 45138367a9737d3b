using QualaZo.Model.ModelApi.Storage.Book;

namespace QualaZo.Model.Storage.Common
{
    /// <summary>
    /// Pageable collector that also tells whether the open subset is still arriving.
    /// </summary>
    internal abstract class NoCachePageableDataCollector<T> : PageableDataCollector<T>
   where T : IDataStructure
    {
        /// <summary>
        /// True while items of the open subset come in: some arrived, the page is not complete and
        /// the source is not closed.
        /// </summary>
        public bool IsProcessing
        {
            get { return subsetCounter > 0 && !IsCompleted && !ReachEndPage; }
        }
    }
}
