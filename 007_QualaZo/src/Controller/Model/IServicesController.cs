/*
 * Services controller contract. Observer add and remove, SetServices and GetServices each return a
 * bool. SetServices reports its result through the passed handler, GetServices takes the observer
 * to deliver to, and errors arrive on OnErrorStateEvent.
 */
using System;
using QualaZo.Controller.Commands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;
using QualaZo.Model.Communication.Protocols.Ctip2.Params;
using QualaZo.QualaZo_II.Tools;
using log4net;
using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.Controller.Model
{
    interface IServicesController : IServicesControllerElement
    {
        /// <summary>
        /// Adding and removing observers return bool, so callers can see whether the observer list
        /// changed.
        /// </summary>
        bool AddServicesObserver(IServicesObserver observer);
        bool RemoveServicesObserver(IServicesObserver observer);

        bool SetServices(SetServiceParam param, EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ICmdResult>> resultHandler);
        bool GetServices(IServicesObserver observer);


        event EventHandler<DataEventArgs<IError>> OnErrorStateEvent;
    }
}
