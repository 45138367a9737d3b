/*
 * Raises SMS send records as Object payloads that handlers must cast.
 */
using System;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolSMSSendReqEvents
    {
        event EventHandler<DataEventArgs<Object>> OnSMSSendReqRecord;
    }
}
