/*
 * AppCommand entry point for the display controller, which extends this interface.
 */
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController
{
    internal interface IDisplayControllerElement
    {
        void ServeDisplayController(AppCommand command);
    }
}
