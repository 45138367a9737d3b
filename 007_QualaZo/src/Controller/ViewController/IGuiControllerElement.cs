/*
 * Two ServeAppController overloads; the compiler picks one by the argument's static type, BaseCmd
 * or AppCommand.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController
{
    //Commands
    internal interface IGuiControllerElement
    {
        void ServeAppController(BaseCmd command);
        void ServeAppController(AppCommand command);
    }
}
