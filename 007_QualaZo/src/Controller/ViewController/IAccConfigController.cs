/*
 * Acc config controller: Configure takes a Contact and returns a nullable bool, and IAccCtrlCmd
 * commands arrive through ServeAccConfigController.
 */
using SeldaRix.Data;
using QualaZo.Controller.ViewController.AccControllerCommands;

namespace QualaZo.Controller.ViewController
{
    internal interface IAccConfigController : IBaseConfigController, IAccConfigControllerElement
    { 
        bool? Configure(Contact contact);
    }
    
    internal interface IAccConfigControllerElement
    {
        void ServeAccConfigController(IAccCtrlCmd command);
    }
}
