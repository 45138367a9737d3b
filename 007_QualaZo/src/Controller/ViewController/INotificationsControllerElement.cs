/*
 * BaseCmd entry point for the notifications controller.
 */
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.ViewController
{
    internal interface INotificationsControllerElement
    {
        void ServeNotificationsController(BaseCmd command);
    }
}
