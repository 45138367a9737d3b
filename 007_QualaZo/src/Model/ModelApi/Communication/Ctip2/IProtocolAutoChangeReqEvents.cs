/*
 * Raises marker records as plain Object payloads, so handlers must cast them.
 */
using System;
using QualaZo.QualaZo_II.Tools;


namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolAutoChangeReqEvents
    {
        event EventHandler<DataEventArgs<Object>> OnMarkerRecord;
    }
}
