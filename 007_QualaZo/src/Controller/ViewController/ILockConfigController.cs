/*
 * Lock config controller; Configure(Contact) returns a bool?, like the Acc and Fwd config
 * controllers.
 */
using SeldaRix.Data;
using QualaZo.Controller.ViewController.LockControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface ILockConfigController : IBaseConfigController, ILockConfigControllerElement
    {
        bool? Configure(Contact contact);
    }
}
