/*
 * Services panel controller: events through IController, AppCommand through its element, and
 * Services(Group) with the same signature as in IAppSettingsController.
 */
using SeldaRix.Data;
using QualaZo.Controller.ViewController.Commands;

namespace QualaZo.Controller.ViewController
{
    internal interface IServicesPanelController : IController, IServicesPanelControllerElement, IUIController
    {
        void Services(Group gServices);
    }

    internal interface IServicesPanelControllerElement
    {
        void ServeServicesPanelController(AppCommand command);
    }
    
}
