/*
 * Exposes the underlying WPF Window, registers the settings form and toggles full screen.
 */
using System.Windows;

namespace QualaZo.View.ViewApi
{
    public interface IMainWindow
    {
        Window GetWindow();
        void RegisterFormSettings(IAppSettings appSettings);
        bool FullScreen{get;set;}
    }
}
