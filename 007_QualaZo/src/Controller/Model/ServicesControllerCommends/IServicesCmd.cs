/*
 * Command for the services controller: VisitServicesController receives the IServicesController it
 * acts on.
 */
using QualaZo.Controller.Commands;

namespace QualaZo.Controller.Model.ServicesControllerCommends
{
    internal interface IServicesCmd : IAbstractCommand
    {
        void VisitServicesController(IServicesController controler);
    }
}
