/*
 * AppCommand entry point for the function tab controller.
 */
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController
{
    internal interface IFunctionTabControllerElement
    {
        void ServeFunctionTabController(AppCommand command);
    }
}
