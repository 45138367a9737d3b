/*
 * Event sink that the action tab, display and services panel controllers extend.
 */
using QualaZo.Controller.Events;

namespace QualaZo.Controller.ViewController
{
    internal interface IController
    {
        bool NewEvent(AbstactEvent data);
    }
}
