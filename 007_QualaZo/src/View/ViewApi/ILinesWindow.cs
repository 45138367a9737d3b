/*
 * Declares a window hosting the lines control, which it returns through GetLinesUC, with explicit
 * show and hide.
 */
namespace QualaZo.View.ViewApi
{
    public interface ILinesWindow
    {
        ILinesControl GetLinesUC();
        void ShowWindow();
        void HideWindow();
    }
}
