/*
 * Events tied to login: terminal and allowed app types, command results, log info, VoIP settings,
 * line registration answers and handshake server data.
 */
using System;
using System.Collections.Generic;
using QualaZo.Model.ModelApi.Communication.Ctip2.Log;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolAuthorizationEvents
    {
        event EventHandler<DataEventArgs<IResTermType>> OnLogTermType;
        event EventHandler<DataEventArgs<IResAppType>> OnLogAllowedAppType;        
        event EventHandler<DataEventArgs<ICmdResult>> OnLogResult;
        event EventHandler<DataEventArgs<ILogInfo>> OnLogInfo;
        /// <summary>
        /// Each list item is typed as IServerInfoPart, so reaching IServerInfo's Version, Type or
        /// SerialNumber needs a type test.
        /// </summary>
        event EventHandler<DataEventArgs<List<IServerInfoPart>>> OnHandshakeResult;
        event EventHandler<DataEventArgs<IResVoIPConf>> OnLogVoIPConf;
        event EventHandler<DataEventArgs<QualaZo.Model.Communication.Protocols.Ctip2.Log.ILineLogInfo>> OnRegisterLineAnswer;
    }
}
