/*
 * Binds the generic no-cache pageable data collector to book items, adding nothing.
 */
using QualaZo.Model.ModelApi.Storage.Book;
using QualaZo.Model.Storage.Common;

namespace QualaZo.Model.Storage.Book
{
    class NoCachePageableBookCollector : NoCachePageableDataCollector<IBookItem>
    {
    }
}
