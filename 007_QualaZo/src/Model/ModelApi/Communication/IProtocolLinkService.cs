/*
 * Declares only log and error events, matching those declared on IProtocolCtip2.
 */
using System;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication
{
    internal interface IProtocolLinkService
    {
        event EventHandler<DataEventArgs<Logs.ILogItem>> OnLogEvent;
        event EventHandler<DataEventArgs<Error.IError>> OnError;
    }
}
