/*
 * Properties controller contract. SettingsChanged carries a bool, and OnPropertyChanged pairs a
 * property name string with an untyped Object value. GetUserNumber returns the user number as a
 * string.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;

using SeldaRix.Data;
using QualaZo.Controller.Model.PropertiesControllerCommands;

namespace QualaZo.Controller.Model
{
    interface IPropertiesController : IPropertiesControllerElement
    {
        event EventHandler<DataEventArgs<bool>> SettingsChanged;
        event EventHandler<DataEventMultiArgs<string, Object>> OnPropertyChanged;
        string GetUserNumber();

    }
}
