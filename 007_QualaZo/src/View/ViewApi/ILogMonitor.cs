/*
 * Declares the log window, which is also an IVoIPObserver. Its connection, error and Log methods
 * have the shape of event handlers, so they can be subscribed straight to events raising those
 * payloads. There is one Log overload per log item kind: general, XMPP and VoIP. The window can be
 * retitled and reports whether it is disposed. It sends a string back through OnSendFrameRequest.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.QualaZo_II.Tools;
using QualaZo.Model.Logs;
using QualaZo.Controller.Model.VoIP;
using QualaZo.Model.Tracing;
using QualaZo.Model.ModelApi.Communication.Error;

namespace QualaZo.View.ViewApi
{
    public interface ILogMonitor : IWindow, IVoIPObserver
    {
        /// <summary>
        /// Obsluga wyswietlania stanow programu CTI2.0
        /// </summary>
        void ConnectionOpened(Object sender, DataEventArgs<ConnectionOpened> arg);
        void ConnectionClosed(Object sender, DataEventArgs<ConnectionClosed> arg);
        void Error(Object sender, DataEventArgs<IError> arg);
        /// <summary>
        /// Unlike the handler-shaped methods around it, this one takes the IAppStateItem directly.
        /// </summary>
        void UpdateConnState(IAppStateItem item);

        /// <summary>
        /// Obsluga wyswietlanie wiadomosci Logow
        /// </summary>
        void Log(Object sender, DataEventArgs<ILogItem> item);
        void Log(Object sender, DataEventArgs<IXMPPLogItem> item);
        void Log(Object sender, DataEventArgs<IVOIPLogItem> item);
        void ChangeTitle(String sTitle);

        //IsVisible - IWindow
        Boolean IsDisposed { get; }
        event EventHandler<DataEventArgs<String>> OnSendFrameRequest;
    }
}
