/*
 * Entry point through which IFwdCtrlCmd commands reach the Fwd config controller.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.FwdControllerCommands;

namespace QualaZo.Controller.ViewController
{
    //Commands
    internal interface IFwdConfigControllerElement
    {
        void ServeFwdConfigController(IFwdCtrlCmd command);
    }
}
