/*
 * Reports subscriber states and deleted object ids as typed events.
 */
using System;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.ModelApi.Communication.Ctip2
{
    internal interface IProtocolStatusEvents
    {
        event EventHandler<DataEventArgs<ISubscriber>> OnSubscriberState;
        event EventHandler<DataEventArgs<IProtocolObjectId>> OnIdDeleted;
    }
}
