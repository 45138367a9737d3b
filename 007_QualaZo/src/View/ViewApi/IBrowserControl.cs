/*
 * A WPF control that shows a URL under a title at a given width and height.
 */
namespace QualaZo.View.ViewApi
{
    public interface IBrowserControl : IWPFControl
    {
        void ShowURL(string title, int width, int height, string url);
    }
}
