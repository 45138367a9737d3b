/*
 * Registration contract for protocol object ids. Register returns a bool and can take
 * ERegisterParams, and Release drops an id. Register answers, deleted ids and subscriber state
 * changes arrive through events.
 */
using System;
using QualaZo.Model.ModelApi.Communication;
using QualaZo.Model.ModelApi.Communication.Ctip2;
using QualaZo.QualaZo_II.Tools;

namespace QualaZo.Model.Communication.Protocols.Ctip2 {
    interface IStatus : IBase {
        event EventHandler<DataEventArgs<ICmdResult>> OnRegisterAnswer;
        event EventHandler<DataEventArgs<IProtocolObjectId>> OnIdDeleted;
        event EventHandler<DataEventArgs<ISubscriber>> OnSubscriberState;

        bool Register(IProtocolObjectId id);
        bool Register(IProtocolObjectId id, ERegisterParams param);
        void Release(IProtocolObjectId id);
    }
}
