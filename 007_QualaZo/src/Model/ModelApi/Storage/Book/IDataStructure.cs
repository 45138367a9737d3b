/*
 * Minimal item contract: a read-only string Id.
 */
namespace QualaZo.Model.ModelApi.Storage.Book
{
    public interface IDataStructure
    {
        string Id { get;}
    }
}
