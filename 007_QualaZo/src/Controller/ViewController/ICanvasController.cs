/*
 * Canvas controller: settings display, a normal Close and an EmergencyClose, with AppCommand
 * commands served through ServeAppCanvasController.
 */
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController
{
    internal interface ICanvasController : ICanvasControllerElement, IUIController
    {
        bool? ShowSettings(bool dialogMode, SettingsType settingstype);
        void EmergencyClose();
        void Close();
    }

    internal interface ICanvasControllerElement
    {
        void ServeAppCanvasController(AppCommand command);
    }
}
