using QualaZo.Model.Storage;
using QualaZo.Model.Storage.Book;
using QualaZo.Model.ModelApi.Storage.Book;

namespace QualaZo.Model.Storage.Book
{
    /// <summary>
    /// Data storage for address book entry
    /// </summary>
    /// <remarks>Implements <see cref="IBookItem"/> interface</remarks>
    internal class BookItem : IBookItem, IDataStructure
    {
        /// <summary>
        /// Protected setters keep entries read-only for callers; only this class and subclasses
        /// change them.
        /// </summary>
        public string Id { get; protected set; }

        public string PhoneNo { get; protected set; }

        public string Comment { get; protected set; }

        /// <summary>
        /// Initialize a new instance of <see cref="BookItem"/>.
        /// </summary>
        /// <param name="id">The <see cref="BookItem.Id"/>.</param>
        /// <param name="phoneNo">The <see cref="BookItem.PhoneNo"/>.</param>
        /// <param name="comment">The <see cref="BookItem.Comment"/>.</param>
        public BookItem(string id, string phoneNo, string comment)
        {
            // Id is stored as given, so unlike the phone number and comment it may be null.
            Id = id;
            // A null phone number or comment becomes empty text, so readers of a new entry need no
            // null check.
            PhoneNo = phoneNo ?? string.Empty;
            Comment = comment ?? string.Empty;
        }
    }
}
