/*
 * Entry point through which IEditPasswordControllerCmd commands reach the password editor, which
 * extends this interface.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands.EditPasswordControllerCommands;
using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IEditPasswordControllerElement
    {
        void ServeEditPasswordController(IEditPasswordControllerCmd cmd);
    }
}
