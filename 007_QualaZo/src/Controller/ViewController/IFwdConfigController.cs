/*
 * Fwd config controller; Configure(Contact) returns a bool?, exactly as in the Acc and Lock config
 * controllers.
 */
using SeldaRix.Data;
using QualaZo.Controller.ViewController.FwdControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IFwdConfigController : IBaseConfigController,IFwdConfigControllerElement
    {
        bool? Configure(Contact contact);
    }
}
