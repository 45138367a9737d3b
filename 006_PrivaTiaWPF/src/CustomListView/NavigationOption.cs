/*
 * Paging flags read by ExtendedListView's commands; both start true, so paging stays disabled
 * until a page is shown.
 */
namespace PrivaTia.WPF.CustomListView
{
    public class NavigationOption
    {
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }

        public NavigationOption()
        {
            this.IsFirst = true;
            this.IsLast = true;
        }
    }
}
