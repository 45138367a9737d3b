/*
 * Adds ShowAbout to a plain window; IGUI hands this contract out for both the splash and the about
 * screen.
 */
using System.Windows;

namespace QualaZo.View.ViewApi
{
    public interface ISplashScreen : IWindow
    {
        void ShowAbout();
    }
}
