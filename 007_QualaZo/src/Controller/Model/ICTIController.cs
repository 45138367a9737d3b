/*
 * Declares the CTI controller, which takes an IP, logs in with a login and pin, logs out, reports
 * IsLogedIn, and raises events for Ctip2 logs, errors, opened and closed connections and the end
 * of contact sync. It also serves CTI, services and Ctip2 commands and is IDisposable.
 * ICtip2CommandsController hands out and takes back UInt16 ids.
 */
using System;

using QualaZo.Controller.AppSettings;
using QualaZo.Controller.Model.CTIControllerCommands;
using QualaZo.Controller.Model.ClientInfoControllerCommands;
using QualaZo.Controller.Model.Ctip2ControllerCommands;

using QualaZo.Model.ModelApi;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Error;
using QualaZo.Model.Logs;

namespace QualaZo.Controller.Model
{
    public delegate void CIdTimeOut(ushort cid);

    internal interface ICTIController : ICTIControllerElement, IServicesControllerElement, ICtip2ControllerElement, IDisposable
    {
        void SetIP(string ip);
        void Login(string login, string pin);
        void Logout();
        Boolean IsLogedIn { get; }
        void TryToDisconnect();
        UInt16? FreeCid { get; }

        event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ILogItem>> OnLogCtip2Event;
        event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<IError>> OnErrorStateCtip2Event;
        event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ConnectionOpened>> OnConnectionOpenedCtip2Event;
        event EventHandler<QualaZo.QualaZo_II.Tools.DataEventArgs<ConnectionClosed>> OnConnectionClosedCtip2Event;

        event EventHandler OnContactSyncEnded;
    }

    internal interface ICTIControllerElement
    {
        void ServeCTIController(ICtiCmd command);
    }

    internal interface ICtip2CommandsController
    {
        /// <summary>
        /// The result is nullable, so callers must handle getting no id. The CIdTimeOut callback,
        /// whose ushort is the same type as UInt16, is supplied when the id is taken.
        /// </summary>
        UInt16? GetCId(CIdTimeOut timeoutCallback);
        UInt16? FreeCid { get; }

        void ReleaseCId(UInt16 cid);

        void Reset();
    }
}
