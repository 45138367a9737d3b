/*
 * Exposes a window's top and actual width, a focus request and a call that updates its Hlp window
 * position.
 */
namespace QualaZo.View.GUI.GUIPhoneCTI.Special
{
    public interface IGluedWindow
    {
        void UpdateHlpWndPosition();
        double Top { get; }
        double ActualWidth { get; }
        bool Focus();
    }
}
