/*
 * Typed IEditGroupControllerCmd commands plus a warning dialog that takes plain text.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands.EditGroupControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IEditGroupControllerElement
    {
        void ServeEditGroupController(IEditGroupControllerCmd cmd);
        void ShowWarningDialog(string text);
    }
}
