/*
 * Entry point through which IAppSettingsCmd commands reach the settings controller, which extends
 * this interface.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.AppSettingsControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IAppSettingsControllerElement
    {
        void ServeAppSettingsController(IAppSettingsCmd cmd);
    }
}
