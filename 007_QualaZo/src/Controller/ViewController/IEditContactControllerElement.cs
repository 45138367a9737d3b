/*
 * Typed edit contact commands plus ShowWarningDialog, which IEditGroupControllerElement declares
 * identically, so one method can satisfy both.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands.EditContactControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IEditContactControllerElement
    {
        void ServeEditContactController(IEditContactControllerCmd cmd);
        void ShowWarningDialog(string text);
    }
}
