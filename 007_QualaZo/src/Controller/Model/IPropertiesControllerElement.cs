/*
 * Entry point through which the properties controller accepts an IPropertiesCmd.
 * IPropertiesController inherits it, so every properties controller takes commands this way.
 */
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.PropertiesControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;

namespace QualaZo.Controller.Model
{
    interface IPropertiesControllerElement 
    {
        void ServePropertiesController(IPropertiesCmd cmd);
    }
}
