/*
 * Entry point through which ILockCtrlCmd commands reach the Lock config controller.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.LockControllerCommands;

namespace QualaZo.Controller.ViewController
{
    //Commands
    internal interface ILockConfigControllerElement
    {
        void ServeLockConfigController(ILockCtrlCmd command);
    }
}
