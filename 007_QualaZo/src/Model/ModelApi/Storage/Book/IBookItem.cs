/*
 * Book entry: the inherited string Id plus phone number and comment.
 */
namespace QualaZo.Model.ModelApi.Storage.Book
{
    public interface IBookItem : IDataStructure
    {
        string PhoneNo { get; }
        string Comment { get; }
    }
}
