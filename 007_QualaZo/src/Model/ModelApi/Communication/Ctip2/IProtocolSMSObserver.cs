/*
 * Two SMS events, acknowledge and receive, both with Object payloads that need casting.
 */
using System;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSMSObserver
    {
        event EventHandler<DataEventArgs<Object>> OnSMSAcknowledge;
        event EventHandler<DataEventArgs<Object>> OnSMSReceive;
    }
}
