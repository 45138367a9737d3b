/*
 * Declares the client's own identity data and the controller that owns it. IClientInfo exposes
 * number, comment, alias, protocol id, phone type and state as read-only properties and raises
 * PropertyChanged. IClientInfoController returns a concrete ClientInfo, lets an IWaitingForInfo
 * ask to be told about the id, and raises an error event.
 */
using System;
using System.ComponentModel;

using QualaZo.Controller.AppSettings;
using QualaZo.Controller.Model.ClientInfoControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;

using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Controller.Model
{
    internal interface IClientInfo : INotifyPropertyChanged
    {
        String Number { get; }
        String Comment { get; }
        String Alias { get; }
        /// <summary>
        /// Extension id for CTIP
        /// </summary>
        IProtocolObjectId Id { get; }

        /// <summary>
        /// PhoneType and State are nullable, so either may have no value.
        /// </summary>
        QualaZo.Model.ModelApi.Communication.Ctip2.Calls.ETerminalType? PhoneType { get; }

        QualaZo.Model.ModelApi.Communication.Ctip2.ESubscriberState? State { get; }
    }

    internal interface IClientInfoController : IClientInfoControllerElement
    {
        ClientInfo ClientInfo { get; }

        bool NotifyAboutId( IWaitingForInfo notifyMe );
        
        event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<IError>> OnErrorStateEvent;
    }

    internal interface IClientInfoControllerElement
    {
        void ServeClientInfoController(IClientInfoCmd command);
    }
}
