/*
 * Page position: settable first and last flags, read-only more-data flag and page number.
 */
namespace QualaZo.Model.Storage.Common
{
    public interface INavigationOption
    {
        bool IsFirst { get; set; }
        bool IsLast { get; set; }
        bool HasMoreData { get; }
        uint PageNo { get; }
    }
}
