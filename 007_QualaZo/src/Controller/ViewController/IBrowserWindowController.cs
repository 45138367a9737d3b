/*
 * Browser window controller: ShowURL takes a title, width, height and url, and
 * IBrowserWindowCtrlCmd commands arrive through ServeBrowserController.
 */
using QualaZo.Controller.ViewController.Commands.BrowserControllerCommands;

namespace QualaZo.Controller.ViewController
{
    public interface IBrowserWindowController : IBrowserWindowControllerElement, IUIController
    {
        void ShowURL(string title, int width, int height, string url);
    }

    public interface IBrowserWindowControllerElement
    {
        void ServeBrowserController(IBrowserWindowCtrlCmd cmd);
    }
}
