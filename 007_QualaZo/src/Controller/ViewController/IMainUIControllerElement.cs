/*
 * Entry point for IMainUICmd commands, extended by IGuiController.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.MainUIControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IMainUIControllerElement
    {
        void ServeMainUIController(IMainUICmd command);
    }
}
