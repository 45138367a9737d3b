/*
 * Entry point through which the services controller accepts an IServicesCmd. IServicesController
 * inherits it, so every services controller takes commands this way.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Controller.Model.ServicesControllerCommends;

using SeldaRix.Data;

namespace QualaZo.Controller.Model
{
    interface IServicesControllerElement
    {
        void ServeServicesController(IServicesCmd command);

    }
}
